/*
 * Wraps a shop packet. sort places each item type id from the packet into one of 13 tab lists
 * using a static usesType-to-Tab table, and the price methods scale an item's cost by the packet's
 * factors. The first Shop constructed builds the table. On G480 screens it merges shields into
 * weapons and helmets, boots and gloves into armours; otherwise those get their own tabs. sort
 * must be called before addThingType, removeThingType or get, since the tab lists are null until
 * then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Shop
{
    public readonly PacketShop packet;
    /// <summary>
    /// Each member's ordinal is its index into tabs; CHARACTERS, REPAIR, SELL and RINGS get no
    /// entry in the table, so their lists stay empty.
    /// </summary>
    public enum Tab {
		WEAPONS,
		ARMOURS,
		POTS,
		AMULETS,
		MISC,
		CHARACTERS,
		REPAIR,		

        SELL,
        SHIELD,
        HELMET,
        GLOVES,
        RINGS,
        BOOTS
	}

    private readonly List<PacketThingType>[] tabs = new List<PacketThingType>[13];

	/// <summary>
	/// Built once; the screen size at the first construction decides the layout for all later
	/// Shops, and usesTypeToTab needs it built.
	/// </summary>
	private static Dictionary<PacketThingType.UsesType,Tab>  TABS_TABLE=null;

	public Shop(PacketShop packet) {
		if(TABS_TABLE==null)
        {
            if (ScreenManager.Instance.gSize == GSize.G480)
            {
                TABS_TABLE = new Dictionary<PacketThingType.UsesType, Shop.Tab>();
                TABS_TABLE.Add(PacketThingType.UsesType.WEAPON, Tab.WEAPONS);
                TABS_TABLE.Add(PacketThingType.UsesType.SHIELD, Tab.WEAPONS);
				TABS_TABLE.Add(PacketThingType.UsesType.ARMOUR, Tab.ARMOURS);
				TABS_TABLE.Add(PacketThingType.UsesType.HELMET, Tab.ARMOURS);
				TABS_TABLE.Add(PacketThingType.UsesType.BOOTS, Tab.ARMOURS);
				TABS_TABLE.Add(PacketThingType.UsesType.GLOVES, Tab.ARMOURS);
				TABS_TABLE.Add(PacketThingType.UsesType.POT, Tab.POTS);
				TABS_TABLE.Add(PacketThingType.UsesType.SCROLL, Tab.POTS);
				TABS_TABLE.Add(PacketThingType.UsesType.AMULET,Tab.AMULETS);
				TABS_TABLE.Add(PacketThingType.UsesType.RING,Tab.AMULETS);
				TABS_TABLE.Add(PacketThingType.UsesType.MISC,Tab.MISC);	
            }
            else
            {
                TABS_TABLE = new Dictionary<PacketThingType.UsesType, Shop.Tab>();
                TABS_TABLE.Add(PacketThingType.UsesType.WEAPON, Tab.WEAPONS);
                TABS_TABLE.Add(PacketThingType.UsesType.SHIELD, Tab.SHIELD);
                TABS_TABLE.Add(PacketThingType.UsesType.ARMOUR, Tab.ARMOURS);
                TABS_TABLE.Add(PacketThingType.UsesType.HELMET, Tab.HELMET);
                TABS_TABLE.Add(PacketThingType.UsesType.BOOTS, Tab.BOOTS);
                TABS_TABLE.Add(PacketThingType.UsesType.GLOVES, Tab.GLOVES);
                TABS_TABLE.Add(PacketThingType.UsesType.POT, Tab.POTS);
                TABS_TABLE.Add(PacketThingType.UsesType.SCROLL, Tab.POTS);
                TABS_TABLE.Add(PacketThingType.UsesType.AMULET, Tab.AMULETS);
                TABS_TABLE.Add(PacketThingType.UsesType.RING, Tab.AMULETS);
                TABS_TABLE.Add(PacketThingType.UsesType.MISC, Tab.MISC);	
            }	
		}
		
        this.packet = packet;
	}
	public void sort() {
        // Recreates every list, so anything added before is discarded.
        for (int i = 0; i < tabs.Length; ++i) {
            tabs[i] = new List<PacketThingType>();
        }

        foreach (int typeId in packet.types) {
            addThingType(typeId);
        }
    }

    public bool addThingType(int typeId) {
        PacketThingType thingType = ThingTypeManager.Instance.getType(typeId);
		if (thingType != null) {
			// clearNonRevisioned later keeps only items flagged here, which happens when
			// RevisionManager is in load or diff mode.
			thingType.fromRevision=RevisionManager.isLoadMode( ) || RevisionManager.isDiffMode();
            // A usesType missing from the table throws KeyNotFoundException.
            int tabIdx = (int) TABS_TABLE[(PacketThingType.UsesType)thingType.usesType];
            List<PacketThingType> tab = tabs[tabIdx];
            // A duplicate returns false without being added again.
            if (tab.Contains(thingType)) {
                return false;
            }
            tab.Add(thingType);
            return true;
        }
        Debug.LogWarning("Shop addThingType type: " + typeId + " is null!");
		return false;
	}

    public void removeThingType(int typeId) {
        // An id the manager does not know gives a null thingType, and reading usesType then
        // throws.
        PacketThingType thingType = ThingTypeManager.Instance.getType(typeId);
        int tabIdx = (int) TABS_TABLE[(PacketThingType.UsesType)thingType.usesType];
        List<PacketThingType> tab = tabs[tabIdx];
        tab.Remove(thingType);
    }

    public List<PacketThingType> get(Tab tab) {
        return tabs[(int)tab];
    }

    public int priceBuyReal(PacketThingType type)
    {
		// Truncates toward zero, e.g. factor 1.25 times cost 7 gives 8.75 and returns 8; cost[1]
		// feeds the Real prices and cost[0] the Game prices.
		return (int)(packet.factorPlatinaSell * type.cost[1]);
    }

    public int priceBuyGame(PacketThingType type)
    {
        return (int) (packet.factorSell * type.cost[0]);
    }

    public int priceSellReal(PacketThingType type)
    {
		return (int)(packet.factorPlatinaBuy * type.cost[1]);
    }
    
    public int priceSellGame(PacketThingType type)
    {
        return (int) (packet.factorBuy * type.cost[0]);
    }
    public void clearNonRevisioned()
    {
		foreach (List<PacketThingType> tab in tabs) {
			// Walks backwards so RemoveAt does not shift items not yet visited.
			for (int i = tab.Count-1; i >=0;i--) {
				PacketThingType item=tab[i];
				if(!item.fromRevision){
					tab.RemoveAt(i);	
				}
			}
		}
	}
	public static Shop.Tab usesTypeToTab(PacketThingType.UsesType usesType) {
		return TABS_TABLE[usesType];
	}
	public static Shop.Tab usesTypeToTab(int usesType) {
		return usesTypeToTab((PacketThingType.UsesType) usesType);
	}
}
