/*
 * Ends a fight on the client. It hands the winner flag, both sides' rows, money and trophy ids to
 * the result screen, and schedules the fight finish if a fight hero manager exists. It then
 * updates endurance and clears InFight.
 */
using System.Collections.Generic;
using UnityEngine;
public class PacketFightResult : Packet {
	public bool isFirstWinner;
	public List<PacketFightResultItem> left;
	public List<PacketFightResultItem> right;
    public int[] money;
    public List<string> trophies;
    public List<int> trophiesId;
    public int endurance;
    public int enduranceMax;
    public long enduranceTime;
    public bool selection;
    public bool block;
    public override void doJob(PacketContext context) {
        ScreenFightResult.Instance.setData(isFirstWinner, left, right, money, trophiesId, selection, block);
        if (context.fightHeroManager != null) {
            context.fightHeroManager.sheduleFightFinish();
        }
        CharacterState.Instance.setEndurance(endurance, enduranceMax, enduranceTime);
        UserState.Instance.InFight = false;
        // The result screen is shown only when the loaded Unity level is named Location. Otherwise
        // its data is set but the screen is not displayed here.
        if (Application.loadedLevelName.Equals("Location")) {
            ScreenFightResult.Instance.show(context.screenManager);
        }
    }
}
