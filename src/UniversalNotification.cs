/*
 * Hides its own object once its animation stops, skipping two frames after each activation so the
 * animation has started.
 */
using TMPro;
using UnityEngine;

public class UniversalNotification : MonoBehaviour
{
    public TextMeshProUGUI text;
    public Animation anim;
    private int _skipFrames = 2;

    private void Update()
    {
        if (_skipFrames > 0)
        {
            _skipFrames--;
            return;
        }

        if (!anim.isPlaying)
        {
            _skipFrames = 2;
            gameObject.SetActive(false);
        }
    }
}
