// Stand-in for DOTween's DOTweenComponent: the hidden runner that advances every live tween each frame on game time.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public class DOTweenComponent : MonoBehaviour
    {
        private static DOTweenComponent _instance;
        private readonly List<Tween> _tweens = new List<Tween>();

        /// <summary>The runner, created (DontDestroyOnLoad) on first use and again after the old one was destroyed.</summary>
        internal static DOTweenComponent Instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("[DOTween]");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<DOTweenComponent>();
                }
                return _instance;
            }
        }

        internal static void Add(Tween t) => Instance._tweens.Add(t);

        private void Update()
        {
            var snapshot = _tweens.ToArray();
            foreach (var t in snapshot)
            {
                if (!t.Step(Time.deltaTime)) _tweens.Remove(t);
            }
        }

        internal static IEnumerator WaitForCompletion(Tween t)
        {
            while (t.active && !t.IsComplete()) yield return null;
        }
    }
}
