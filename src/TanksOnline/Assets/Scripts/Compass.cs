/*
 * Stores compass pointers in a map from location id to quest id to pointer list. Lookups pick the
 * list for CurrentQuest, or quest 0 when no quest is set. Pointers arrive either for one location
 * at a time or as one list spread across locations by each pointer's loc.
 */
using System;
using System.Collections.Generic;

public class Compass
{
	private Quest currentQuest;
	private readonly Dictionary<int, Dictionary<int, List<PacketCompassPointer>>> locationsMap = new Dictionary<int, Dictionary<int, List<PacketCompassPointer>>>();
	private Compass (){	}
	private static Compass instance = new Compass();
	public static Compass Instance { 
		get { return instance; }
	}

	public Quest CurrentQuest {
		get { return currentQuest; }
		set { currentQuest = value; }
	}

	public static void recreate()
	{
		instance = new Compass ();
	}
	/// <summary>
	/// Replaces the quest's pointers for one location, creating the location's map when needed.
	/// </summary>
	public void putPointers(int questId, int locationId, List<PacketCompassPointer> pointers)
	{		
		Dictionary<int, List<PacketCompassPointer>> qmap;
		if (!locationsMap.TryGetValue(locationId, out qmap))
		{
			qmap = new Dictionary<int, List<PacketCompassPointer>>();
			locationsMap[locationId] = qmap;
		}
		qmap[questId] = pointers;
	}
	public void putPointers(int questId, List<PacketCompassPointer> pointers)
	{
		//Clear hack
		foreach (Dictionary<int, List<PacketCompassPointer>> qmap in locationsMap.Values)
		{
			// Every known location first gets an empty list for this quest, so locations absent
			// from the new pointers lose their stale entries.
			qmap[questId] = new List<PacketCompassPointer>();
		}
		foreach (PacketCompassPointer pointer in pointers)
		{
			Dictionary<int, List<PacketCompassPointer>> qmap;
			if (!locationsMap.TryGetValue(pointer.loc, out qmap))
			{
				qmap = new Dictionary<int, List<PacketCompassPointer>>();
				locationsMap[pointer.loc] = qmap;
			}
			List<PacketCompassPointer> plist;
			if (!qmap.TryGetValue(questId, out plist))
			{
				plist = new List<PacketCompassPointer>();
				qmap[questId] = plist;
			}
			plist.Add(pointer);
		}
	}
	/// <summary>
	/// True only when the location had an entry for the quest and it was removed.
	/// </summary>
	public bool removePointers(int locationId, int questId)
	{
		Dictionary<int, List<PacketCompassPointer>> qmap;
		if (locationsMap.TryGetValue(locationId, out qmap))
		{
			if (qmap.ContainsKey(questId))
			{
				return qmap.Remove(questId);
			}			
		}
		return false;
	}
	/// <summary>
	/// When a current quest is set, a location without that quest's entry returns null rather than
	/// falling back to quest 0.
	/// </summary>
	public List<PacketCompassPointer> getPointers(int locationId)
	{
		List<PacketCompassPointer> pointers = null;
		Dictionary<int, List<PacketCompassPointer>> qmap;
		if (currentQuest != null && locationsMap.TryGetValue(locationId, out qmap))
		{
			qmap.TryGetValue(currentQuest.id, out pointers);
		}
		else if (locationsMap.TryGetValue(locationId, out qmap))
		{
			qmap.TryGetValue(0, out pointers);
		}

		return pointers;
	}
	/// <summary>
	/// Returns the ids of the active pointers of the given type, or an empty list when there are
	/// none.
	/// </summary>
	public List<int> getPointerIdsByType(int locationId, PacketCompassPointer.Type type)
	{
		List<int> pointers = new List<int>();

		List<PacketCompassPointer> originalList = getPointers(locationId);
		if (originalList != null) {
			foreach (PacketCompassPointer p in originalList) {
				if (p.type == type) {
					pointers.Add (p.id);
				}
			}
		}
		return pointers;
	}
}
