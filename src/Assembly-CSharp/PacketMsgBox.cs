/*
 * Describes a message box with its text, button ids and labels, and optionally a quest. When run,
 * it queues itself in ScreenMsgBox.
 */
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

public class PacketMsgBox : Packet {
	public int id;
	public string text;
	public int[] buttonsIds;
	public string[] buttonsLabels;
	public bool notFight;
	public bool block;
	public bool local;
	public Quest quest;
	
	public PacketMsgBox() {
	}
	
	public override void doJob(PacketContext context) {
		if (Application.isEditor) {
			// Only inside the editor, a box with id -6 is logged and dropped instead of queued.
			// buttonsIds must not be null here, because its Length is read.
			if (id == -6) {
				// skip text input for fast start:
				Debug.Log("PacketMsgBox[ id: " + id + "; text: " + text + "; buttonCount: " + buttonsIds.Length);
				return;
			}
		}
		ScreenMsgBox.Instance.addMsgBox(this);
	}
}
