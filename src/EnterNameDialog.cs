/*
 * Collects the player's name: InitWithData takes a callback, OK stores non-empty text as the
 * player name, calls the callback and closes, and Random fills the field with a random name cut to
 * the maximum length.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SeltaRia.Attributes;
using SeltaRia.Game;

public class EnterNameDialog : BaseDialogController
{
    [SerializeField] private TMP_InputField _inputField;
    [SerializeField] private TextMeshProUGUI _promtText;
    [SerializeField] private Button _okButton;
    [SerializeField] private Button _randomButton;
    [Inject] private RandomNamesSettings _randomNamesSettings;
    [Inject] private IPlayerDataService _playerDataService;
    [Inject] private GameSettings _gameSettings;
    OnNameChangedDelegate OnNameChanged;
    
    public override void InitWithData(object data)
    {
        // The data must be an object array whose first element is the callback delegate.
        object[] param = data as object[];
        OnNameChanged = (OnNameChangedDelegate)param[0];
        _promtText.text = "Enter your name (max " + _gameSettings.NameMaxChars +" chars)...";
    }

    public void OnOkButtonClick()
    {
        // Only empty text is rejected; whitespace passes.
        if (string.IsNullOrEmpty(_inputField.text))
        {
            return;
        }

        _playerDataService.PlayerName = _inputField.text;
        
        OnNameChanged();
        StartCoroutine(close());
    }

    public void OnRandomButtonClick()
    {
        string name = _randomNamesSettings.GetRandomName();
        
        name = Truncate(name, _gameSettings.NameMaxChars);
        
        _inputField.text = name;
    }
    
    private string Truncate(string source, int length)
    {
        // Example: a maximum of 8 turns "Commander" into "Commande"; shorter names are unchanged.
        return source.Substring(0, Mathf.Min(length, source.Length));
    }
}
