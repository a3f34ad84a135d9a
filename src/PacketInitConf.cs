/*
 * Applies the initial configuration. It sets the server time with its time zone and copies
 * identity, race, character and limits into UserState. It then sets the endurance timeout in
 * CharacterState and updates the init screen's status text.
 */
using UnityEngine;
public class PacketInitConf : Packet {
    /// <summary>
    /// These field initializers give the values kept if nothing assigns the fields.
    /// </summary>
    public int timeZone = 4;
    public int enduranceTimeout = 300;
    public long id;
    public string name;
    public int race;
    public int characterId;
    public long serverTime;
    public bool fightNotAllowed;
    public int tournamentMinLevel;
    public float repairRate = 1.0f;
    public int resourcesLevel;

    public override void doJob(PacketContext context) {
        Debug.Log("PacketInitConf[name=" + name + "; race=" + race + "; serverTime=" + serverTime + "]");
        TimeConverter.setServerTime(serverTime, timeZone);
        UserState us = UserState.Instance;
        us.Id = id;
        us.Name = name;
        us.RaceCode = race;
        us.CharacterId = characterId;
        // InFight takes the fightNotAllowed flag, so true marks the user as in a fight.
        us.InFight = fightNotAllowed;
        us.TournamentMinLevel = tournamentMinLevel;
        us.RepairRate = repairRate;
        us.ResourceLevel = resourcesLevel;
        CharacterState.Instance.EnduranceTimeout = enduranceTimeout;
        ScreenInit.setState("Receiving_current_state..");
    }
}
