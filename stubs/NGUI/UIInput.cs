// Stand-in for NGUI's UIInput (an editable text value shown on a label, with a submit event).
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum InputType { Standard }
	public enum KeyboardType { Default, NumberPad, EmailAddress }
	public enum Validation { None, Integer }

	public UILabel label;
	public InputType inputType;
	public int characterLimit;
	public Color activeTextColor;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	string mValue = "";
	string mDefaultText;
	bool mSelected;

	// the typed text, cut to characterLimit when one is set
	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value ?? "";
			if (characterLimit > 0 && mValue.Length > characterLimit) mValue = mValue.Substring(0, characterLimit);
			UpdateLabel();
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
		else label.text = mValue;
	}

	void OnSelect(bool selected)
	{
		mSelected = selected;
		if (selected && label != null) label.color = activeTextColor;
		UpdateLabel();
	}

	public void Submit() { EventDelegate.Execute(onSubmit); }

	void Update()
	{
		// Only Return is read here, so typed characters never reach value, unlike NGUI's UIInput,
		// which adds keyboard input to the text while it is selected.
		if (mSelected && Input.GetKeyDown(KeyCode.Return)) Submit();
	}
}
