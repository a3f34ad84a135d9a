/*
 * Binds one shop-slot prefab instance to its child widgets and lets callers switch its buy button
 * on and off. Awake looks up each public field once by fixed child paths under "info" and
 * "button", which replaces anything set in the inspector, so the prefab's child names must match
 * these paths. The buy toggles use fields set in Awake and must not run before it.
 */
using UnityEngine;

// a shop slot (prefab Prefabs/shopItem): "info" opens the thing's card, "button" selects it and holds buy/repair/sell
public class ShopItemScript : MonoBehaviour {
	public GameObject info;
	public UISprite infoBg;
	public UISprite infoSlot;
	public UILabel infoLabel;
	public UISprite infoImage;
	public OnClickAction infoAction;
	public BoxCollider itemCollider;
	public UIDragScrollView dragScrollView;

	public Transform outfitItemButton;
	public UISprite outfitBg;
	public OnClickAction outfitAction;
	public BoxCollider outfitCollider;
	public UILabel outfitName;
	public UILabel outfitStyle;
	public UILabel outfitStyleValue;
	public UILabel outfitLevel;
	public UILabel outfitLevelValue;
	public UILabel outfitDurability;
	public UILabel outfitDurabilityValue;
	public UILabel outfitQuantity;
	public UILabel outfitQuantityValue;
	public UILabel outfitPrice;
	public Transform outfitBuy;
	public UISprite outfitBuySprite;
	public OnClickAction outfitBuyAction;
	public Transform outfitRepair;
	public Transform outfitSell;
	public Transform outfitSellButton;
	public OnClickAction outfitSellAction;

	private void Awake() {
		// Find gives null for a missing child, and reading gameObject from that throws, which ends
		// Awake here; a renamed "button", "button/buy" or "button/sellButton" does the same
		// further down, unlike the find<T> lookups.
		info = transform.Find("info").gameObject;
		infoBg = find<UISprite>("info/bg");
		infoSlot = find<UISprite>("info/slot");
		infoLabel = find<UILabel>("info/label");
		infoImage = find<UISprite>("info/image");
		// These three components sit on the info object itself, not on a child, so they come from
		// GetComponent and are null when missing.
		infoAction = info.GetComponent<OnClickAction>();
		itemCollider = info.GetComponent<BoxCollider>();
		dragScrollView = info.GetComponent<UIDragScrollView>();

		outfitItemButton = transform.Find("button");
		outfitBg = find<UISprite>("button/bg");
		outfitAction = outfitItemButton.GetComponent<OnClickAction>();
		outfitCollider = outfitItemButton.GetComponent<BoxCollider>();
		outfitName = find<UILabel>("button/name");
		outfitStyle = find<UILabel>("button/style");
		outfitStyleValue = find<UILabel>("button/styleValue");
		outfitLevel = find<UILabel>("button/level");
		outfitLevelValue = find<UILabel>("button/levelValue");
		outfitDurability = find<UILabel>("button/durability");
		outfitDurabilityValue = find<UILabel>("button/durabilityValue");
		outfitQuantity = find<UILabel>("button/quantity");
		outfitQuantityValue = find<UILabel>("button/quantityValue");
		outfitPrice = find<UILabel>("button/price");
		outfitBuy = transform.Find("button/buy");
		outfitBuySprite = find<UISprite>("button/buy/sprite");
		outfitBuyAction = outfitBuy.GetComponent<OnClickAction>();
		outfitRepair = transform.Find("button/repair");
		outfitSell = transform.Find("button/sell");
		outfitSellButton = transform.Find("button/sellButton");
		outfitSellAction = outfitSellButton.GetComponent<OnClickAction>();
	}

	/// <summary>
	/// Gives null both when the path has no child and when that child has no T, so a missing widget
	/// only shows up later, when its field is used.
	/// </summary>
	private T find<T>(string path) where T : Component {
		Transform child = transform.Find(path);
		return child != null ? child.GetComponent<T>() : null;
	}

	public void activateButtonBuy() {
		setButtonBuyEnabled(true);
	}

	public void disableButtonBuy() {
		setButtonBuyEnabled(false);
	}

	/// <summary>
	/// The click flag and the tint are changed together here: enabled gives white, disabled gives
	/// ScreenUtils.DISABLE_COLOR.
	/// </summary>
	private void setButtonBuyEnabled(bool enabled) {
		outfitBuyAction.doAction = enabled;
		outfitBuySprite.color = enabled ? Color.white : ScreenUtils.DISABLE_COLOR;
	}
}
