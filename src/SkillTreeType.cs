/*
 * Skill tree types: three single classes, then three two-class combinations.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public enum SkillTreeType : int { 

    MBT = 0,
    Light,
    TankDestroyer,
    LightAndMBT,
    MBTAndTankDestroyer,
    TankDestroyerAndLight,
    
}
