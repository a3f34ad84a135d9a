// Stand-in for NGUI's UIInput (an editable text value shown on a label, with submit and change events).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum InputType { Standard, AutoCorrect, Password }
	public enum KeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }
	public enum Validation { None, Integer, Float, Alphanumeric, Username, Name }

	public static UIInput current;

	public UILabel label;
	public InputType inputType = InputType.Standard;
	public KeyboardType keyboardType = KeyboardType.Default;
	public Validation validation = Validation.None;
	public int characterLimit;
	public Color activeTextColor = Color.white;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string mValue = "";
	string mDefaultText;
	bool mSelected;

	public string value
	{
		get { return mValue; }
		set
		{
			string v = Validate(value ?? "");
			if (v == mValue) { UpdateLabel(); return; }
			mValue = v;
			UpdateLabel();
			UIInput prev = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = prev; }
		}
	}

	public bool isSelected
	{
		get { return mSelected; }
		set
		{
			if (value) UICamera.selectedObject = gameObject;
			else if (UICamera.selectedObject == gameObject) UICamera.selectedObject = null;
			else OnSelect(false);
		}
	}

	string Validate(string text)
	{
		StringBuilder sb = new StringBuilder();
		foreach (char ch in text)
		{
			bool ok;
			switch (validation)
			{
				case Validation.Integer: ok = char.IsDigit(ch) || (ch == '-' && sb.Length == 0); break;
				case Validation.Float: ok = char.IsDigit(ch) || (ch == '-' && sb.Length == 0) || (ch == '.' && sb.ToString().IndexOf('.') < 0); break;
				case Validation.Alphanumeric: ok = char.IsLetterOrDigit(ch); break;
				case Validation.Username: ok = char.IsLetterOrDigit(ch) || ch == '_' || ch == '-'; break;
				case Validation.Name: ok = char.IsLetter(ch) || ch == ' ' || ch == '\''; break;
				default: ok = true; break;
			}
			if (!ok) continue;
			if (characterLimit > 0 && sb.Length >= characterLimit) break;
			sb.Append(ch);
		}
		return sb.ToString();
	}

	void Start()
	{
		if (label != null && mDefaultText == null) mDefaultText = label.text;
		UpdateLabel();
	}

	void UpdateLabel()
	{
		if (label == null) return;
		if (mDefaultText == null) mDefaultText = label.text;
		if (string.IsNullOrEmpty(mValue)) label.text = mSelected ? "" : mDefaultText;
		else label.text = inputType == InputType.Password ? new string('*', mValue.Length) : mValue;
	}

	void OnSelect(bool selected)
	{
		mSelected = selected;
		if (selected && label != null) label.color = activeTextColor;
		UpdateLabel();
	}

	public void Submit()
	{
		UIInput prev = current;
		current = this;
		try { EventDelegate.Execute(onSubmit); }
		finally { current = prev; }
	}

	void Update()
	{
		if (mSelected && (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))) Submit();
	}
}
