// Stand-in for Unity's built-in components: Camera, Animator (clip events), Animation, AudioSource, renderers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        [SerializeField] internal float _fieldOfView = 60f;

        public float fieldOfView { get { return _fieldOfView; } set { _fieldOfView = value; } }

        public static Camera main
        {
            get
            {
                // When no enabled camera carries the MainCamera tag, the first enabled camera
                // found is returned; Unity's Camera.main gives null then.
                Camera any = null;
                foreach (var o in Engine.FindObjects(typeof(Camera)))
                {
                    var c = (Camera)o;
                    if (!c.enabled) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    any = any ?? c;
                }
                return any;
            }
        }

        private float Focal { get { return Screen.height / 2f / (float)Math.Tan(_fieldOfView * Mathf.Deg2Rad / 2f); } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = Math.Abs(l.z) < 1e-5f ? 1e-5f : l.z;
            return new Vector3(Screen.width / 2f + l.x / z * Focal, Screen.height / 2f + l.y / z * Focal, l.z);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            var dir = new Vector3((pos.x - Screen.width / 2f) / Focal, (pos.y - Screen.height / 2f) / Focal, 1f);
            return new Ray(transform.position, transform.rotation * dir);
        }
    }

    [Serializable]
    internal sealed class ClipEvent
    {
        public float time;
        public string method;
        public object arg;
    }

    // Stands in for the animation clips: "events" maps a trigger name to the clip events it fires by SendMessage.
    // The clips of "defaultState" (a key of "events") play each time the animator is enabled, as Unity's entry state does.
    public class Animator : Behaviour
    {
        [SerializeField] internal Dictionary<string, List<ClipEvent>> events = new Dictionary<string, List<ClipEvent>>();
        [SerializeField] internal string defaultState;

        internal void OnEnabled()
        {
            if (defaultState != null) SetTrigger(defaultState);
        }

        public void SetTrigger(string name)
        {
            if (events == null || !events.TryGetValue(name, out var list)) return;
            foreach (var e in list)
            {
                Engine.Schedule(e.time, this, () => { if (isActiveAndEnabled) gameObject.SendMessage(e.method, e.arg); });
            }
        }
    }

    public sealed class Animation : Behaviour
    {
        [SerializeField] internal float _length = 1f;
        private double _end = -1;

        /// <summary>
        /// Always returns true and reports playing for _length seconds from now; Unity's Play
        /// returns false when there is no default clip to play.
        /// </summary>
        public bool Play() { _end = Engine.Now + _length; return true; }

        public bool isPlaying { get { return isActiveAndEnabled && Engine.Now < _end - 1e-6; } }
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] internal AudioClip _clip;
        [SerializeField] internal bool _playOnAwake = true;

        public AudioClip clip { get { return _clip; } set { _clip = value; } }

        public bool playOnAwake { get { return _playOnAwake; } set { _playOnAwake = value; } }

        public void Play()
        {
            if (_clip == null) return;
            // The clip's name is written to the console in place of playing any sound.
            Console.WriteLine("Sound: " + _clip.name);
        }
    }

    public abstract class Renderer : Component
    {
        [SerializeField] internal Material _material;
        [SerializeField] internal bool _enabled = true;
        private bool _instanced;

        public bool enabled { get { return _enabled; } set { _enabled = value; } }

        // Like Unity, reading .material gives this renderer its own copy.
        public Material material
        {
            get
            {
                if (!_instanced)
                {
                    _material = _material == null ? new Material { name = "Default-Material (Instance)" } : new Material(_material) { name = _material.name + " (Instance)" };
                    _instanced = true;
                }
                return _material;
            }
            set { _material = value; _instanced = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class TrailRenderer : Renderer { }
}
