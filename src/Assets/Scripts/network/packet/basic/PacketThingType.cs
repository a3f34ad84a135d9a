using System;
using UnityEngine;
using System.Text;


[Serializable]
public class PacketThingType : Packet {
	/// <summary>
	/// These values are compared with usesType by equality. BELT's 3072 is the sum of SCROLL (1024)
	/// and POT (2048), so a bitwise test for either of those would also match BELT.
	/// </summary>
	public enum UsesType {
		WEAPON = 1,
		SHIELD = 2,
		AMULET = 4,
		RING = 8,
		HELMET = 256,
		ARMOUR = 16,
		GLOVES = 8192,
		BOOTS = 512,
		SCROLL = 1024,
		POT = 2048,
		QUEST = 32,
		MISC = 32768,
		BELT = 3072
	}
	
	public int typeId;
	public string name;
	public string style;
	public int styleId;
	public int color;
	public int level;
	public int durabilityMax;
	public int[] cost;
	public int bonusAttack;
	public int bonusLosses;
	public int bonusBlock;
	public int bonusCriticalStunning;
	public int bonusProtection;
	public int bonusAbsorbentLosses;
	public int bonusHitMax;
	public string description;
	public string[] effects;
	public int initValue;
	public int initSteps;
	public int maxCount;
	public int usesType;
	public long term;
	public int geometry;
	public int texture;
	public string shopItem;
	public bool fromRevision;
	
	public PacketThingType() {
		packetId = 2;
	}

	/// <summary>
	/// A shopItem ending in ".png" loses that extension, so "sword.png" becomes "sword". Any
	/// exception is logged by its message only and is not rethrown.
	/// </summary>
	public override void doJob(PacketContext context)
	{
		try {
			if (shopItem != null && shopItem.EndsWith(".png")) {
				shopItem = shopItem.Substring(0, shopItem.Length - 4);
			}
			ThingTypeManager.Instance.setType(typeId, this);
		} catch (Exception e) {
			Debug.LogError(e.Message);
		}
	}

	/// <summary>
	/// Both QUEST and MISC count as quest items.
	/// </summary>
	public bool isQuestType() {
		return usesType == (int) UsesType.QUEST || usesType == (int) UsesType.MISC;
	}
	
	/// <summary>
	/// For typeId 5, the key is "THING_TYPE_5".
	/// </summary>
	public override string getPacketUID() {
		return "" + PacketType.THING_TYPE + "_" + typeId;
	}
	
    public override string ToString() {
		// Restores the kind marker whenever packetId is 0.
		if  (packetId == 0) {
			packetId = 2;
		}
		
        // 777 is only the builder's starting capacity; longer output still works.
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(777);
        stringBuilder.Append(base.ToString());
        stringBuilder.Append('\u0001').Append(typeId);
        stringBuilder.Append('\u0001').Append(name);
        stringBuilder.Append('\u0001').Append(style);
        stringBuilder.Append('\u0001').Append(level);
        stringBuilder.Append('\u0001').Append(durabilityMax);
        stringBuilder.Append('\u0001').Append(SavedData.arrayToString(cost));
        stringBuilder.Append('\u0001').Append(bonusAttack);
        stringBuilder.Append('\u0001').Append(bonusLosses);
        stringBuilder.Append('\u0001').Append(bonusBlock);
        stringBuilder.Append('\u0001').Append(bonusCriticalStunning);
        stringBuilder.Append('\u0001').Append(bonusProtection);
        stringBuilder.Append('\u0001').Append(bonusAbsorbentLosses);
        stringBuilder.Append('\u0001').Append(bonusHitMax);
        stringBuilder.Append('\u0001').Append(description);
        stringBuilder.Append('\u0001').Append(SavedData.arrayToString(effects));
        stringBuilder.Append('\u0001').Append(initValue);
        stringBuilder.Append('\u0001').Append(initSteps);
        stringBuilder.Append('\u0001').Append(maxCount);
        stringBuilder.Append('\u0001').Append(usesType);
        stringBuilder.Append('\u0001').Append(geometry);
        stringBuilder.Append('\u0001').Append(texture);
        stringBuilder.Append('\u0001').Append(shopItem);
        stringBuilder.Append('\u0001').Append(fromRevision);
        stringBuilder.Append('\u0001').Append(term);
        stringBuilder.Append('\u0001').Append(styleId);
        stringBuilder.Append('\u0001').Append(color);
        return stringBuilder.ToString();
    }
    
    public override void setFromString(string str) {
        // Pre-increment makes strarr[1] the first value read and skips strarr[0], so everything
        // ToString writes before typeId must split into exactly one element. A missing or
        // unparsable field throws from the indexing or from Parse.
        string[] strarr = SavedData.stringToArray(str);
        int idx = 0;
        typeId = int.Parse(strarr[++idx]);
        name = strarr[++idx];
        style = strarr[++idx];
        level = int.Parse(strarr[++idx]);
        durabilityMax = int.Parse(strarr[++idx]);
        cost = SavedData.stringToIntArray(strarr[++idx]);
        bonusAttack = int.Parse(strarr[++idx]);
        bonusLosses = int.Parse(strarr[++idx]);
        bonusBlock = int.Parse(strarr[++idx]);
        bonusCriticalStunning = int.Parse(strarr[++idx]);
        bonusProtection = int.Parse(strarr[++idx]);
        bonusAbsorbentLosses = int.Parse(strarr[++idx]);
        bonusHitMax = int.Parse(strarr[++idx]);
        description = strarr[++idx];
        effects = SavedData.stringToStringArray(strarr[++idx]);
        initValue = int.Parse(strarr[++idx]);
        initSteps = int.Parse(strarr[++idx]);
        maxCount = int.Parse(strarr[++idx]);
        usesType = int.Parse(strarr[++idx]);
        geometry = int.Parse(strarr[++idx]);
        texture = int.Parse(strarr[++idx]);
        shopItem = strarr[++idx];
        // bool.Parse accepts the "True" or "False" that Append(bool) writes.
        fromRevision = bool.Parse(strarr[++idx]);
        term = long.Parse(strarr[++idx]);
        styleId = int.Parse(strarr[++idx]);
        color = int.Parse(strarr[++idx]);
    }
}
