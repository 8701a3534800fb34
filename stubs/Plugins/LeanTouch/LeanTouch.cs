// Stand-in for Lean Touch's LeanTouch: the finger list and finger events, fed from the engine's mouse input as real Lean Touch does with a mouse.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Touch
{
    /// <summary>
    /// A hidden DontDestroyOnLoad object, created on first use, polls Input.GetMouseButton(0) / Input.mousePosition
    /// once a frame (in its Update, or earlier in the frame when the game asks for fingers first): a press adds finger 0
    /// (OnFingerDown), holding moves it, a release raises OnFingerUp and the finger is gone the next frame.
    /// When the object was destroyed (EngineHost.Reset) the fingers and event handlers start afresh.
    /// </summary>
    public class LeanTouch : MonoBehaviour
    {
        /// <summary>Pixels per scaled unit; the stand-in screen has no dpi, so 1.</summary>
        public static float ScalingFactor => 1f;

        private static LeanTouch _instance;
        private static readonly List<LeanFinger> _fingers = new List<LeanFinger>();
        private static Action<LeanFinger> _onFingerDown;
        private static Action<LeanFinger> _onFingerUp;
        private static int _lastPolledFrame = -1;

        public static event Action<LeanFinger> OnFingerDown
        {
            add { Ensure(); _onFingerDown += value; }
            remove { _onFingerDown -= value; }
        }

        public static event Action<LeanFinger> OnFingerUp
        {
            add { Ensure(); _onFingerUp += value; }
            remove { _onFingerUp -= value; }
        }

        /// <summary>The fingers down this frame, plus one released this frame.</summary>
        public static List<LeanFinger> Fingers
        {
            get { Poll(); return _fingers; }
        }

        /// <summary>
        /// The fingers (a new list), or null when requiredFingerCount is above 0 and the count differs.
        /// No finger starts over the GUI here, so ignoreIfStartedOverGui changes nothing.
        /// </summary>
        public static List<LeanFinger> GetFingers(bool ignoreIfStartedOverGui = false, int requiredFingerCount = 0)
        {
            var result = new List<LeanFinger>(Fingers);
            if (requiredFingerCount > 0 && result.Count != requiredFingerCount) return null;
            return result;
        }

        private static void Ensure()
        {
            if (_instance != null) return;
            _fingers.Clear();
            _onFingerDown = null;
            _onFingerUp = null;
            _lastPolledFrame = -1;
            var go = new GameObject("LeanTouch");
            DontDestroyOnLoad(go);
            _instance = go.AddComponent<LeanTouch>();
        }

        private void Update() => Poll();

        private static void Poll()
        {
            Ensure();
            if (_lastPolledFrame == Time.frameCount) return;
            _lastPolledFrame = Time.frameCount;

            // Begin: drop fingers released last frame, remember last state.
            _fingers.RemoveAll(f => !f.Set);
            foreach (var f in _fingers)
            {
                f.LastSet = f.Set;
                f.LastScreenPosition = f.ScreenPosition;
                f.Set = false;
            }

            // Poll the mouse as finger 0.
            if (Input.GetMouseButton(0))
            {
                Vector2 pos = Input.mousePosition;
                var finger = _fingers.Find(f => f.Index == 0);
                if (finger == null)
                {
                    finger = new LeanFinger { Index = 0, LastScreenPosition = pos };
                    _fingers.Add(finger);
                }
                finger.Set = true;
                finger.ScreenPosition = pos;
            }

            // Update: events.
            foreach (var f in _fingers.ToArray())
            {
                if (f.Down) _onFingerDown?.Invoke(f);
                if (f.Up) _onFingerUp?.Invoke(f);
            }
        }
    }
}
