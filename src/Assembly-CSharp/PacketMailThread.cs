using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Delivers a mail conversation. doJob reverses the mail list in place before it hands the whole
/// packet to the contact chat screen.
/// </summary>
public class PacketMailThread : Packet {
	public long id;
	public string name;
	public bool receiving;
	public List<Mail> mail;
	
	public PacketMailThread() {
	}
	
	public override void doJob(PacketContext context) {
		mail.Reverse();
		ScreenContactBaseChat sc = ScreenContactBaseChat.Instance;
		sc.addMailThread(this);
	}
	
	public void addMessage(Mail message) {
		mail.Add(message);
	}
}
