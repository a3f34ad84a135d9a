/*
 * Wraps either an owned PacketThing or a bare PacketThingType, so the thing screen can treat shop
 * offers and inventory items alike. Stats come from the type and instance values from the thing.
 * Identical items are merged into one adaptor's group, whose size getCount reports. The action
 * methods change CharacterState and UserState, notify the server through NetworkManagerAsync and
 * refresh ScreenCharacter2Thing; buy, repair and sell first go through a dialog whose callback
 * does the update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SCTAdaptor {
	public PacketThing thing;
	public PacketThingType type;
	private bool valid = true;
	private List<PacketThing> group = new List<PacketThing>();
	
	/// <summary>
	/// A placeholder with an empty type; this is the only constructor that makes isValid return
	/// false.
	/// </summary>
	public SCTAdaptor() {
		valid = false;
		type = new PacketThingType();
	}
	
	public SCTAdaptor( PacketThing packetThing ) {
		thing = packetThing;
		group.Add(thing);
		type = ThingTypeManager.Instance.getType( thing.typeId );
	}
	
	/// <summary>
	/// A type-only adaptor starts with an empty group, so getCount is 0 until others are merged in.
	/// </summary>
	public SCTAdaptor( PacketThingType packetThingType ) {
		type = packetThingType;
	}
	
	/// <summary>
	/// Merges only with the same typeId. It then merges either when neither has a thing, or when
	/// both have things, both types have a term below 1, and steps, value and current durability
	/// match. Merging two unowned offers adds a null entry, and true means the other adaptor was
	/// absorbed into this group.
	/// </summary>
	public bool addSCTAdaptor(SCTAdaptor adaptor) {
		if (adaptor.type.typeId == type.typeId) {
			if ((adaptor.thing == null && thing == null) 
					|| (adaptor.thing != null && thing != null &&
					type.term < 1 && adaptor.type.term < 1 &&
					adaptor.thing.steps == thing.steps && adaptor.thing.value == thing.value && 
					thing.durabilityCurrent == adaptor.thing.durabilityCurrent)) {
				group.Add(adaptor.thing);
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Needs at least two entries, because group[0] is read again after the first entry is removed.
	/// </summary>
	public void deleteOneFromGroup() {
		group.RemoveAt(0);
		thing = group[0];
	}

	public string getName() {
		return type.name;
	}
		
	public string getShopItem() {
		return type.shopItem;
	}

	public string getDescription() {
		return type.description;
	}
	
	public string getEffects() {
		if (type.effects != null && type.effects.Length > 0) {
			return string.Join("\n", type.effects);
		}
		return String.Empty;
	}
	
	public int getBonusHitMax() {
		return type.bonusHitMax;
	}

	public int getBonusLosses() {
		return type.bonusLosses;
	}

	public int getBonusAttack() {
		return type.bonusAttack;
	}
	
	public int getBonusAbsorbent() {
		return type.bonusAbsorbentLosses;
	}

	public int getBonusProtection() {
		return type.bonusProtection;
	}

	public int getBonusCriticalStunning() {
		return type.bonusCriticalStunning;
	}

	public int getBonusBlock() {
		return type.bonusBlock;
	}

	public int getDurabilityMax() {
		return type.durabilityMax;
	}
	/// <summary>
	/// An offer with no thing is shown at full durability.
	/// </summary>
	public int getDurabilityCurrent() {
		if (thing != null) {
			return thing.durabilityCurrent;
		} else {
			return type.durabilityMax;
		}
	}
	public int getCost() {
		return type.cost[0];
	}

	public int getCostReal() {
		return type.cost[1];
	}

	public bool isCanWear() {
		return thing != null && !CharacterState.Instance.isThingWeared(thing);
	}

	public bool isCanUnwear() {
		return thing != null && CharacterState.Instance.isThingWeared(thing);
	}

	public bool isCanBuy() {
		return thing == null;
	}

	public bool isCanBuyNow() {
		if (BuyManager.Instance.getCount(type.typeId, ScreenParent.getLocationId()) == 0) {
			return false;
		}
		if (UserState.Instance.Level < type.level) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// An item whose type has durabilityMax 0 can be worn at any durability; any other item needs
	/// some durability left.
	/// </summary>
	public bool isCanWearNow() {
		return UserState.Instance.Level >= type.level
				&& thing != null && (type.durabilityMax == 0 || thing.durabilityCurrent > 0);
	}

	public bool isCanRepair() {
		return thing != null;
	}

	public bool isCanRepairNow() {
		return thing != null && thing.durabilityCurrent < type.durabilityMax;
	}
	
	public static List<SCTAdaptor> getList(List<PacketThing> sourceList) {
		List<SCTAdaptor> adaptorList = new List<SCTAdaptor>();
		if (sourceList != null) {
			foreach(var item in sourceList) {
				adaptorList.Add(new SCTAdaptor(item));
			}
		}
		return adaptorList;
	}

	public static List<SCTAdaptor> getList(List<PacketThingType> sourceList) {
		List<SCTAdaptor> adaptorList = new List<SCTAdaptor>();
		if (sourceList != null) {
			foreach(var item in sourceList) {
				adaptorList.Add(new SCTAdaptor(item));
			}
		}
		return adaptorList;
	}
	

	/// <summary>
	/// The screen update runs only if confirmBuy invokes the callback.
	/// </summary>
	public void actionBuy() {
		Debug.Log ("SCTAdaptor.actionBuy " + getName());
		Shop shop = ShopManager.Instance.getShop(ScreenParent.getLocationId());
		BuyManager.Instance.confirmBuy( shop, type, false, false,
				() => {
		            Debug.Log ("ScreenCharacter2Thing.Instance.updateState(this, false);");
		            ScreenCharacter2Thing.Instance.updateState(this, false);
				},
				null
		);
	}

	/// <summary>
	/// The item that getCurrentWeared reports is taken off before the purchase dialog opens.
	/// </summary>
	public void actionBuyWear() {
		Debug.Log ("SCTAdaptor.actionBuyWear " + getName() + " index=" + ScreenCharacter2Thing.Instance.getSlotIndex());
		unwearPrevious();
		Shop shop = ShopManager.Instance.getShop(ScreenParent.getLocationId());
		BuyManager.Instance.confirmBuy( shop, type, true, false,
				() => {
		            ScreenCharacter2Thing.Instance.updateState(this, true);
				},
				null
		);
	}

	/// <summary>
	/// Local state changes first, then the screen, and the full list of worn ids is sent rather
	/// than just this item.
	/// </summary>
	public void actionWear() {
		Debug.Log ("SCTAdaptor.actionWear " + getName() + " index=" + ScreenCharacter2Thing.Instance.getSlotIndex());
		CharacterState.Instance.wear(thing, ScreenCharacter2Thing.Instance.getSlotIndex());
		ScreenCharacter2Thing.Instance.updateState(this, true);
		NetworkManagerAsync.instance.sendThingWeared(CharacterState.Instance.getWearedIds());
	}

	public void actionUnwear() {
		Debug.Log ("SCTAdaptor.actionUnwear " + getName());
		CharacterState.Instance.unwear(thing);
		ScreenCharacter2Thing.Instance.updateState(this, false);
		NetworkManagerAsync.instance.sendThingWeared(CharacterState.Instance.getWearedIds());
	}

	public void actionRepair() {
		Debug.Log ("SCTAdaptor.actionRepair " + getName());
		ScreenMsgBox.showRepairDialog(thing, type,
				() => {
            		ScreenCharacter2Thing.Instance.updateState(this);
				}
		);
	}

	public void actionSell() {
		Debug.Log ("SCTAdaptor.actionSell " + getName());
		Shop shop = ShopManager.Instance.getShop(ScreenParent.getLocationId());
		ScreenMsgBox.showSaleDialog(shop, type, thing, saled);
	}

	/// <summary>
	/// Runs from the sale dialog. It tells the server, removes the thing locally, and credits the
	/// shop's sell prices for this type to UserState without waiting for a reply. It then refreshes
	/// money, plays a sound and removes this adaptor from the screen.
	/// </summary>
	private void saled() {
		NetworkManagerAsync.instance.sendThingSell(
				ScreenParent.getLocationId(),
				thing.thingId
		);
		CharacterState.Instance.removeThing(thing.thingId);
		Shop shop = ShopManager.Instance.getShop(ScreenParent.getLocationId());
		int salePriceReal = shop.priceSellReal(type);
		int salePriceGame = shop.priceSellGame(type);
		UserState.Instance.addMoney(salePriceReal, salePriceGame);
		ScreenParent.updateMoney();
		ScreenUtils.addSound(ScreenManager.Instance._panel.gameObject, "sale", true);
		ScreenCharacter2Thing.Instance.deleteItem(this);
	}

	public void actionVoid() {
		Debug.Log ("SCTAdaptor.actionVoid " + getName());
	}

	public bool isValid() {
		return valid;
	}

	private void unwearPrevious() {
		// remove from wear
		PacketThing current = ScreenCharacter2Thing.Instance.getCurrentWeared();
		if (current != null) {
			CharacterState.Instance.unwear(current);
		}
	}
	
	public bool isWeared() {
		if (thing == null) {
			return false;
		} else {
			return CharacterState.Instance.isThingWeared(thing);
		}
	}
	
	public int getCount() {
		return group.Count;
	}
	/// <summary>
	/// Because &amp;&amp; binds tighter than ||, an item is skipped when its uses type is SHOPING
	/// or GIVE and cost[1] is non-zero, or when both costs are zero. For example, a GIVE item
	/// costing {0, 5} is dropped, while one costing {10, 0} stays.
	/// </summary>
	public static List<PacketThing> filterForSell(List<PacketThing> sourceList) {
		List<PacketThing> sellList = new List<PacketThing>();
		foreach(var item in sourceList) {
			PacketThingType type = item.getThingType();
			if ((type.usesType == (int)Item.USES_TYPE.SHOPING ||
					type.usesType == (int)Item.USES_TYPE.GIVE) && type.cost[1] != 0 ||
					type.cost[0] == 0 && type.cost[1] == 0) {
				continue;
			}
			sellList.Add(item);
		}
		return sellList;
	}
}
