/*
 * Skill block kinds: Assault is 0, Scout is 1, BlackOps is 2.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;


public enum SkillBlockTypes : int
{
    Assault = 0,
    Scout,
    BlackOps,
   
}
