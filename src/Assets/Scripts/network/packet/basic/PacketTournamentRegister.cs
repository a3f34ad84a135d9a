/*
 * Sets or clears the user's current tournament, then refreshes whichever tournament screen is
 * showing.
 */
using UnityEngine;

public class PacketTournamentRegister : Packet {
	public int id;
	public bool state;
	public PacketTournamentStateItem item;
	public bool getState;
	
	/// <summary>
	/// Only this constructor sets getState; the two-argument one leaves it false.
	/// </summary>
	public PacketTournamentRegister()
	{
        getState = true;
	}

	public PacketTournamentRegister(int tournamentId, bool state)
	{
		this.id = tournamentId;
		this.state = state;
	}

	public override void doJob (PacketContext context)
	{
		Debug.Log("PacketTournamentRegister id:" + id + " state: " + state + " data: " + item);
		
		// When state is true, item is stored as the current tournament; when false, it is cleared,
		// but the showing screen still receives item in refresh.
		if  (state) {
            UserState.Instance.Tournament = item;
		} else {
            UserState.Instance.Tournament = null;
		}
        ScreenParent screen = ScreenManager.Instance.getCurrentScreen();
        if  (screen == ScreenTournamentSurvival.Instance) {
            ScreenTournamentSurvival.Instance.refresh(item);
        } else if  (screen == ScreenTournamentWallToWall.Instance) {
            ScreenTournamentWallToWall.Instance.refresh(item);
        }
	}
}
