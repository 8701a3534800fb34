/*
 * Fills one parameter row with a name, a value and an optional skill value, then shows exactly one
 * icon from _icons, chosen by index.
 */
using UnityEngine;
using UnityEngine.UI;

public class HangarTankParamItem : MonoBehaviour
{
	[SerializeField]
	public Image[] _icons;

	[SerializeField]
	public Text _paramNameText;

	[SerializeField]
	public Text _paramValueText;

	[SerializeField]
	public Text _paramSkillValueText;

	private void HideAllIcons()
	{
		for (int i = 0; i < _icons.Length; i++)
		{
			_icons[i].gameObject.SetActive(false);
		}
	}

	public void InitData(string paramName, string paramValue, string paramSkillValue, int iconIndex)
	{
		_paramNameText.text = paramName;
		_paramValueText.text = paramValue;
		// The skill value label is optional, and rows without it drop that value.
		if (_paramSkillValueText != null)
		{
			_paramSkillValueText.text = paramSkillValue;
		}
		// All icons are hidden first so a reused row never keeps an earlier icon; iconIndex must
		// lie in 0.._icons.Length-1, or the lookup throws after the icons are already hidden.
		HideAllIcons();
		_icons[iconIndex].gameObject.SetActive(true);
	}
}
