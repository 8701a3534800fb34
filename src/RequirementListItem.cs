/*
 * Shows one requirement message in a list row through its text field.
 */
using TMPro;
using UnityEngine;

public class RequirementListItem : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _messageText;

    public void SetMessageText(string text)
    {
        _messageText.text = text;
    }
}
