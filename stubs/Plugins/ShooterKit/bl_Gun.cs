// Stand-in for the MFPS shooter kit's bl_Gun (customised by the project): a gun with the weapon upgrade it stands for.
using UnityEngine;

public class bl_Gun : MonoBehaviour
{
    public WeaponUpgradeRecord WeaponUpgradeRecord;
}
