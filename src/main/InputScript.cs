/*
 * Lets the Return key focus an NGUI chat input and passes each non-empty submitted line, with
 * symbols stripped, to listener before clearing the field. mIgnoreNextEnter makes the Return
 * release that follows a submit skip refocusing the field.
 */
using UnityEngine;

public class InputScript : MonoBehaviour
{
	public delegate void InputDelegate( string text );
	
	UIInput mInput;
	bool mIgnoreNextEnter = false;
	
	public InputDelegate listener {
		get;
		set;
	}
	
	void Start() {
		mInput = GetComponent<UIInput>();
	}
	
	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Return))
		{
			if (!mIgnoreNextEnter && !mInput.isSelected)
			{
				mInput.label.maxLineCount = 1;
				mInput.isSelected = true;
			}
			mIgnoreNextEnter = false;
		}
	}

	public void OnSubmit() {
		string text = NGUIText.StripSymbols( mInput.value );
		if (!string.IsNullOrEmpty( text )) {
			listener( text );
			mInput.value = string.Empty;
			mInput.isSelected = false;
		}
		mIgnoreNextEnter = true;
	}

}
