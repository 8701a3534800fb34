// Stand-in for the Unity player host: the API the Player and the tests drive the engine with (frames, scenes, input, UI dump).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static bool QuitRequested { get; set; }

        public static void Reset(string persistentDataPath)
        {
            Engine.ResetAll();
            Assets.Clear();
            Input.Clear();
            QuitRequested = false;
            Purchasing.StandInStore.Reset();
            Advertisements.StandInAds.Ready = false;
            Application.persistentDataPath = persistentDataPath;
            Directory.CreateDirectory(persistentDataPath);
            PlayerPrefs.Reload();
        }

        public static void RegisterScene(int buildIndex, string name, Action build) { Engine.Scenes[buildIndex] = (name, build); }

        public static void Step() { Engine.Step(null); }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Engine.FrameTime - 1e-3);
            for (int i = 0; i < frames; i++) Engine.Step(null);
        }

        // ---------- find ----------
        // A path part is a name ("(Clone)" may be left out), optionally with [n]: the n-th active sibling of that name, from 0.
        private static bool Match(string name, string part) { return name == part || name == part + "(Clone)"; }

        private static bool MatchPart(Transform t, string part)
        {
            int b = part.EndsWith("]") ? part.LastIndexOf('[') : -1;
            if (b < 0 || !int.TryParse(part.Substring(b + 1, part.Length - b - 2), out var n)) return Match(t._gameObject.name, part);
            part = part.Substring(0, b);
            return Match(t._gameObject.name, part) && SiblingIndex(t, x => Match(x, part)) == n;
        }

        private static int SiblingIndex(Transform t, Func<string, bool> same)
        {
            int i = 0;
            foreach (var s in t._parent != null ? t._parent._children : Engine.RootTransforms(t._gameObject))
            {
                if (s == t) return i;
                if (s._gameObject.activeInHierarchy && same(s._gameObject.name)) i++;
            }
            return -1;
        }

        private static bool EndsWith(GameObject go, string[] parts, bool fromRoot)
        {
            var t = go._transform;
            for (int i = parts.Length - 1; i >= 0; i--, t = t._parent)
                if (t == null || !MatchPart(t, parts[i])) return false;
            return !fromRoot || t == null;
        }

        public static GameObject Find(string path)
        {
            var parts = path.Trim().Trim('/').Split('/');
            var all = new List<Object>(Engine.FindObjects(typeof(GameObject)));
            foreach (GameObject go in all) if (EndsWith(go, parts, true)) return go;
            foreach (GameObject go in all) if (EndsWith(go, parts, false)) return go;
            return null;
        }

        private static GameObject Need(string path, string what)
        {
            var go = Find(path);
            if (go == null) throw new InvalidOperationException(what + ": no active object at '" + path + "'");
            return go;
        }

        private static Vector2 Centre(GameObject go) { return go._transform.position; }

        private static bool Contains(GameObject go, Vector2 p)
        {
            return go._transform is RectTransform rt ? RectTransformUtility.RectangleContainsScreenPoint(rt, p) : (Centre(go) - p).sqrMagnitude < 1f;
        }

        // ---------- input ----------
        private static bool ReceivesPointer(GameObject go)
        {
            for (var t = go._transform; t != null; t = t._parent)
                foreach (var c in t._gameObject._components)
                    if (c is CanvasGroup g && g.enabled && !g.blocksRaycasts) return false;
            return true;
        }

        // Like ExecuteEvents.ExecuteHierarchy: the nearest object (self, then ancestors) having a handler gets the event.
        private static GameObject Execute<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            for (var t = go == null ? null : go._transform; t != null; t = t._parent)
            {
                var handlers = new List<T>();
                foreach (var c in t._gameObject._components)
                    if (c is T h && !c._destroyed && (!(c is Behaviour b) || b.isActiveAndEnabled)) handlers.Add(h);
                if (handlers.Count == 0) continue;
                foreach (var h in handlers) Engine.Guard(() => call(h));
                return t._gameObject;
            }
            return null;
        }

        private static void Mouse(Vector2 pos, bool held, bool down)
        {
            Input._mousePos = pos; Input._mouseHeld = held; Input._mouseDown = down;
        }

        public static void Tap(string path)
        {
            var go = Need(path, "Tap");
            var pos = Centre(go);
            var ev = new PointerEventData();
            bool hit = ReceivesPointer(go);
            GameObject pressed = null;
            Engine.Step(() =>
            {
                Mouse(pos, true, true);
                if (hit) pressed = Execute<IPointerDownHandler>(go, h => h.OnPointerDown(ev));
            });
            Engine.Step(() =>
            {
                Mouse(pos, false, false);
                if (!hit || go == null) return;
                Execute<IPointerUpHandler>(pressed ?? go, h => h.OnPointerUp(ev));
                var button = go.GetComponentInParent<Button>();
                // Unity's Button raises onClick from its own pointer-click handler. Here onClick
                // is invoked directly on the nearest active parent Button, and no pointer-click
                // event is sent.
                if (button != null && button.isActiveAndEnabled && button.IsInteractable()) button.onClick.Invoke();
            });
        }

        /// <summary>
        /// Only pointer down, exit and up events are sent here. Unity's EventSystem would also send
        /// drag events during such a move.
        /// </summary>
        public static void Drag(string fromPath, string toPath)
        {
            var from = Need(fromPath, "Drag");
            var to = Need(toPath, "Drag");
            Vector2 p0 = Centre(from), p1 = Centre(to);
            var ev = new PointerEventData();
            bool hit = ReceivesPointer(from), exited = false;
            GameObject pressed = null;
            Engine.Step(() =>
            {
                Mouse(p0, true, true);
                if (hit) pressed = Execute<IPointerDownHandler>(from, h => h.OnPointerDown(ev));
            });
            Run(0.5f);
            for (int i = 1; i <= 10; i++)
            {
                var pos = Vector2.Lerp(p0, p1, i / 10f);
                Engine.Step(() =>
                {
                    Mouse(pos, true, false);
                    if (hit && !exited && from != null && !Contains(from, pos))
                    {
                        exited = true;
                        Execute<IPointerExitHandler>(from, h => h.OnPointerExit(ev));
                    }
                });
            }
            Engine.Step(() =>
            {
                Mouse(p1, false, false);
                if (hit) Execute<IPointerUpHandler>(pressed ?? from, h => h.OnPointerUp(ev));
            });
        }

        public static void Type(string path, string text)
        {
            var go = Need(path, "Type");
            var field = go.GetComponent<IHostInput>() ?? go.GetComponentInChildren<IHostInput>();
            if (field == null) throw new InvalidOperationException("Type: no input field at '" + path + "'");
            Engine.Step(() => field.HostType(text));
        }

        public static void Key(string keyName)
        {
            if (!Enum.TryParse<KeyCode>(keyName, true, out var key)) throw new ArgumentException("Key: unknown key '" + keyName + "'");
            Engine.Step(() => Input._keysDown.Add(key));
        }

        // ---------- dump ----------
        public static string Dump()
        {
            var sb = new StringBuilder();
            foreach (var root in Engine.Roots.ToArray()) DumpGo(root, 0, "", sb);
            return sb.ToString();
        }

        private static void DumpGo(GameObject go, int depth, string prefix, StringBuilder sb)
        {
            if (go._destroyed || !go.activeInHierarchy) return;
            foreach (var c in go._components)
                if (c is CanvasGroup g && g.enabled && g.alpha <= 0f) return;
            int n = SiblingIndex(go._transform, x => x == go.name);
            var name = (prefix.Length == 0 ? "" : prefix + "/") + go.name + (n > 0 ? "[" + n + "]" : "");
            var info = Describe(go);
            if (info != null)
            {
                sb.Append(' ', depth * 2).Append(name).Append(info).Append('\n');
                depth++;
                name = "";
            }
            foreach (var child in go._transform._children.ToArray()) DumpGo(child._gameObject, depth, name, sb);
        }

        private static string Quote(string s) { return " \"" + (s ?? "").Replace("\n", "\\n").Replace("\r", "") + "\""; }

        private static string Describe(GameObject go)
        {
            var sb = new StringBuilder();
            bool ui = false;
            foreach (var c in go._components)
            {
                if (c._destroyed || c is Behaviour b && !b.enabled) continue;
                switch (c)
                {
                    case Text t: ui = true; sb.Append(Quote(t.text)); break;
                    case TMPro.TMP_Text t: ui = true; sb.Append(Quote(t.text)); break;
                    case IHostInput f: ui = true; sb.Append(" [input").Append(Quote(f.Text)).Append(']'); break;
                    case Image i:
                        ui = true;
                        if (i.sprite != null) sb.Append(" <").Append(i.sprite.name).Append('>');
                        if (i.fillAmount < 1f) sb.Append(" [fill ").Append(i.fillAmount.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture)).Append(']');
                        break;
                    case Button btn: ui = true; sb.Append(btn.IsInteractable() ? " [button]" : " [button disabled]"); break;
                    case Camera _: ui = true; sb.Append(" [camera]"); break;
                    case MeshRenderer r when r.enabled && r._material?.mainTexture != null: ui = true; sb.Append(" <").Append(r._material.mainTexture.name).Append('>'); break;
                }
            }
            return ui ? sb.ToString() : null;
        }
    }
}
