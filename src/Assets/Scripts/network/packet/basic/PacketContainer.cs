/*
 * Holds two strings: a packet type and its packet text.
 */
using UnityEngine;
 
public class PacketContainer {
    public string type;
    public string packet;
    
    public PacketContainer(string type, string packet) {
        this.type = type;
        this.packet = packet;
    }
}
