/*
 * Replaces the stored accounts with a list sent by the server. doJob always removes the existing
 * accounts first. It then either sends the user to PIN entry, or saves the list, unlocks the
 * screen and opens character management as the root screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PacketLoginList : Packet {
	public string email;
	public string pin;
	public List<PacketLogin> items;
	
	public PacketLoginList() {
	}
	
	/// <summary>
	/// Each entry gets only the login and password copied in; name, level, race and lastLogin stay
	/// at their defaults.
	/// </summary>
	public PacketLoginList(string email, List<Account> accounts) {
		this.email = email;
		items = new List<PacketLogin>(accounts.Count);
		foreach (Account account in accounts) {
			PacketLogin login = new PacketLogin();
			login.login = account.Login;
			login.password = account.Password;
			items.Add(login);
		}
	}
	
	public override void doJob(PacketContext context) {
		Debug.Log("PacketLoginList: " + (items != null ? items.Count : 0));
		AccountManager.removeAccounts();
		if (!String.IsNullOrEmpty(email)){
			// A non-empty email with a null or empty list means there are no accounts yet. The PIN
			// flow runs and the method returns without saving anything.
			if (items == null ||items.Count == 0) {
				// need to enter code:
				if (AccountManager.Instance.PinState == PacketEmailPinState.State.PIN) {
					ScreenEmailBindVerify.Instance.show(ScreenManager.Instance);
				} else {
					ScreenEmailStartPin.show(email);	
				}
				return;
			}
		}
		// save accounts:
		if (items != null) {
			// This part also runs when email is empty, so saveGlobalAccount may receive an empty
			// or null email.
			List<Account> accounts = new List<Account>(items.Count);
			foreach (PacketLogin login in items) {
				Account account = login.toAccount();
				accounts.Add(account);
			}
			AccountManager.saveGlobalAccount(email, accounts);
			// unlock:
			ScreenParent.screenUnlock();
			//  start game:
			ScreenPersonageManage.Instance.showAsRoot(ScreenManager.Instance);
		}
	}
}
