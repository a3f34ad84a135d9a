/*
 * Builds a message window with a text and OK/Cancel buttons from a prefab. create loads the
 * prefab, adds it under the "WindowPanel/AnchorTop" anchor, and names it so that destroy can find
 * it by name. It then fills in the message, the button captions and the click callbacks. Each
 * button's onClick is wired in Awake to a handler that calls whichever callback was stored through
 * the setters.
 */
using UnityEngine;
public class MessageWindow : EpicMightMonoBehaviour
{
	private const string messageWindowName = "MessageWindow";
	/// <summary>
	/// Callbacks supplied by the caller; when one is null, its button does nothing.
	/// </summary>
	private EventDelegate.Callback onOk;
	private EventDelegate.Callback onCancel;
	private GameObject buttonOk;
	private GameObject buttonCancel;
	private UILabel messageLabel;
	public void onOkButtonClick()
	{
		if (onOk != null)
		{
			onOk();
		}
	}
	public void onCancelButtonClick()
	{
		if (onCancel != null)
		{
			onCancel();
		}
	}
	public void setOkButtonCaption(string caption)
	{
		setButtonCaption(buttonOk, caption);
	}
	public void setCancelButtonCaption(string caption)
	{
		setButtonCaption(buttonCancel, caption);
	}
	public void setOkButtonOnClick(EventDelegate.Callback onClick)
	{
		onOk = onClick;
	}
	public void setCancelButtonOnClick(EventDelegate.Callback onClick)
	{
		onCancel = onClick;
	}
	private static void setButtonCaption(GameObject button, string caption)
	{
		// Captions are localization keys, not display text; each button needs a child named
		// "Label" with a UILocalize component.
		UILocalize localize = button.transform.Find("Label").GetComponent<UILocalize>();
		localize.key = caption;
	}
	public void setMessage(string message)
	{
		messageLabel.text = message;
	}
	private void Start()
	{
		ready = true;
	}
	private void Awake()
	{
		ready = false;
		// Handlers start cleared, so clicks are ignored until the setters assign callbacks.
		onOk = null;
		onCancel = null;
		buttonOk = this.FindChild<UIButton>("ButtonOk").gameObject;
		buttonCancel = this.FindChild<UIButton>("ButtonCancel").gameObject;
		EventDelegate.Add(buttonOk.GetComponent<UIButton>().onClick, onOkButtonClick);
		EventDelegate.Add(buttonCancel.GetComponent<UIButton>().onClick, onCancelButtonClick);
		// Unlike the buttons, the label is looked up by name with the static find rather than as a
		// child.
		messageLabel = EpicMightMonoBehaviour.find<UILabel>("MessageLabel");
	}
	public static void create(string message, string okCaption, string cancelCaption, EventDelegate.Callback onOkClick, EventDelegate.Callback onCancelClick)
	{
		GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/MessageWindow");
		GameObject anchorTop = find<UIAnchor>("WindowPanel/AnchorTop").gameObject;
		GameObject windowGo = NGUITools.AddChild(anchorTop, prefab);
		windowGo.name = "MessageWindow";
		MessageWindow window = windowGo.GetComponent<MessageWindow>();
		window.setMessage(message);
		window.setOkButtonCaption(okCaption);
		window.setCancelButtonCaption(cancelCaption);
		window.setOkButtonOnClick(onOkClick);
		window.setCancelButtonOnClick(onCancelClick);
	}
	public static void destroy()
	{
		// Looks up the name that create assigned; GameObject.Find returns at most one object, so
		// each call destroys a single window.
		UnityEngine.Object window = GameObject.Find("MessageWindow");
		if (window != null)
		{
			NGUITools.Destroy(window);
		}
	}
}
