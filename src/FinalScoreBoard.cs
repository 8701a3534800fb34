/*
 * Builds a match scoreboard whenever the object is enabled. Each Photon player and each bot
 * becomes a ScoreItemType. Each entry goes into the local team list or the enemy list by comparing
 * its team with bl_RoomMenu.MyTeam. One PlayerScoreboardPrefab instance per entry is then created
 * under the matching panel. Player stats come from Photon custom properties, and bot stats come
 * from their kill statistics.
 */
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon;


public class FinalScoreBoard : MonoBehaviour
{
    [SerializeField] private GameObject PlayerScoreboardPrefab;
    [SerializeField] private Transform TeamMyTeamPanel;
    [SerializeField] private Transform TeamEnemyTeamPanel;
    private bl_RoomMenu _roomMenu;

    /// <summary>
    /// Finds the scene's bl_RoomMenu on first use and caches it, searching again only while the
    /// cached reference is null.
    /// </summary>
    private bl_RoomMenu RoomMenu {
        get {
            if (_roomMenu==null)
            {   
                _roomMenu = FindObjectOfType<bl_RoomMenu>();
            }
            return _roomMenu;
        }
    }

    private void OnEnable() {
        ShowScoreBoard();
    }

    private void ShowScoreBoard() {
        
        var myTeam = new List<ScoreItemType>();
        var otherTeam = new List<ScoreItemType>();
        for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            PhotonPlayer photonPlayer = PhotonNetwork.playerList[i];
            //判断是否为同一阵营
            var isMyTeam=(Team)photonPlayer.CustomProperties["Team"] == RoomMenu.MyTeam;

            // Me marks the local player by matching Photon IDs.
            var scoreItemType = new ScoreItemType()
            {
                Name = PlayerProperties.NickNameAndRole(photonPlayer),
                DeathsText = photonPlayer.CustomProperties["Deaths"].ToString(),
                KillsText = photonPlayer.CustomProperties["Kills"].ToString(),
                Me = photonPlayer.ID == PhotonNetwork.player.ID,
                MyTeam = isMyTeam,
                ScoreText = photonPlayer.CustomProperties["Score"].ToString()
            };
            if (isMyTeam)
            {
                myTeam.Add(scoreItemType);
            }
            else
            {
                otherTeam.Add(scoreItemType) ;
            }
        }
        // Bots are never Me, take deaths from KillMeCount and take kills from IamKillCount.
        foreach (var bot in bl_AIMananger.AllBots.Values)
        {
            var isMyTeam=bot.CurrentTeam ==RoomMenu.MyTeam;

            var scoreItemType = new ScoreItemType()
            {
                Name = bot.AIName,
                DeathsText = bot.KillStatistics.KillMeCount.ToString(),
                KillsText = bot.KillStatistics.IamKillCount.ToString(),
                Me = false,
                MyTeam = isMyTeam,
                ScoreText = bot.KillStatistics.Score.ToString()
            };
            if (isMyTeam)
            {
                myTeam.Add(scoreItemType);
            }
            else
            {
                otherTeam.Add(scoreItemType) ;
            }
            
        }
        
        for (int i = 0; i < myTeam.Count; i++)
        {
            var go = Instantiate(PlayerScoreboardPrefab);
            var script = go.GetComponent<bl_PlayerScoreboardUI>();
            // Passing false keeps the prefab's local layout instead of preserving its world
            // position.
            go.transform.SetParent(TeamMyTeamPanel, false);
            script.Init(myTeam[i]);
        }

        for (int i = 0; i < otherTeam.Count; i++)
        {
            var go = Instantiate(PlayerScoreboardPrefab);
            var script = go.GetComponent<bl_PlayerScoreboardUI>();
            go.transform.SetParent(TeamEnemyTeamPanel, false);
            script.Init(otherTeam[i]);
        }
    }
}
