using TMPro;
using UnityEngine;

/// <summary>
/// The weapon class badge of the weapon info: the class name of a GunType.
/// </summary>
public class TankClassIcon : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI _classText;

    public void SetClass(GunType gunType)
    {
        _classText.text = gunType.ToString().ToUpper();
    }
}
