/*
 * Option enums and two small value structs for mesh deformers, shape builders, caching and
 * animation playback; none of these types has behaviour, they only name choices and bundle values.
 */
using System;
using UnityEngine;

/// <summary>
/// Single axes take 0 to 2, axis pairs take 3 to 5, all three axes take 6, and None comes last at
/// 7.
/// </summary>
public enum MegaAffect
{
    X = 0,
    Y = 1,
    Z = 2,
    XY = 3,
    XZ = 4,
    YZ = 5,
    XYZ = 6,
    None = 7,
}

public enum MegaAlter
{
    Offset = 0,
    Scale = 1,
    Both = 2,
}

public enum MegaAttractType
{
    Attract = 0,
    Repulse = 1,
    Rotate = 2,
}

public enum MegaAxis
{
    X = 0,
    Y = 1,
    Z = 2,
}

public enum MegaBlendAnimMode
{
    Replace = 0,
    Additive = 1,
}

/// <summary>
/// Has the same names and values as MegaAxis but is a separate type, so converting between the two
/// needs a cast.
/// </summary>
[Serializable]
public enum MegaCacheAxis
{
    X = 0,
    Y = 1,
    Z = 2,
}

[Serializable]
public enum MegaCacheData
{
    Mesh = 0,
    File = 1,
    Image = 2,
}

[Serializable]
public enum MegaCacheRepeatMode
{
    Loop = 0,
    Clamp = 1,
    PingPong = 2,
}

public enum MegaChannel
{
    Red = 0,
    Green = 1,
    Blue = 2,
    Alpha = 3,
}

/// <summary>
/// Pairs an int face index with a float distance; because it is a struct, each copy is independent.
/// </summary>
public struct MegaCloseFace
{
    public int face;
    public float dist;
}

public enum MegaDeformType
{
    Old = 0,
    RayCast = 1,
    NearPoint = 2,
}

public enum MegaEffectAxis
{
    X = 0,
    Y = 1,
    XY = 2,
}

public enum MegaFallOff
{
    Gauss = 0,
    Linear = 1,
    Point = 2,
}

public enum MegaHandleType
{
    Position = 0,
    Free = 1,
}

public enum MegaHoseSmooth
{
    SMOOTHALL = 0,
    SMOOTHNONE = 1,
    SMOOTHSIDES = 2,
    SMOOTHSEGS = 3,
}

public enum MegaHoseType
{
    Round = 0,
    Rectangle = 1,
    DSection = 2,
}

/// <summary>
/// Names four integration schemes, and Euler = 0 is the default value.
/// </summary>
public enum MegaIntegrator
{
    Euler = 0,
    Verlet = 1,
    VerletTimeCorrected = 2,
    MidPoint = 3,
}

public enum MegaInterpMethod
{
    None = 0,
    Linear = 1,
    Bez = 2,
}

public enum MegaJobType
{
    Modifier = 0,
    FaceNormalCalc = 1,
    VertexNormalCalc = 2,
    FaceTangentCalc = 3,
    VertexTangentCalc = 4,
}

public enum MegaLinkSrc
{
    Position = 0,
    LocalPosition = 1,
    Rotation = 2,
    LocalRotation = 3,
    Scale = 4,
    DotRotation = 5,
    Angle = 6,
    RotationXY = 7,
    RotationXZ = 8,
    RotationYZ = 9,
}

/// <summary>
/// Shares the values 0 to 2 for Loop, Clamp and PingPong with MegaRepeatMode and
/// MegaCacheRepeatMode, and adds None at 3.
/// </summary>
public enum MegaLoopMode
{
    Loop = 0,
    Clamp = 1,
    PingPong = 2,
    None = 3,
}

public enum MegaMeltMat
{
    Ice = 0,
    Glass = 1,
    Jelly = 2,
    Plastic = 3,
    Custom = 4,
}

/// <summary>
/// Bundles a MegaBox3, an offset and two references; copying the struct still leaves every copy
/// pointing at the same GameObject.
/// </summary>
public struct MegaModContext
{
    public MegaBox3 bbox;
    public Vector3 Offset;
    public MegaModifiers mod;
    public GameObject go;
}

public enum MegaMorphAnimType
{
    Bezier = 0,
    Hermite = 1,
}

public enum MegaNormType
{
    Normals = 0,
    Vertices = 1,
    Average = 2,
}

public enum MegaNormalMethod
{
    Unity = 0,
    Mega = 1,
}

public enum MegaPaintMode
{
    Add = 0,
    Subtract = 1,
    Set = 2,
    Multiply = 3,
}

public enum MegaRepeatMode
{
    Loop = 0,
    Clamp = 1,
    PingPong = 2,
}

public enum MegaRubberType
{
    Custom = 0,
    SoftRubber = 1,
    HardRubber = 2,
    Jelly = 3,
    SoftLatex = 4,
}

public enum MegaShapeBezComputeMode
{
    Old = 0,
    New = 1,
}

public enum MegaShapeEase
{
    Linear = 0,
    Sine = 1,
}

public enum MegaUpdateMode
{
    Update = 0,
    LateUpdate = 1,
    OnRender = 2,
}

public enum MegaVolumeType
{
    Box = 0,
    Sphere = 1,
}

/// <summary>
/// Values 0 to 3 match MegaChannel, and None = 4 adds a choice for no channel.
/// </summary>
public enum MegaWeightChannel
{
    Red = 0,
    Green = 1,
    Blue = 2,
    Alpha = 3,
    None = 4,
}

public enum MeshShapeType
{
    Fill = 0,
    Tube = 1,
    Box = 2,
    Ribbon = 3,
}
