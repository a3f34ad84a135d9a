/*
 * Single shared registry mapping integer ids to PacketThingType objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ThingTypeManager {
    private static readonly ThingTypeManager _instance = new ThingTypeManager();
    public static ThingTypeManager Instance { get { return _instance; } }
    Dictionary<int, PacketThingType> types = new Dictionary<int, PacketThingType>();

    /// <summary>
    /// Assigning by index replaces any type already stored for id instead of rejecting the
    /// duplicate.
    /// </summary>
    public void setType(int id, PacketThingType type) {
        try {
            types[id] = type;
        } catch (Exception ex) {
            Debug.LogError(id + " ThingTypeManager error add PacketThingType.\n" + ex.Message);
        }
    }

    /// <summary>
    /// An unknown id logs a warning and returns null, so callers get null rather than an exception.
    /// </summary>
    public PacketThingType getType(int id) {
        if (!types.ContainsKey(id)) {
            Debug.LogWarning("ThingTypeManager.id=" + id);
            return null;
        }
        return types[id];
    }
}
