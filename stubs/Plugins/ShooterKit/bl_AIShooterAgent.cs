// Stand-in for the MFPS shooter kit's bl_AIShooterAgent (customised by the project): a bot's name, team, aim point, death flag and kill statistics.
using UnityEngine;

public class bl_AIShooterAgent : MonoBehaviour
{
    public string AIName = "Bot";
    public Team CurrentTeam;
    public Transform AimTarget;
    public bool death;
    public BotKillStatisticsType KillStatistics = new BotKillStatisticsType();

    // Bots list themselves in bl_AIMananger.AllBots while they exist.
    protected virtual void Awake() => bl_AIMananger.AllBots[GetInstanceID()] = this;
    protected virtual void OnDestroy() => bl_AIMananger.AllBots.Remove(GetInstanceID());

    // Sent by the bot's damage handler when its hit points reach zero.
    public void Die() => death = true;
}
