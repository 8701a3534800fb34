/*
 * Runs a loading screen with a percentage label and a random tip. Its bar advances at a fixed rate
 * each frame toward a target set through SetLoadingProgress, never passing it. WaitForProgress
 * lets a coroutine wait until the bar catches up, and FadeOut fades the canvas group out. The
 * object survives scene loads so it can stay visible across them.
 */
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SeltaRia.Core;

namespace SeltaRia.Game
{
    public class LoadingLogo : MonoBehaviour
    {
        [SerializeField] private CanvasGroup _canvasGroup;
        [SerializeField] private TextMeshProUGUI _loadingPercentage;
        private float _loadingProgress;
        [SerializeField] private Image _loadingProgressBar;

        [Range(1, 100)] [SerializeField] private float _loadingProgressBarSpeed;

        [SerializeField] private TipsSettings _tipsList;

        [SerializeField] private TextMeshProUGUI _tipsText;

        // Start is called before the first frame update
        private void Start()
        {
            _loadingProgress = 0;
            _tipsText.text = _tipsList.GetRandomTip();

            DontDestroyOnLoad(gameObject);
        }

        // Update is called once per frame
        private void Update()
        {
            // The speed is percent of the bar per second. At 50, a target of 0.8 is reached from
            // empty in 1.6 seconds.
            var delta = Time.deltaTime * _loadingProgressBarSpeed * 0.01f;
            _loadingProgressBar.fillAmount += delta;
            if (_loadingProgressBar.fillAmount > _loadingProgress)
                _loadingProgressBar.fillAmount = _loadingProgress;

            // The label shows the displayed fill, so it lags behind the target just as the bar
            // does.
            _loadingPercentage.text = string.Format("{0}%", Mathf.RoundToInt(_loadingProgressBar.fillAmount * 100));
        }

        public void SetLoadingProgress(float progress)
        {
            _loadingProgress = progress;
            // The target is clamped to 0..1, the range of Image.fillAmount.
            if (_loadingProgress > 1) _loadingProgress = 1;
            if (_loadingProgress < 0) _loadingProgress = 0;
        }

        public IEnumerator WaitForProgress()
        {
            // This ends at once if the bar already sits at the target, since Update caps the fill
            // at exactly that value.
            while (_loadingProgressBar.fillAmount < _loadingProgress)
                yield return null;
        }

        public YieldInstruction FadeOut()
        {
            // Fades over 0.33 seconds; yielding the returned instruction waits for the fade to
            // finish.
            return _canvasGroup.DOFade(0, 0.33f).WaitForCompletion();
        }
    }
}
