/*
 * Keeps one shared cache of Location objects keyed by id; setLocation fills entries from packet
 * fields and the getters read them back. Every getter and setter goes through getLocation, which
 * creates an empty Location on first use, so lookups never return a null Location, though its
 * fields may still be unset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocationManager {
    
    private LocationManager() {}
    private static LocationManager _instance = new LocationManager();
    public static LocationManager Instance {
        get { return _instance; }
    }
    
    private Dictionary<int, Location> locations = new Dictionary<int, Location>();
    
    /// <summary>
    /// A missing id is added rather than reported, so asking for an unknown id grows the cache.
    /// </summary>
    public Location getLocation(int locationId) {
        Location res;
        if (!locations.TryGetValue(locationId, out res)) {
            res = new Location(locationId);
            locations[locationId] = res;
        }
        return res;
    }
    
    public void setLocation(PacketLocationName packet) {
        Location loc = getLocation(packet.locationId);
        loc.Name = packet.locationName;
        loc.ImageName = packet.imageName;
        loc.sceneId = packet.sceneId;
        loc.MinLevel = packet.minLevel;
        loc.RobberyEnabled = packet.robbery;
        loc.CaptureEnabled = packet.capture;
        loc.CaptureAwardClan = packet.awardClan;
        loc.CaptureAward = packet.awardHero;
    }
    
    public string getLocationName(int id) {
        return getLocation(id).Name;
    }
    
    public string getLocationImageName(int locationId) {
        return getLocation(locationId).ImageName;
    }
    
    /// <summary>
    /// Stores the caller's list itself, so later changes to that list show through here.
    /// </summary>
    public void setLocationTransitions(int id, List<int> trans) {
        getLocation(id).Transitions = trans;
    }
    
    public List<int> getLocationTransitions(int id) {
        return getLocation(id).Transitions;
    }

    public void setLocationMonsters(int locationId, List<PacketHunterBotItem> items) {
        getLocation(locationId).Monsters = items;
    }

    /// <summary>
    /// Creates the monster list on the first add; a bot already in the list is added again.
    /// </summary>
    public void addLocationMonster(int locationId, PacketHunterBotItem bot) {
        Location loc = getLocation(locationId);
        List<PacketHunterBotItem> monsters = loc.Monsters;
        if (monsters == null) {
            monsters = new List<PacketHunterBotItem>();
            loc.Monsters = monsters;
        }
        monsters.Add(bot);
    }
    
    /// <summary>
    /// Removes every entry with the given monsterId; a location with no list is left unchanged.
    /// </summary>
    public void removeLocationMonster(int locationId, long monsterId) {
        Location loc = getLocation(locationId);
        List<PacketHunterBotItem> monsters = loc.Monsters;
        if (monsters != null) {
            monsters.RemoveAll(delegate(PacketHunterBotItem bot) {
                return bot.monsterId == monsterId;
            });
        }
    }
    
    public List<PacketHunterBotItem> getLocationMonsters(int locationId) {
        return getLocation(locationId).Monsters;
    }

    /// <summary>
    /// If reading the location throws, logs the fact and falls back to scene 13.
    /// </summary>
    public int getSceneId(int locationId) {
        try {
            return getLocation(locationId).sceneId;
        } catch (Exception) {
            Debug.Log("set default scene");
            return 13;
        }
    }
    
    /// <summary>
    /// Clears each Location in place but keeps the entries, so the same objects are reused
    /// afterwards.
    /// </summary>
    public void clear() {
        foreach (Location loc in locations.Values) {
            loc.clear();
        }
    }

}
