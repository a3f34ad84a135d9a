/*
 * Base class for network packets: each subclass holds fields and acts on a PacketContext in doJob.
 * createByPacketId builds one of four packet types from a numeric id. Any other id logs an error
 * and returns null, so callers must check the result. setFromString ignores its input.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class Packet : SavedData {
	public abstract void doJob(PacketContext context);

	public const int UNKNOWN = 0;
	public const int PacketLocationNameId = 1;
	public const int PacketThingTypeId = 2;
	public const int PacketShopId = 3;
	public const int PacketQuestId = 4;

	public int packetId;

	public Packet() {
		packetId = UNKNOWN;
	}

	public override void setFromString(String str) {
	}

	public virtual string getPacketUID() {
		return null;
	}

	public int PacketId {
		get {
			return packetId;
		}
	}

	public override string ToString() {
		return PacketId.ToString();
	}

	public static Packet createByPacketId(int pId) {
		Packet packet = null;
		switch(pId) {
			case PacketLocationNameId:
				packet = new PacketLocationName();
				break;
			case PacketThingTypeId:
				packet = new PacketThingType();
				break;
			case PacketShopId:
				packet = new PacketShop();
				break;
			case PacketQuestId:
				packet = new PacketQuest();
				break;
			default:
				Debug.LogError("Can't create Packet, id: " + pId);
				break;
		}
		return packet;
	}
}
