/*
 * Keeps one process-wide record of the player's character: stats, endurance, the inventory split
 * into ten category lists, and which items are worn. Server data arrives through setThings
 * (inventory and worn ids) and then setInfo (base stats). setInfo recomputes bonuses and bag count
 * from the inventory already loaded, so setThings has to run first. Wearing, unwearing, removal
 * and durability loss keep three structures in step: the worn list plus fixed position arrays for
 * pots and rings. Each then calls recalcBonuses so the min/max stats and the set style match what
 * is worn.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
public class CharacterState
{
	/// <summary>
	/// Pot uses-type values. POT_MASK is the two bits combined (1024 | 2048 = 3072), so a bitwise
	/// test against it matches either pot kind.
	/// </summary>
	private const int POT_USES_TYPE_LOW = 1024;
	private const int POT_USES_TYPE_HIGH = 2048;
	private const int POT_MASK = 3072;
	/// <summary>
	/// Uses-type bit for rings. It is used both in exact comparisons and in bitwise tests.
	/// </summary>
	private const int RING_MASK = 8;
	/// <summary>
	/// The constructor is private, so this is the shared instance. recreate replaces it with an
	/// empty one, whose things stays null until setThings runs.
	/// </summary>
	private static CharacterState instance = new CharacterState();
	/// <summary>
	/// Base values from setInfo. recalcBonuses adds worn-item bonuses on top of these to produce
	/// the public stat fields.
	/// </summary>
	private int baseAttack, baseLosses, baseBlock, baseCrit, baseProtection, baseAbsorbent, baseHitmax;
	public int attackMin, attackMax, lossesMin, lossesMax;
	public int block, critMin, critMax, protectionMin, protectionMax, absorbent, hitmax;
	public string racename;
	public int level;
	public string ratio, reputation, experience;
	private int endurance, enduranceMax;
	/// <summary>
	/// Server time when endurance was last recorded; getEndurance measures regeneration from here.
	/// </summary>
	private DateTime enduranceTime;
	/// <summary>
	/// Seconds needed to regain one endurance point. getEndurance divides by it, so it must be
	/// non-zero whenever endurance is below its maximum.
	/// </summary>
	public int EnduranceTimeout { get; set; }
	public string tournament, winbot, winplayer, age;
	public int failCounter, bagCapacity, bagCount;
	/// <summary>
	/// Indexed by the Slot values, in the order setThings builds.
	/// </summary>
	private List<PacketThing>[] things;
	/// <summary>
	/// Every worn item of any kind. Bonus totals, style and getWearedIds are all computed from this
	/// list.
	/// </summary>
	private List<PacketThing> weared = new List<PacketThing>();
	/// <summary>
	/// Positional views of worn pots (7 places) and rings (2 places), so wear(thing, id) can
	/// address a specific place. Each entry is also in weared.
	/// </summary>
	private PacketThing[] wearedPots = new PacketThing[7];
	private PacketThing[] wearedRings = new PacketThing[2];
	private Style style;
	/// <summary>
	/// Set identity of worn items. Broken records that items from more than one set are worn
	/// together.
	/// </summary>
	public class Style
	{
		private int id;
		private string name;
		private int color;
		public Style(int id, string name, int color)
		{
			this.id = id;
			this.name = name;
			this.color = color;
		}
		public int Id
		{
			get { return id; }
		}
		public string Name
		{
			get { return name; }
		}
		public int Color
		{
			get { return color; }
		}
		public bool Broken { get; set; }
	}
	private CharacterState()
	{
	}
	public static CharacterState Instance
	{
		get { return instance; }
	}
	public static void recreate()
	{
		instance = new CharacterState();
	}
	/// <summary>
	/// Stores the profile fields and base stats, then recomputes derived stats and bag count.
	/// recalcBagCount reads things, so setThings must have been called first or it throws on the
	/// null array.
	/// </summary>
	public void setInfo(int level, int capacity, string racename, string ratio, string reputation, string experience, string tournament, string winbot, string winplayer, string age, int bonus_attack, int bonus_losses, int bonus_block, int bonus_crit, int bonus_protection, int bonus_absorbent, int bonus_hitmax, int failCounter)
	{
		this.level = level;
		bagCapacity = capacity;
		this.racename = racename;
		this.ratio = ratio;
		this.reputation = reputation;
		this.experience = experience;
		this.tournament = tournament;
		this.winbot = winbot;
		this.winplayer = winplayer;
		this.age = age;
		this.failCounter = failCounter;
		this.baseAttack = bonus_attack;
		this.baseLosses = bonus_losses;
		this.baseBlock = bonus_block;
		this.baseCrit = bonus_crit;
		this.baseProtection = bonus_protection;
		this.baseAbsorbent = bonus_absorbent;
		this.baseHitmax = bonus_hitmax;
		recalcBonuses();
		recalcBagCount();
	}
	/// <summary>
	/// The timestamp arrives in Java form and is converted so it can be compared with the current
	/// server time.
	/// </summary>
	public void setEndurance(int endurance, int enduranceMax, long enduranceTime)
	{
		this.endurance = endurance;
		this.enduranceMax = enduranceMax;
		this.enduranceTime = TimeConverter.fromJavaTimestamp (enduranceTime);
	}
	/// <summary>
	/// Counts items in every category except quest items. addThing and removeThing adjust the count
	/// step by step instead of calling this.
	/// </summary>
	public void recalcBagCount()
	{
		bagCount = 0;
		for (int i = 0; i < things.Length; i++)
		{
			if (i == (int) Slot.QUEST_ITEMS) {
				continue;
			}
			List<PacketThing> category = things [i];
			bagCount += category.Count;
		}
	}
	/// <summary>
	/// Rebuilds derived stats from scratch. Each min value is the base plus the bonuses of every
	/// worn item, and each max is min plus level. Example: baseAttack 10, one worn weapon with
	/// bonusAttack 5, level 3 gives attackMin 15 and attackMax 18. hitmax, absorbent and block have
	/// no range.
	/// </summary>
	private void recalcBonuses()
	{
		hitmax = baseHitmax;
		lossesMin = baseLosses;
		attackMin = baseAttack;
		absorbent = baseAbsorbent;
		protectionMin = baseProtection;
		critMin = baseCrit;
		block = baseBlock;
		style = null;
		foreach (PacketThing thing in weared) {
			PacketThingType type = thing.getThingType ();
			hitmax += type.bonusHitMax;
			lossesMin += type.bonusLosses;
			attackMin += type.bonusAttack;
			absorbent += type.bonusAbsorbentLosses;
			protectionMin += type.bonusProtection;
			critMin += type.bonusCriticalStunning;
			block += type.bonusBlock;
			// The first worn item with a non-zero styleId sets the style. Any later item with a
			// different styleId marks it broken. Unstyled items leave it alone.
			if (type.styleId != 0) {
				if (style == null) {
					style = new Style(type.styleId, type.style, type.color);
				} else if (style.Id != type.styleId) {
					style.Broken = true;
				}
			}
		}
		lossesMax = lossesMin + level;
		attackMax = attackMin + level;
		protectionMax = protectionMin + level;
		critMax = critMin + level;
	}

	/// <summary>
	/// True only when a style exists and was marked broken; having no style counts as not broken.
	/// </summary>
	public bool isStyleBroken() {
		if (style != null && style.Broken)
			return true;
		return false;
	}

	public Style getStyle() {
		return style;
	}

	/// <summary>
	/// Replaces the whole inventory. The ten arrays become lists in Slot order, and each item whose
	/// thingId appears in weared becomes worn. Worn pots and rings are packed into their position
	/// arrays from index 0, in the order they are met. Bonuses are not recomputed here; setInfo
	/// does that.
	/// </summary>
	public void setThings(PacketThing[] weapon, PacketThing[] shield, PacketThing[] amulet, PacketThing[] ring, PacketThing[] helmet, PacketThing[] armour, PacketThing[] gloves, PacketThing[] boots, PacketThing[] pots, PacketThing[] quest, long[] weared)
	{
		things = new List<PacketThing>[] { new List<PacketThing>(weapon), new List<PacketThing>(shield), new List<PacketThing>(amulet), new List<PacketThing>(ring),
			new List<PacketThing>(helmet), new List<PacketThing>(armour), new List<PacketThing>(gloves), new List<PacketThing>(boots), new List<PacketThing>(pots), 
			new List<PacketThing>(quest)};

		this.weared.Clear ();
		wearedPots = new PacketThing[7];
		wearedRings = new PacketThing[2];

		int potId = 0;
		int ringId = 0;
		foreach (List<PacketThing> category in things) {
			foreach (PacketThing current in category) {
				PacketThing thing = current;
				// Array.Exists scans the whole id array for each item, so the cost grows with the
				// item count times the worn-id count.
				if (Array.Exists (weared, element => element == thing.thingId))
				{
					this.weared.Add (thing);
					PacketThingType type = thing.getThingType ();
					if ((type.usesType & POT_MASK) != 0) {
						wearedPots [potId++] = thing;
					} else if ((type.usesType & RING_MASK) != 0) {
						wearedRings [ringId++] = thing;
					}
				}
			}
		}
	}
	/// <summary>
	/// For quest items, returns a new list in which items sharing a typeId collapse into the first
	/// one, whose numSameThings holds the group size. Other slots return the live category list, so
	/// changes by callers change the inventory.
	/// </summary>
	public List<PacketThing> getThings(int slot)
	{
		if (slot == (int) Slot.QUEST_ITEMS)
		{
			List<PacketThing> tmp = new List<PacketThing>(things[slot]);
			// Example: typeIds [5, 7, 5, 5] leave [5, 7] with counts 3 and 1. Scanning j backwards
			// keeps RemoveAt from shifting entries not yet checked. numSameThings is written onto
			// the shared item objects.
			for (int i = 0; i < tmp.Count; i++)
			{
				PacketThing t = tmp[i];
				int s = 1;
				for (int j = tmp.Count - 1; j > i; j--)
				{
					if (t.typeId == tmp[j].typeId)
					{
						s++;
						tmp.RemoveAt(j);
					}
				}
				t.numSameThings = s;
			}
			return tmp;
		}
		return things[slot];
	}
	/// <summary>
	/// Linear search over every category, quest items included; returns null when the id is
	/// unknown.
	/// </summary>
	private PacketThing getThing(long thingId)
	{
		foreach (List<PacketThing> category in things)
		{
			foreach (PacketThing thing in category)
			{
				if (thing.thingId == thingId)
					return thing;
			}
		}
		return null;
	}
	/// <summary>
	/// Unknown ids are ignored.
	/// </summary>
	public void wear(long thingId)
	{
		PacketThing thing = getThing(thingId);
		if (thing != null)
            wear (thing);
	}
	/// <summary>
	/// Equips an item and evicts what it displaces. Pots of either kind allow 7 at once and rings
	/// allow 2. When full, the first matching item in weared order is unworn and the new item takes
	/// its array place. Any other item replaces the first worn item that shares a uses-type bit
	/// with it.
	/// </summary>
	public void wear(PacketThing thing)
	{
		PacketThingType type = thing.getThingType ();
		List<PacketThing> curenrthings;
		if (type.usesType == POT_USES_TYPE_LOW || type.usesType == POT_USES_TYPE_HIGH) {
			curenrthings = getThingByUsesTypeWeared (POT_MASK);
			int potId = -1;
			if (curenrthings.Count >= 7) {
				weared.Remove (curenrthings [0]);
				potId = removeFromThingArray (wearedPots, curenrthings [0]);
			}
			// With potId -1 (belt not full), addThingToArray tries place 0 and, if that is taken,
			// the first empty place.
			addThingToArray (wearedPots, thing, potId);
		} else if (type.usesType == RING_MASK) {
			curenrthings = getThingByUsesTypeWeared (RING_MASK);
			int ringId = -1;
			if (curenrthings.Count > 1) {
				weared.Remove (curenrthings [0]);
				ringId = removeFromThingArray (wearedRings, curenrthings [0]);
			}
			addThingToArray (wearedRings, thing, ringId);
		} else {
			curenrthings = getThingByUsesTypeWeared (type.usesType);
			if (curenrthings.Count > 0)
				weared.Remove (curenrthings [0]);
		}
		weared.Add (thing);
		recalcBonuses ();
	}
	/// <summary>
	/// Equips into a chosen place. For pots and rings, id indexes wearedPots or wearedRings, and
	/// any item already there is unworn. Other kinds behave as in wear(thing). id must lie within
	/// the array's bounds.
	/// </summary>
	public void wear(PacketThing thing, int id)
	{
		PacketThing[] wearedArr;
		List<PacketThing> curenrthings;
		PacketThingType type = thing.getThingType ();
		if (type.usesType == POT_USES_TYPE_LOW || type.usesType == POT_USES_TYPE_HIGH) {
			wearedArr = getThingByUsesTypeWearedArr (POT_MASK);
			if (wearedArr [id] != null) {
				weared.Remove (wearedArr [id]);
				wearedArr [id] = null;
			}
			wearedArr [id] = thing;
		} else if (type.usesType == RING_MASK) {
			wearedArr = getThingByUsesTypeWearedArr (RING_MASK);
			if(wearedArr[id] != null){
				weared.Remove(wearedArr[id]);
				wearedArr[id] = null;
			}
			wearedArr[id] = thing;
		} else {
			curenrthings = getThingByUsesTypeWeared (type.usesType);
			if (curenrthings.Count > 0)
				weared.Remove (curenrthings [0]);
		}
		weared.Add (thing);
		recalcBonuses ();
	}

	/// <summary>
	/// Clears the item's place and returns its index, or -1 when the item holds no place in the
	/// array.
	/// </summary>
	private int removeFromThingArray(PacketThing[] array, PacketThing item)
	{
		int index = Array.IndexOf (array, item);
		if (index > -1) {
			array[index] = null;
		}
		return index;
	}
	/// <summary>
	/// Places the item at prefferedId when that index is in range and free. An out-of-range index
	/// means place 0, and a taken place falls back to the first null entry. Returns false and
	/// leaves the array unchanged when every place is full.
	/// </summary>
	private bool addThingToArray(PacketThing[] array, PacketThing item, int prefferedId){
		if (prefferedId < 0 || prefferedId >= array.Length)
			prefferedId = 0;

		if (array [prefferedId] != null) {
			prefferedId = -1;
			for (int i = 0; i < array.Length; i++) {
				if (array [i] == null) {
					prefferedId = i;
					break;
				}
			}
		}

		if (prefferedId > -1) {

			array [prefferedId] = item;
			return true;
		}
		
		return false;
	}

	private void dumpWeared ()
	{
		foreach (PacketThing thing in weared) {
			PacketThingType type = thing.getThingType();
			Debug.Log ("weared : " + type.name + " thingId:" + thing.thingId + "; typeId:" + thing.typeId + " usesType:" + type.usesType);
		}
	}

	/// <summary>
	/// For the ring and pot masks, returns the live position arrays, which may contain nulls. Any
	/// other mask gives a new array built from weared.
	/// </summary>
	public PacketThing[] getThingByUsesTypeWearedArr(int mask){
		if (mask == RING_MASK)
			return wearedRings;

		if (mask == POT_MASK)
			return wearedPots;
		return getThingByUsesTypeWeared (mask).ToArray();
	}

	/// <summary>
	/// An item matches when its usesType shares any bit with mask, so POT_MASK collects both pot
	/// kinds. Results keep weared order, where newly worn items come last.
	/// </summary>
	public List<PacketThing> getThingByUsesTypeWeared(int mask)
	{
		List<PacketThing> result = new List<PacketThing>();
		foreach (PacketThing thing in weared)
		{
			PacketThingType type = thing.getThingType();
			if ((type.usesType & mask) != 0)
			{
				result.Add(thing);
			}
		}
		return result;
	}
	/// <summary>
	/// Removing an item that is not worn leaves the list and arrays unchanged, but stats are still
	/// recomputed.
	/// </summary>
	public void unwear(PacketThing thing)
	{
		weared.Remove(thing);
		removeFromThingArray (wearedRings, thing);
		removeFromThingArray (wearedPots, thing);
		recalcBonuses();
	}
	public bool isThingWeared(PacketThing thing)
	{
		return weared.Contains(thing);
	}
	public List<long> getWearedIds()
	{
		List<long> ids = new List<long>(weared.Count);
		foreach (PacketThing thing in weared)
		{
			ids.Add(thing.thingId);
		}
		return ids;
	}
	/// <summary>
	/// Each worn item that tracks durability (durabilityMax &gt; 0) and is above 0 loses one point.
	/// Items that reach 0 are unworn and returned. Iterating backwards lets RemoveAt run without
	/// skipping the next item. Stats are recomputed only when something was unworn.
	/// </summary>
	public List<PacketThing> decreaseDurability()
	{
		List<PacketThing> decreased = new List<PacketThing>();
		for (int i = weared.Count - 1; i >= 0; i--)
		{
			PacketThing thing = weared[i];
			PacketThingType type = thing.getThingType();
			if (type.durabilityMax > 0 && thing.durabilityCurrent > 0)
			{
				thing.durabilityCurrent--;
				if(thing.durabilityCurrent == 0)
				{
					removeFromThingArray(wearedRings, weared[i]);
					removeFromThingArray(wearedPots, weared[i]);
					weared.RemoveAt(i);
					decreased.Add(thing);
				}
			}
		}
		if (decreased.Count > 0)
		{
			recalcBonuses();
		}
		return decreased;
	}
	/// <summary>
	/// Returns items below full durability across all categories, sorted by durabilityPercent
	/// ascending so the most worn come first.
	/// </summary>
	public List<PacketThing> getWornThings()
	{
		List<PacketThing> list = new List<PacketThing>();
		foreach (List<PacketThing> category in things)
		{
			foreach (PacketThing thing in category)
			{
				PacketThingType type = thing.getThingType();
				if (thing.durabilityCurrent < type.durabilityMax)
				{
					list.Add(thing);
				}
			}
		}
		list.Sort(new Comparison<PacketThing>(wornComparision));
		return list;
	}
	private int wornComparision(PacketThing left, PacketThing right)
	{
		return Math.Sign(left.durabilityPercent() - right.durabilityPercent());
	}
	/// <summary>
	/// Excludes quest items, worn items, and pots whose cost[1] is positive.
	/// </summary>
	public List<PacketThing> getThingsForSale()
	{
		List<PacketThing> list = new List<PacketThing>();
		for (int i = 0; i < things.Length; i++)
		{
			if (i == (int) Slot.QUEST_ITEMS) continue;
			foreach (PacketThing thing in things[i])
			{
				if (i == (int)Slot.POTS)
				{
					PacketThingType type = thing.getThingType();
					if (type.cost[1] > 0)
						continue;
				}
				if (!weared.Contains(thing))
				{
					list.Add(thing);
				}
			}
		}
		return list;
	}
	/// <summary>
	/// Files the item under the category for its uses-type; kinds missing from SLOTS_TABLE are
	/// dropped. bagCount grows only for non-quest categories, matching recalcBagCount.
	/// </summary>
	public void addThing(PacketThing thing)
	{
		PacketThingType type = thing.getThingType();
		Slot slot;
		if (SLOTS_TABLE.TryGetValue((PacketThingType.UsesType)type.usesType, out slot)) {
			things[(int)slot].Add(thing);
			if (slot != Slot.QUEST_ITEMS)
				bagCount++;
		}
	}
	/// <summary>
	/// Unwears the item first so stats stay consistent, then drops it from its category. bagCount
	/// is decremented only for non-quest categories.
	/// </summary>
	public void removeThing(long thingId)
	{
		PacketThing thing = getThing(thingId);
		if (thing != null)
		{
			unwear(thing);
			PacketThingType type = thing.getThingType();
			Slot slot;
			if (SLOTS_TABLE.TryGetValue((PacketThingType.UsesType) type.usesType, out slot)) {
				things [(int) slot].Remove (thing);
				if (slot != Slot.QUEST_ITEMS) {
					bagCount--;
				}				
			}
		}
	}
	/// <summary>
	/// Returns the type of the first worn item whose uses-type equals the argument exactly, or null
	/// when there is none.
	/// </summary>
	public PacketThingType getWearedType(int usesType)
	{
		foreach (PacketThing t in weared)
		{
			PacketThingType pt = t.getThingType();
			if (pt.usesType == usesType)
			{
				return t.getThingType();
			}
		}
		return null;
	}
	/// <summary>
	/// Builds six entries placed by getArmourPlaceByUsesType (helmet 0 through shield 5). Each
	/// holds the geometry of the matching worn item, or 0 when nothing is worn there. The static
	/// helpers read the singleton, not this object.
	/// </summary>
	public int[] getArmourState()
	{
		int[] armourState = new int[6]; 
		int index = getArmourPlaceByUsesType(PacketThingType.UsesType.HELMET);
		armourState[index] = getArmourIdByUsesType(PacketThingType.UsesType.HELMET);
		index = getArmourPlaceByUsesType(PacketThingType.UsesType.GLOVES);
		armourState[index] = getArmourIdByUsesType(PacketThingType.UsesType.GLOVES);
		index = getArmourPlaceByUsesType(PacketThingType.UsesType.ARMOUR);
		armourState[index] = getArmourIdByUsesType(PacketThingType.UsesType.ARMOUR);
		index = getArmourPlaceByUsesType(PacketThingType.UsesType.BOOTS);
		armourState[index] = getArmourIdByUsesType(PacketThingType.UsesType.BOOTS);
		index = getArmourPlaceByUsesType(PacketThingType.UsesType.WEAPON);
		armourState[index] = getArmourIdByUsesType(PacketThingType.UsesType.WEAPON);
		index = getArmourPlaceByUsesType(PacketThingType.UsesType.SHIELD);
		armourState[index] = getArmourIdByUsesType(PacketThingType.UsesType.SHIELD);
		return armourState;
	}
	public static int getArmourIdByUsesType(PacketThingType.UsesType usesType)
	{
		PacketThingType type = CharacterState.Instance.getWearedType((int)usesType);
		return CharacterState.getArmourIdByThingType(type);
	}

	/// <summary>
	/// Returns the type's geometry, or 0 for null.
	/// </summary>
	public static int getArmourIdByThingType(PacketThingType type){
		if (type != null)
		{
			if (type.usesType == (int)PacketThingType.UsesType.WEAPON || type.usesType == (int)PacketThingType.UsesType.SHIELD)
			{
				return type.geometry;
			}
			else
			{
				return type.geometry;
			}
		}
		return 0;
	}
	/// <summary>
	/// Returns -1 for kinds outside the six armour places.
	/// </summary>
	public static int getArmourPlaceByUsesType(PacketThingType.UsesType usesType)
	{	
		switch (usesType)
		{
		case PacketThingType.UsesType.HELMET:
			return 0;
		case PacketThingType.UsesType.GLOVES:
			return 1;
		case PacketThingType.UsesType.ARMOUR:
			return 2;
		case PacketThingType.UsesType.BOOTS:
			return 3;
		case PacketThingType.UsesType.WEAPON:
			return 4;
		case PacketThingType.UsesType.SHIELD:
			return 5;
		default:
			return -1;
		}
	}
	/// <summary>
	/// Updates a pot's remaining value. Reaching 0 removes the pot entirely, including unwearing
	/// it. Unknown ids are ignored.
	/// </summary>
	public void updatePot(long thingId, int value)
	{
		PacketThing pot = getThing(thingId);
		if (pot == null)
			return;
		pot.value = value;
		if (value == 0)
			removeThing(thingId);
	}
	/// <summary>
	/// Endurance regenerates lazily at one point per EnduranceTimeout seconds since enduranceTime,
	/// with truncation. Example: endurance 3, max 10, timeout 60 and 150 s elapsed give 150 / 60 =
	/// 2, so it returns 5 while the stored value stays 3. Only reaching the cap updates the stored
	/// value and time.
	/// </summary>
	public int getEndurance()
	{
		if (endurance == enduranceMax)
			return endurance;
		TimeSpan diff = TimeConverter.currentServerTime().Subtract (enduranceTime);
		int regenerate = (int)diff.TotalSeconds / EnduranceTimeout;
		if (endurance + regenerate >= enduranceMax) {
			endurance = enduranceMax;
			enduranceTime = TimeConverter.currentServerTime();
			return endurance;
		}
		return endurance + regenerate;
	}
	public int getEnduranceMax()
	{
		return enduranceMax;
	}
	/// <summary>
	/// Values are indexes into things and follow the order setThings builds.
	/// </summary>
	private enum Slot
	{
		WEAPONS = 0,
		SHIELDS = 1,
		AMULETS = 2,
		RINGS = 3,
		HELMETS = 4,
		ARMOURS = 5,
		GLOVES = 6,
		BOOTS = 7,
		POTS = 8,
		QUEST_ITEMS = 9		
	};

	/// <summary>
	/// Maps each uses-type to a category. Pots and scrolls share POTS; quest and misc items share
	/// QUEST_ITEMS.
	/// </summary>
	private static readonly Dictionary<PacketThingType.UsesType, Slot> SLOTS_TABLE = new Dictionary<PacketThingType.UsesType, Slot> ()
	{
		{ PacketThingType.UsesType.WEAPON, Slot.WEAPONS },
		{ PacketThingType.UsesType.SHIELD, Slot.SHIELDS },
		{ PacketThingType.UsesType.AMULET, Slot.AMULETS },
		{ PacketThingType.UsesType.RING, Slot.RINGS },
		{ PacketThingType.UsesType.HELMET, Slot.HELMETS },
		{ PacketThingType.UsesType.ARMOUR, Slot.ARMOURS },
		{ PacketThingType.UsesType.GLOVES, Slot.GLOVES },
		{ PacketThingType.UsesType.BOOTS, Slot.BOOTS },
		{ PacketThingType.UsesType.POT, Slot.POTS },
		{ PacketThingType.UsesType.SCROLL, Slot.POTS },
		{ PacketThingType.UsesType.QUEST, Slot.QUEST_ITEMS },
		{ PacketThingType.UsesType.MISC, Slot.QUEST_ITEMS }
	};
	/// <summary>
	/// BELT gives a new list of the pot category. RING or AMULET gives a new list of rings followed
	/// by amulets. Other kinds return the live category list, or null when unmapped. MISC and QUEST
	/// share a category, so they are narrowed to items whose own uses-type equals the request.
	/// </summary>
	public List<PacketThing> getThingAllByUsesType(PacketThingType.UsesType usesType)
	{
		Slot slot;
		List<PacketThing> result = null;
		if (usesType == PacketThingType.UsesType.BELT) {
			result = new List<PacketThing> ();
			if (SLOTS_TABLE.TryGetValue (PacketThingType.UsesType.POT, out slot)) {
				result.AddRange (things [(int)slot]);
			}
			return result;
		} else if (usesType == PacketThingType.UsesType.RING || usesType == PacketThingType.UsesType.AMULET) {
			result = new List<PacketThing> ();
			if (SLOTS_TABLE.TryGetValue (PacketThingType.UsesType.RING, out slot)) {
				result.AddRange (things [(int)slot]);
			}
			if (SLOTS_TABLE.TryGetValue (PacketThingType.UsesType.AMULET, out slot)) {
				result.AddRange (things [(int)slot]);
			}
			return result;
		} else {
			if (SLOTS_TABLE.TryGetValue (usesType, out slot)) {
				result = things [(int)slot];
			}
			if(usesType == PacketThingType.UsesType.MISC || usesType == PacketThingType.UsesType.QUEST)
			{
				//фильтруем миски или квестовые предметы
				if(result != null && result.Count > 0){
					List<PacketThing> filtered = new List<PacketThing>();
					foreach (PacketThing t in result)
					{
						if (t.getThingType().usesType == (int)usesType)
						{
							filtered.Add(t);							
						}
						result = filtered;
					}
				}
			}
			return result;
		}
	}

	/// <summary>
	/// Lists the category's unworn items, with current moved to the front if it is in the category,
	/// worn or not. BELT reads the pot category, and an unmapped kind gives an empty list.
	/// </summary>
	public List<PacketThing> getThingAllByUsesTypeWithOneWeared(PacketThingType.UsesType usesType, PacketThing current)
	{
		Slot slot;
		List<PacketThing> result = new List<PacketThing>();
		if (usesType == PacketThingType.UsesType.BELT) {
			if (SLOTS_TABLE.TryGetValue (PacketThingType.UsesType.POT, out slot)) {
				result.AddRange (things [(int)slot]);
			}			
		} else {
			if (SLOTS_TABLE.TryGetValue (usesType, out slot)) {
				result = things [(int)slot];
			}
		}

		List<PacketThing> list = new List<PacketThing>();
		PacketThing th = null;
		foreach (PacketThing thing in result) {
			if(thing == current){
				th = current;
				continue;
			}
			if (!isThingWeared(thing))
			{				
				list.Add (thing);
			}
		}
		if (th != null) {
			list.Insert(0, th);
		}
		return list;
	}
}
