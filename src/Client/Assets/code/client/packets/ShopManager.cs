/*
 * Singleton holding one sorted Shop per location id. updateShop replaces a location's shop with
 * one built and sorted from a packet. Adding and removing item types is passed on to that shop
 * when it exists.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopManager
{
    private readonly Dictionary<int, Shop> shops = new Dictionary<int, Shop>();

    private ShopManager() {}
    
    public static readonly ShopManager Instance = new ShopManager();
    
    public void updateShop(int locationId, PacketShop packetShop)
    {
        Shop shop = new Shop(packetShop);
        // sort creates the tab lists, so it must run before any add or remove on this shop.
        shop.sort();
        shops[locationId] = shop;
    }

    // WARNING: shop for given location MUST be available!
    public Shop getShop(int locationId)
    {
        // A missing id throws KeyNotFoundException from the dictionary indexer.
        return shops[locationId];
    }
    
    public bool isShopAvailable(int locationId)
    {
        return shops.ContainsKey(locationId);
    }

    public bool addThingType(int locationId, int typeId)
    {
        Shop shop;
        if (shops.TryGetValue(locationId, out shop)) {
            return shop.addThingType(typeId);
        }
        return false;
    }

    public void removeThingType(int locationId, int typeId)
    {
        Shop shop;
        if (shops.TryGetValue(locationId, out shop))
        {
            shop.removeThingType(typeId);
        }
    }
    
    public void clear()
    {
		// Shops stay registered; only items not flagged fromRevision are dropped.
		foreach (Shop shop in shops.Values) {
			shop.clearNonRevisioned();
		}
	}
}
