/*
 * Shows a player rank: its number, its name from the rank table, and an icon loaded by rank
 * number.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RankItem : MonoBehaviour
{
	[SerializeField]
	private Image _rankIcon;

	[SerializeField]
	private TextMeshProUGUI _rankText;

	[SerializeField]
	private TextMeshProUGUI _rankNameText;

	public void SetRank(int rank)
	{
		// The record is fetched even when the name label is absent; both labels are optional.
		PlayerRankRecord recordById = DBManager.playerRankTable.GetRecordById<PlayerRankRecord>(rank);
		if (_rankText != null)
		{
			_rankText.text = $"Rank {rank}";
		}
		if (_rankNameText != null)
		{
			_rankNameText.text = $"{recordById.name}";
		}
		// The icon path appends the number, e.g. rank 3 loads Ranks/Rank3.
		_rankIcon.sprite = Resources.Load<Sprite>("Ranks/Rank" + rank);
	}

	public void ShowIcon(bool show)
	{
		_rankIcon.gameObject.SetActive(show);
	}
}
