// Stand-in for the Unity player loop: the host's side of the engine (scenes, frames, input), not Unity API.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each Frame advances time by exactly this many seconds, scaled by timeScale for deltaTime
        /// and unscaled for real time, whereas Unity measures the real time that passed between
        /// frames.
        /// </summary>
        internal const float FrameSeconds = 0.02f;
        internal const int RandomSeed = 12345;

        internal struct PendingInvoke
        {
            public MonoBehaviour target;
            public string method;
            public float due;
            public long order;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();
        internal static readonly List<string> sceneNames = new List<string>();
        private static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        internal static long invokeOrder;
        internal static string pendingLoad;
        internal static bool quitRequested;

        public static bool QuitRequested { get { return quitRequested; } }

        // Debug.Log and LogWarning reach standard output only when the host asks for the log
        public static bool LogEnabled;

        public static event Action<string> SceneLoaded;

        public static void Reset(string dataFolder)
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            pendingDestroys.Clear();
            invokes.Clear();
            pendingOps.Clear();
            sceneNames.Clear();
            s_Builders.Clear();
            Resources.assets.Clear();
            SceneLoaded = null;
            pendingLoad = null;
            quitRequested = false;
            Input.Clear();
            Time.deltaTime = 0f;
            Time.unscaledDeltaTime = 0f;
            Time.time = 0f;
            Time.realtimeSinceStartup = 0f;
            Time.timeSinceLevelLoad = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            // Reset fixes the screen at 1024 by 768 and 96 dpi whatever the display is, whereas
            // Unity reports the real screen or window size.
            Screen.width = 1024;
            Screen.height = 768;
            Screen.dpi = 96f;
            // The generator restarts from the same seed on each Reset, so random sequences repeat
            // between runs; Unity seeds its generator from an arbitrary value such as the clock at
            // startup.
            Random.rng = new System.Random(RandomSeed);
            PlayerPrefs.Load(Path.Combine(dataFolder, "PlayerPrefs.txt"));
            Application.dataPath = dataFolder;
            Application.isPlaying = true;
            Application.loadedLevel = 0;
            Application.loadedLevelName = "";
        }

        public static void RegisterScene(string name, Action build)
        {
            sceneNames.Add(name);
            s_Builders[name] = build;
        }

        public static void LoadScene(string name)
        {
            ProcessDestroys();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parentValue == null && !go.keepOnLoad && !go.asset) DestroyNow(go);
            }
            Compact();
            Application.loadedLevel = sceneNames.IndexOf(name);
            Application.loadedLevelName = name;
            Time.timeSinceLevelLoad = 0f;
            s_Builders[name]();
            int index = Application.loadedLevel;
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.destroyed && b.awoken && b.gameObject.activeInHierarchy) b.Send("OnLevelWasLoaded", index);
            }
            foreach (AsyncOperation op in pendingOps) op.isDone = true;
            pendingOps.Clear();
            if (SceneLoaded != null) SceneLoaded(name);
        }

        public static void Frame()
        {
            Time.unscaledDeltaTime = FrameSeconds;
            Time.deltaTime = FrameSeconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += FrameSeconds;
            Time.timeSinceLevelLoad += Time.deltaTime;
            Time.frameCount++;
            RunStarts();
            // Physics steps once by the whole frame delta before FixedUpdate, and FixedUpdate runs
            // exactly once per frame, whereas Unity runs FixedUpdate and then the physics step at
            // Time.fixedDeltaTime, zero or several times per frame.
            Physics.Simulate(Time.deltaTime);
            Each(t => t.FixedUpdate);
            Each(t => t.Update);
            // as Unity, methods called by Invoke run after Update, so after the Starts of this frame
            RunInvokes();
            Each(t => t.LateUpdate);
            Render();
            Input.EndFrame();
            ProcessDestroys();
            if (pendingLoad != null)
            {
                string name = pendingLoad;
                pendingLoad = null;
                LoadScene(name);
            }
        }

        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameSeconds - 1e-4);
            for (int i = 0; i < frames && !quitRequested; i++) Frame();
        }

        public static void RegisterResource(string path, Object asset)
        {
            GameObject go = asset as GameObject;
            if (go != null)
            {
                bool was = go.activeInHierarchy;
                go.asset = true;
                if (was) Deactivate(go);
            }
            Resources.assets[path] = asset;
        }

        public static void SetMousePosition(Vector3 screenPos)
        {
            Input.mousePosition = screenPos;
        }

        public static void SetButton(string name, bool down)
        {
            if (down == Input.buttons.Contains(name)) return;
            if (down)
            {
                Input.buttons.Add(name);
                Input.buttonsDown.Add(name);
            }
            else
            {
                Input.buttons.Remove(name);
                Input.buttonsUp.Add(name);
            }
        }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down == Input.keys.Contains(key)) return;
            if (down)
            {
                Input.keys.Add(key);
                Input.keysDown.Add(key);
            }
            else
            {
                Input.keys.Remove(key);
                Input.keysUp.Add(key);
            }
        }

        public static void SetScroll(float delta)
        {
            Input.scroll = delta;
        }

        public static List<GameObject> AllGameObjects()
        {
            return objects.FindAll(go => !go.destroyed && !go.transform.root.gameObject.asset);
        }

        internal static List<T> ActiveComponents<T>() where T : Component
        {
            List<T> list = new List<T>();
            foreach (GameObject go in objects)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is T && !c.destroyed) list.Add((T)c);
            }
            return list;
        }

        // Awake/OnEnable for the scripts of a hierarchy that has become active.
        internal static void Activate(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour) ((MonoBehaviour)c).Wake();
            foreach (Transform child in go.transform.children.ToArray()) Activate(child.owner);
        }

        // OnDisable for the scripts of a hierarchy that has become inactive.
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour) ((MonoBehaviour)c).Disable();
            foreach (Transform child in go.transform.children.ToArray()) Deactivate(child.owner);
        }

        internal static void SendToAll(string message, object arg)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.destroyed && b.awoken && b.gameObject.activeInHierarchy) b.Send(message, arg);
        }

        private static void RunInvokes()
        {
            List<PendingInvoke> due = invokes.FindAll(i => i.due <= Time.time);
            if (due.Count == 0) return;
            invokes.RemoveAll(i => i.due <= Time.time);
            due.Sort((a, b) => a.due != b.due ? a.due.CompareTo(b.due) : a.order.CompareTo(b.order));
            foreach (PendingInvoke i in due)
                if (!i.target.destroyed) i.target.Send(i.method, null);
        }

        // Start, once, for enabled scripts on active objects that have not started; repeated for scripts made by a Start.
        private static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour b in behaviours.ToArray())
                {
                    if (b.started || b.destroyed || !b.enableSent) continue;
                    b.started = true;
                    any = true;
                    b.Send("Start", null);
                }
            }
        }

        private static void Each(Func<MessageTable, MessageTable.Message> message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                MessageTable.Message m = message(b.Messages);
                if (m != null && b.started && b.enableSent && !b.destroyed) b.Call(m, null);
            }
        }

        /// <summary>
        /// Nothing is drawn here: each enabled camera, in depth order, only gets OnPreCull and then
        /// OnPostRender, without the OnPreRender that Unity sends between them.
        /// </summary>
        private static void Render()
        {
            List<Camera> cameras = ActiveComponents<Camera>().FindAll(c => c.enabled);
            cameras.Sort((a, b) => a.depth.CompareTo(b.depth));
            foreach (Camera cam in cameras)
            {
                if (cam.destroyed) continue;
                foreach (Component c in cam.gameObject.components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && b.enableSent && !b.destroyed) b.Send("OnPreCull", null);
                }
                foreach (Component c in cam.gameObject.components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && b.enableSent && !b.destroyed) b.Send("OnPostRender", null);
                }
            }
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.Messages.OnRenderObject != null && b.enableSent && !b.destroyed) b.Call(b.Messages.OnRenderObject, null);
        }

        private static void ProcessDestroys()
        {
            if (pendingDestroys.Count == 0) return;
            while (pendingDestroys.Count > 0)
            {
                Object[] list = pendingDestroys.ToArray();
                pendingDestroys.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
            Compact();
        }

        private static void Compact()
        {
            objects.RemoveAll(go => go.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        private static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            GameObject go = o as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy) Deactivate(go);
                Kill(go);
                if (go.transform.parentValue != null) go.transform.parentValue.children.Remove(go.transform);
                return;
            }
            Component c = o as Component;
            if (c == null)
            {
                o.destroyed = true;
                return;
            }
            if (c is Transform) return;
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                b.Disable();
                if (b.awoken) b.Send("OnDestroy", null);
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        // OnDestroy for the awoken scripts of a hierarchy, which is then gone.
        private static void Kill(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && !b.destroyed && b.awoken) b.Send("OnDestroy", null);
                c.destroyed = true;
            }
            go.destroyed = true;
            foreach (Transform child in go.transform.children.ToArray())
                if (!child.owner.destroyed) Kill(child.owner);
        }
    }
}
