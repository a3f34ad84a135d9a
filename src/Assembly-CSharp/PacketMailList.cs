using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Delivers a page of mail entries that starts at fromIndex, out of total entries. isFriends
/// decides whether the mail screen stores them as friend mail or as general mail.
/// </summary>
public class PacketMailList : Packet {
	public int fromIndex;
	public int total;
	public List<PacketMailItem> items;
	public bool isFriends;
	
	private static int dateComparision(PacketMailItem mail1, PacketMailItem mail2) {
		return mail1.date.CompareTo(mail2.date);
	}
	
	public PacketMailList() {
	}

	public override void doJob(PacketContext context) {
		if (isFriends) {
			ScreenMail.Instance.addFriendMailItems(items, fromIndex, total);
		} else {
			ScreenMail.Instance.addMailItems(items, fromIndex, total);
		}
	}
}
