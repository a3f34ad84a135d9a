/*
 * Shows a server message in a box that has one exit button, and first sets the network manager's
 * stopReconnect flag.
 */
using System;

public class PacketServerMessage : Packet
{

    public String message;
  
    public PacketServerMessage()
    {
    }

    public override void doJob(PacketContext context)
    {
        UnityEngine.Debug.Log("PacketServerMessage");

        var msgBox = new PacketMsgBox();
        msgBox.id = ScreenMsgBox.SERVER_MESSAGE_STOP;
        msgBox.text = message;
        // The box has one button, with id 2, whose label comes from the localization key "exit".
        msgBox.buttonsIds = new[] { 2 };
        msgBox.buttonsLabels = new[] { Localization.Get("exit") };

        NetworkManagerAsync.instance.stopReconnect = true;
        ScreenMsgBox.Instance.addMsgBox(msgBox);
    }
}
