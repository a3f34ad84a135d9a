using System;
using UnityEngine;
using System.Text;

/// <summary>
/// Информация о новом или изменённом квесте.
/// </summary>
[Serializable]
public class PacketQuest : Packet {
	public int questId;
	public String questName;
	public String caption;
	public String captionStarted;
	public String captionEnded;
	public String msgClose;
	public bool startDeny;
	public bool repeatDeny;
	public int locationId;
	public bool block;
	public bool blockFinish;
	public bool endMsg;
	public int questQiver;
	public bool invisible;

    /// <summary>
    /// Sets a fixed packetId of 4; ToString writes the same value back if the id was reset to 0.
    /// </summary>
    public PacketQuest()
    {
        packetId = 4;
    }
	
	/// <summary>
	/// Состояние квеста
	/// </summary>
	public enum State {
		AVAILABLE = 1, // можно начать
		STARTED = 2, // в ходе выполнения
		OLD = 3, // начат ранее (в процессе выполнения)
		ENDED = 4, // закончен успешно
		REMOVED = 5, // удалён
		JUST_NOW = 6, // start right now
		KILL = 7,
	}
		
	
	public override void doJob(PacketContext context) {
		Quest q = new Quest(this);
		UserState.Instance.addQuest(q);
	}
    /// <summary>
    /// The key is the QUEST type value, '_', and the quest id, so two packets with the same questId
    /// produce the same key.
    /// </summary>
    public override String getPacketUID()
    {
        return PacketType.QUEST + "_" + questId;
    }
    public override string ToString()
    {
        if (packetId == 0)
        {
            packetId = 4;
        }
        StringBuilder sb = new StringBuilder(777);
        sb.Append(base.ToString());
        sb.Append('\u0001').Append(questId);
        sb.Append('\u0001').Append(questName);
        sb.Append('\u0001').Append(caption);
        sb.Append('\u0001').Append(captionStarted);
        sb.Append('\u0001').Append(captionEnded);
        sb.Append('\u0001').Append(msgClose);
        sb.Append('\u0001').Append(startDeny);
        sb.Append('\u0001').Append(repeatDeny);
        sb.Append('\u0001').Append(locationId);
        sb.Append('\u0001').Append(block);
        sb.Append('\u0001').Append(blockFinish);
        sb.Append('\u0001').Append(endMsg);
        sb.Append('\u0001').Append(questQiver);
        sb.Append('\u0001').Append(invisible);
        return sb.ToString();
    }
    /// <summary>
    /// The field order must match ToString exactly. The pre-increment starts reading at args[1],
    /// past the base text. A new field must therefore be appended at the same position in both
    /// methods. Int32.Parse and Boolean.Parse throw on bad text, so a record with one field missing
    /// fails on its last read.
    /// </summary>
    public override void setFromString(string str)
    {
        string[] args = SavedData.stringToArray(str);
        int i = 0;
        questId = Int32.Parse(args[++i]);
        questName = args[++i];
        caption = args[++i];
        captionStarted = args[++i];
        captionEnded = args[++i];
        msgClose = args[++i];
        startDeny = Boolean.Parse(args[++i]);
        repeatDeny = Boolean.Parse(args[++i]);
        locationId = Int32.Parse(args[++i]);
        block = Boolean.Parse(args[++i]);
        blockFinish = Boolean.Parse(args[++i]);
        endMsg = Boolean.Parse(args[++i]);
        questQiver = Int32.Parse(args[++i]);
        invisible = Boolean.Parse(args[++i]);
    }
}
