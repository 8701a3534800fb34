/*
 * Enums for match modes, weapon kinds and damage zones; the alias makes Random mean
 * UnityEngine.Random here.
 */
using System;
using Random = UnityEngine.Random;

public enum GameMode
{
    PointsCapture = 0,
    TDM = 1,
    FFA = 2,
    CTF = 3,
    BDGM = 4,
    SND = 5,
    CP = 6,
    GR = 7,
}

public enum GunType
{
    Shotgun = 0,
    Machinegun = 1,
    Sniper = 2,
    Pistol = 3,
    Burst = 4,
    Grenade = 5,
    Knife = 6,
    AssaultTrifles = 7,
    /// <summary>
    /// All = 8 comes after the eight specific weapon kinds.
    /// </summary>
    All = 8,
}

public enum DamageZoneTypes
{
    Front = 0,
    Rear = 1,
    Side = 2,
    Tower = 3,
}
