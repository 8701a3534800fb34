using UnityEngine;

/// <summary>
/// 各ボットが倒した人数、倒された人数、獲得ポイントを統計する。
/// </summary>
public class BotKillStatisticsType
{
    /// <summary>
    /// All three start at zero; nothing here resets them.
    /// </summary>
    public int IamKillCount; // 自分に殺された人数
    public int KillMeCount; // 自分を殺した人数
    public int Score; // 獲得ポイント
}
