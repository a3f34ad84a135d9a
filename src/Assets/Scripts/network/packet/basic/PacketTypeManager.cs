/*
 * Two-way map between PacketType values and packet classes. A few types are registered explicitly,
 * and every other enum value is resolved from a derived class name. Type.GetType with throwOnError
 * true makes construction throw if that class is absent.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class PacketTypeManager {
    private Dictionary<PacketType, Type> typeMap = new Dictionary<PacketType, Type>();
	private Dictionary<Type, PacketType> packetTypeMap = new Dictionary<Type, PacketType>();
	
	public PacketTypeManager() {
		typeMap.Add(PacketType.FIGHT_SCENE, typeof(PacketFightScene));
		typeMap.Add(PacketType.FRIENDS_STATE, typeof(PacketVoid));
		typeMap.Add(PacketType.USER_STATE, typeof(PacketVoid));
		typeMap.Add(PacketType.QUEST_CHECK, typeof(PacketQuestsCheck));
		typeMap.Add(PacketType.MAIL_LIST_ITEM, typeof(PacketMailItem));
		typeMap.Add(PacketType.ADD_EVENT, typeof(PacketEvent));
		typeMap.Add(PacketType.START_NEW_REG, typeof(PacketStartNewRegistration));
		typeMap.Add(PacketType.START_NEW_REG_RESP, typeof(PacketStartNewRegistrationResponse));
		typeMap.Add(PacketType.BANK_SMS_LIST, typeof(PacketBankSmsPriceList));
		typeMap.Add(PacketType.BANK_WM_PURCHASE, typeof(PacketBankWebMoneyPurchase));
		typeMap.Add(PacketType.BANK_WM_PRICE_LIST, typeof(PacketBankWebMoneyPriceList));
		typeMap.Add(PacketType.BANK_A1MC_PRICE_LIST, typeof(PacketBankMCPriceList));
		typeMap.Add(PacketType.BANK_A1MC_PURCHASE, typeof(PacketBankMCPurchase));
		typeMap.Add(PacketType.TOTEM, typeof(PacketClanTotem));
		typeMap.Add(PacketType.EMAIL_PIN_RESET, typeof(PacketEmaiPinReset));
		typeMap.Add(PacketType.BANK_GOOGLE_PLAY_PURCHASE, typeof(PacketGooglePlayPurchase));
		// When several PacketType values share a class, as PacketVoid does, TryAdd keeps the first
		// one enumerated for the reverse lookup.
		foreach (PacketType type in Enum.GetValues(typeof(PacketType))) {
			if (!typeMap.ContainsKey(type)) {
				typeMap.Add(type, Type.GetType(className(type), true, true));
			}
			packetTypeMap.TryAdd(typeMap[type], type);
		}
	}

	/// <summary>
	/// Title-cases each underscore-separated word after "Packet", so FIGHT_SCENE gives
	/// "PacketFightScene". An empty word, from a doubled, leading or trailing underscore, makes
	/// word[0] throw.
	/// </summary>
	private static string className(PacketType type) {
		StringBuilder sb = new StringBuilder("Packet");
		foreach (string word in type.ToString().Split('_')) {
			sb.Append(word[0]).Append(word.Substring(1).ToLower());
		}
		return sb.ToString();
	}
	
	/// <summary>
	/// Both lookups throw KeyNotFoundException for an unmapped key.
	/// </summary>
	public Type getType(PacketType type) {
		return typeMap[type];
	}

	public PacketType getPacketType(Type type) {
		return packetTypeMap[type];
	}
}
