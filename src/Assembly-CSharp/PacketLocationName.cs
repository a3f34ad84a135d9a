using System;
using UnityEngine;
using System.Text;

[Serializable]
public class PacketLocationName : Packet {
	public int locationId;
	public String locationName;
	public String imageName;
	public int sceneId;
	public int minLevel;
	public bool robbery;
	public bool capture;
	public int awardClan;
	public int awardHero;

    public PacketLocationName()
    {
        packetId = 1;
    }

    #region implement Packet
    public override void doJob(PacketContext context)
    {
        LocationManager.Instance.setLocation(this);
    }
    /// <summary>
    /// The key is the LOCATION_NAME type value, '_', and the location id, so each location id gets
    /// its own key for this type.
    /// </summary>
    public override String getPacketUID()
    {
        return PacketType.LOCATION_NAME + "_" + locationId;
    }
    /// <summary>
    /// Reads the fields in the same order ToString writes them. The pre-increment makes the first
    /// read args[1], which skips the base text that ToString writes first. Int32.Parse and
    /// Boolean.Parse throw on malformed text, so a field added to one method must be added at the
    /// same position in the other.
    /// </summary>
    public override void setFromString(string str)
    {
        string[] args = SavedData.stringToArray(str);
        int i = 0;
        locationId = Int32.Parse(args[++i]);
        locationName = args[++i];
        imageName = args[++i];
        sceneId = Int32.Parse(args[++i]);
        minLevel = Int32.Parse(args[++i]);
        robbery = Boolean.Parse(args[++i]);
        capture = Boolean.Parse(args[++i]);
        awardClan = Int32.Parse(args[++i]);
        awardHero = Int32.Parse(args[++i]);
    }

    public override string ToString()
    {
        // If packetId was reset to 0, it is set back to 1 before base.ToString() writes its part,
        // which keeps the record's type id fixed.
        if (packetId == 0)
        {
            packetId = 1;
        }
        StringBuilder sb = new StringBuilder(777);
        sb.Append(base.ToString());
        sb.Append('\u0001').Append(locationId);
        sb.Append('\u0001').Append(locationName);
        sb.Append('\u0001').Append(imageName);
        sb.Append('\u0001').Append(sceneId);
        sb.Append('\u0001').Append(minLevel);
        sb.Append('\u0001').Append(robbery);
        sb.Append('\u0001').Append(capture);
        sb.Append('\u0001').Append(awardClan);
        sb.Append('\u0001').Append(awardHero);
        return sb.ToString();
    }
    #endregion
}
