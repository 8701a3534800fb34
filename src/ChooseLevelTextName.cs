/*
 * On Awake, finds the LevelSettings entry whose Scene matches this component's Scene and shows its
 * LevelRealName in LevelNameText.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChooseLevelTextName : MonoBehaviour
{
    public Text LevelNameText;
    public SceneIDType Scene;
    private void Awake()
    {
        SetText();
    }

    private void SetText() {

        if (LevelNameText==null ) {
            Debug.LogError(gameObject.name + "LevelNameText=null");
            return;
        }
        
        // The first match wins; with no match, the text stays unchanged.
        foreach (var z in bl_GameData.Instance.LevelSettings) {
            if (z.Scene==Scene )
            {
                LevelNameText.text= z.LevelRealName;
                break;
            }
        }
    }
}
