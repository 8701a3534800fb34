// Stand-in for the MFPS shooter kit's ScoreItemType: the texts of one scoreboard row.
public class ScoreItemType
{
    public string Name;
    public string KillsText;
    public string DeathsText;
    public string ScoreText;
    public bool Me;
    public bool MyTeam;
}
