/*
 * Holds one attack target, a player or a bot, and reports whether it is dead and which kind it is.
 * Each SetControll overload stores one controller with its transform and nulls the other kind, so
 * at most one is set; Clear resets all three.
 */
using UnityEngine;

/// <summary>
/// 攻撃ターゲットの敵情報もつクラスです。
/// </summary>
public class TargetEnemyType
{
    private bl_PlayerSync _controllPlayer;

    private bl_AIShooterAgent _controllBot;

    private Transform _targetPosition;

    public Transform TargetPosition =>
        _targetPosition;

    /// <summary>
    /// A null transform counts as dead even if a controller is set; otherwise a player is dead at
    /// health zero or below, and a bot by its death flag.
    /// </summary>
    public bool Death
    {
        get
        {
            if (TargetPosition == null)
            {
                return true;
            }
            if (_controllPlayer != null)
            {
                return (_controllPlayer.PDM.health <= 0);
            }
            if (_controllBot != null)
            {
                return _controllBot.death;
            }
            return true;
        }
    }

    /// <summary>
    /// Returns None only before any SetControll or after Clear.
    /// </summary>
    public EnemyPlayerType EnemyType
    {
        get
        {
            if (_controllBot != null)
            {
                return EnemyPlayerType.Bot;
            }
            if (_controllPlayer != null)
            {
                return EnemyPlayerType.Player;
            }
            return EnemyPlayerType.None;
        }
    }

    public void Clear()
    {
        this._targetPosition = null;
        this._controllBot = null;
        this._controllPlayer = null;
    }

    public void SetControll(bl_PlayerSync controllPlayer)
    {
        this._controllPlayer = controllPlayer;
        this._targetPosition = controllPlayer.HeatTarget;
        this._controllBot = null;
    }

    public void SetControll(bl_AIShooterAgent controllbot)
    {
        this._controllBot = controllbot;
        this._targetPosition = this._controllBot.AimTarget;
        this._controllPlayer = null;
    }
}
