/*
 * Describes one land: owner clan, day, State and Share, the attacking clan, the qualification
 * list, and the fight id with its defending and attacking users. doJob logs the land and hands the
 * whole packet to the land wait screen.
 */
using System.Collections.Generic;
using UnityEngine;
public class PacketLand : Packet {
    public enum Share {
        CLOSE = 0,
        OPEN = 1,
        REGISTERED = 2
    }
    /// <summary>
    /// The explicit numbers fix each state's integer form, INFO 0 through CLOSED 6, so reordering
    /// the members keeps those values.
    /// </summary>
    public enum State {
        INFO = 0,
        QUALIFICATION_REG = 1,
        QUALIFICATION = 2,
        CAPTURE_WAIT = 3,
        CAPTURE_REG = 4,
        CAPTURE = 5,
        CLOSED = 6
    }
    public int loc;
    public int clan;
    public string name;
    public int day;
    public State state;
    public Share share;

    public int attackId;
    public string attackName;

    public List<PacketUser> qualification;

    public long fightId;
    public List<PacketUser> defend;
    public List<PacketUser> attack;

    public override void doJob(PacketContext context) {
        Debug.Log("PacketLand: " + loc + " owner: " + name + " day: " + day + " state: " + state);
        ScreenLandWait.Instance.showLand(this);
    }
}
