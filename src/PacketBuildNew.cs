/*
 * Shows a localized new-build message box with two button ids, the labels "download" and "exit",
 * and href as a third label. Before queueing the box, it sets the network manager's stopReconnect
 * flag.
 */
using UnityEngine;
public class PacketBuildNew : Packet {
    public string href;
    public override void doJob(PacketContext context) {
        Debug.Log("PacketBuildNew");
        PacketMsgBox messageToClient = new PacketMsgBox();
        messageToClient.id = ScreenMsgBox.NEW_BUILD_ID;
        messageToClient.text = Localization.Get("new_build_id_msg");
        messageToClient.buttonsIds = new int[] {
            1,
            2
        };
        messageToClient.buttonsLabels = new string[] {
            "download",
            "exit",
            href
        };
        NetworkManagerAsync.instance.stopReconnect = true;
        ScreenMsgBox.Instance.addMsgBox(messageToClient);
    }
}
