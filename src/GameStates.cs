/// <summary>
/// Enums for AI behaviour, ammo units, hit effects, quality, movement and enemy kinds.
/// </summary>
public enum AIAgentState
{
    Idle = 0,
    Patroling = 1,
    Following = 2,
    Covering = 3,
    Looking = 4,
    Searching = 5,
}

public enum AmmunitionType
{
    Clips = 0,
    Bullets = 1,
}

public enum EffectTypes
{
    HeadShotParticles = 0,
    BloodParticles = 1,
    WoodParticles = 2,
    ConcreteParticles = 3,
    MetalParticles = 4,
    SandParticles = 5,
    WaterParticles = 6,
    GenericParticles = 7,
}

public enum GameQualityLevel
{
    Low = 0,
    Normal = 1,
    High = 2,
}

public enum PlayerState
{
    Idle = 0,
    Walking = 1,
    Running = 2,
    Crouching = 3,
    Jumping = 4,
    Climbing = 5,
}

/// <summary>
/// None = 0 means an unassigned EnemyPlayerType field defaults to None.
/// </summary>
public enum EnemyPlayerType
{
    None = 0,
    Player = 1,
    Bot = 2,
}
