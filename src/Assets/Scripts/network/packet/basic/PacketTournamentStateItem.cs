/*
 * Describes one tournament, with its players split into left and right lists; doJob is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class PacketTournamentStateItem : Packet {
	public int id;
	public string name;
	public int moneyGame;
	public int moneyReal;
	
	public int capacity;
	public long timeStart;
	
	public int levelStart;
	public int levelStop;
	
	public bool isRegistered;
	public bool isCurrent;
	
	public bool race;
	
	public List<PacketTournamentPlayer> playersL;
	public List<PacketTournamentPlayer> playersR;
	
	public PacketTournamentStateItem() {
	}

	public override void doJob (PacketContext context)
	{
	}
	
	/// <summary>
	/// Sums both lists, counting a null list as empty; 3 left players and a null right list give 3.
	/// </summary>
	public int numPlayers() {
		int result = 0;
		
		if  (playersL != null) {
			result += playersL.Count;
		}
		
		if  (playersR != null) {
			result += playersR.Count;
		}
		
		return result;
	}
}
