/*
 * Resets client state. It recreates the user, character, clan and compass singletons, then clears
 * locations, the shop, message boxes, mail and chat, and resets the fight screen.
 */
using UnityEngine;

/// <summary>
/// Обработка ошибки авторизации - получение нового handshake/hash с авторизацией аккаунтом.
/// </summary>
public class PacketRelogin : Packet {
	
	public PacketRelogin() {
	}

	public override void doJob(PacketContext context) {
		Debug.Log("PacketRelogin!!!");

        UserState.recreate();
        CharacterState.recreate();
        ClanManager.recreate();
        Compass.recreate();
        LocationManager.Instance.clear();
        ShopManager.Instance.clear();
        ScreenMsgBox.Instance.clearFull();
        ScreenMail.Instance.clear();
        ScreenContactBaseChat.Instance.clear();
        ScreenFight.Instance.reset();
	}
}
