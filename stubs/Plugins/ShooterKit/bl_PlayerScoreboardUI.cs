// Stand-in for the MFPS shooter kit's bl_PlayerScoreboardUI: one scoreboard row showing a player's name, kills, deaths and score.
using UnityEngine;
using UnityEngine.UI;

public class bl_PlayerScoreboardUI : MonoBehaviour
{
    public Text NameText;
    public Text KillsText;
    public Text DeathsText;
    public Text ScoreText;

    /// <summary>The row's data, as last given to Init.</summary>
    public ScoreItemType Item { get; private set; }

    public void Init(ScoreItemType item)
    {
        Item = item;
        if (NameText != null) NameText.text = item.Name;
        if (KillsText != null) KillsText.text = item.KillsText;
        if (DeathsText != null) DeathsText.text = item.DeathsText;
        if (ScoreText != null) ScoreText.text = item.ScoreText;
    }
}
