using TMPro;
using UnityEngine;

/// <summary>
/// Unlocked-arena entry in the rank list and the rank-up animation: the arena's name.
/// </summary>
public class MapItem : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI _mapNameText;

    public void SetMap(int idGameArena)
    {
        GameArenaRecord arenaRecord = DBManager.gameArenaTable.GetRecordById<GameArenaRecord>(idGameArena);
        ItemRecord itemRecord = DBManager.itemTable.GetRecordById<ItemRecord>(arenaRecord.idItem);

        _mapNameText.text = itemRecord != null ? itemRecord.name : string.Empty;
    }
}
