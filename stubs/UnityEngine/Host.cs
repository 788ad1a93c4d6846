// A stand-in of the Unity engine API: the player loop, the scenes, the messages and the coroutines.
// The host (the example, or a test) registers the scene builders, loads the first scene and calls
// Frame; everything else here is what the engine does on its own.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// Each frame advances a fixed 0.02 s times Time.timeScale, where Unity's deltaTime is
        /// measured real time, so here frame counts and game time don't depend on how fast the
        /// machine runs.
        /// </summary>
        public const float FrameTime = 0.02f;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static readonly List<string> log = new List<string>();

        private static int suspended;
        private static string pendingScene;
        private static float fixedAccumulator;
        internal static bool inFixedStep;
        private static int phaseStamp;

        public static string ActiveScene { get; private set; } = "";

        public static bool QuitRequested { get; internal set; }

        /// <summary>Log lines written since the last call of TakeLog.</summary>
        public static List<string> TakeLog()
        {
            List<string> lines = new List<string>(log);
            log.Clear();
            return lines;
        }

        internal static void Log(string line)
        {
            log.Add(line);
        }

        public static void AddScene(string name, Action build)
        {
            scenes.Add((name, build));
        }

        internal static string SceneName(int index)
        {
            return index >= 0 && index < scenes.Count ? scenes[index].name : null;
        }

        internal static int SceneIndex(string name)
        {
            return scenes.FindIndex(s => s.name == name);
        }

        internal static void RequestLoad(string name)
        {
            if (SceneIndex(name) < 0)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            pendingScene = name;
        }

        /// <summary>Loads a scene at once, as the player does with the first scene.</summary>
        public static void LoadScene(string name)
        {
            pendingScene = null;
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.destroyed && (go.prefab || !go.keepOnLoad))
                {
                    DestroyNow(go);
                }
            }
            ActiveScene = name;
            int first = objects.Count;
            suspended++;
            try
            {
                scenes[SceneIndex(name)].build();
            }
            finally
            {
                suspended--;
            }
            foreach (GameObject go in objects.GetRange(first, objects.Count - first))
            {
                if (go.InScene && go.activeInHierarchy)
                {
                    WakeObject(go);
                }
            }
        }

        /// <summary>Ends every object and forgets the scenes; a test starts from here.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.destroyed)
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            behaviours.Clear();
            colliders.Clear();
            bodies.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            scenes.Clear();
            log.Clear();
            pendingScene = null;
            ActiveScene = "";
            QuitRequested = false;
            fixedAccumulator = 0;
            Time.Reset();
            Physics.Reset();
            Input.Reset();
            Resources.loaded.Clear();
            PlayerPrefs.Reset();
        }

        /// <summary>One frame of the player loop.</summary>
        public static void Frame()
        {
            float delta = FrameTime * Time.timeScale;
            Time.frameCount++;
            Time.time += delta;
            Time.frameDelta = delta;
            RunStarts();
            fixedAccumulator += delta;
            while (delta > 0 && fixedAccumulator >= Time.fixedDeltaTime - 0.0001f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                inFixedStep = true;
                Broadcast("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                inFixedStep = false;
            }
            Input.BeginFrame();
            InputSystem.PlayerInput.UpdateAll();
            RunStarts();
            Broadcast("Update");
            ResumeCoroutines(false);
            AI.NavMeshAgent.StepAll(delta);
            Broadcast("LateUpdate");
            ResumeCoroutines(true);
            FlushDestroy();
            if (pendingScene != null)
            {
                LoadScene(pendingScene);
            }
            Input.EndFrame();
        }

        /// <summary>Runs frames for the given seconds of game time.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / FrameTime);
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Frame();
            }
        }

        // Objects

        /// <summary>Keeps a hierarchy out of the scene, as a prefab asset: no messages, never found.</summary>
        public static GameObject Prefab(GameObject root)
        {
            Transform.SetPrefab(root, true);
            return root;
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static IEnumerable<Object> SceneObjects(Type type)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.InScene || !go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsAssignableFrom(typeof(GameObject)))
                {
                    yield return go;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        /// <summary>The active objects of the scene, each root followed by its children, in drawing order.</summary>
        public static IEnumerable<GameObject> Hierarchy()
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in objects)
            {
                if (go.InScene && go.transform.parent == null)
                {
                    Walk(go, found);
                }
            }
            return found;
        }

        private static void Walk(GameObject go, List<GameObject> found)
        {
            if (!go.activeSelf)
            {
                return;
            }
            found.Add(go);
            foreach (Transform child in go.transform.children)
            {
                Walk(child.gameObject, found);
            }
        }

        internal static IEnumerable<T> InHierarchy<T>()
        {
            foreach (GameObject go in Hierarchy())
            {
                foreach (T c in go.GetComponents<T>())
                {
                    yield return c;
                }
            }
        }

        internal static IEnumerable<T> Live<T>(List<T> list) where T : Component
        {
            foreach (T c in list.ToArray())
            {
                if (!c.destroyed && c.gameObject.InScene && c.gameObject.activeInHierarchy)
                {
                    yield return c;
                }
            }
        }

        internal static void ComponentAdded(Component component)
        {
            if (component is Behaviour b)
            {
                behaviours.Add(b);
            }
            if (component is Collider collider)
            {
                colliders.Add(collider);
            }
            if (component is Rigidbody body)
            {
                bodies.Add(body);
            }
            if (component is Behaviour behaviour && suspended == 0 && component.gameObject.InScene && component.gameObject.activeInHierarchy)
            {
                Wake(behaviour);
            }
        }

        internal static void Suspend(bool on)
        {
            suspended += on ? 1 : -1;
        }

        internal static bool Suspended => suspended > 0;

        internal static void WakeObject(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b && !c.destroyed && go.activeInHierarchy)
                {
                    Wake(b);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf && go.activeInHierarchy)
                {
                    WakeObject(child.gameObject);
                }
            }
        }

        private static void Wake(Behaviour b)
        {
            if (!b.woken)
            {
                b.woken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.enableCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enableCalled = true;
                Call(b, "OnEnable");
            }
        }

        private static void Sleep(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b && b.enableCalled)
                {
                    b.enableCalled = false;
                    Call(b, "OnDisable");
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Sleep(child.gameObject);
                }
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive || suspended > 0 || !go.InScene)
            {
                return;
            }
            if (now)
            {
                WakeObject(go);
            }
            else
            {
                Sleep(go);
                foreach (Coroutine c in coroutines)
                {
                    if (!c.owner.gameObject.activeInHierarchy)
                    {
                        c.done = true;
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (suspended > 0 || !b.woken || b.destroyed || !b.gameObject.InScene)
            {
                return;
            }
            if (b.enabled && !b.enableCalled && b.gameObject.activeInHierarchy)
            {
                b.enableCalled = true;
                Call(b, "OnEnable");
            }
            else if (!b.enabled && b.enableCalled)
            {
                b.enableCalled = false;
                Call(b, "OnDisable");
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj != null && !destroyQueue.Contains(obj))
            {
                destroyQueue.Add(obj);
            }
        }

        private static void FlushDestroy()
        {
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (obj is GameObject go)
                {
                    DestroyNow(go);
                }
                else if (obj is Component c && !c.destroyed)
                {
                    DestroyComponent(c);
                }
                else
                {
                    obj.destroyed = true;
                }
            }
        }

        private static void DestroyNow(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            if (go.InScene && go.activeInHierarchy)
            {
                Sleep(go);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyNow(child.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                DestroyComponent(c);
            }
            go.destroyed = true;
            go.transform.DetachFromParent();
            objects.Remove(go);
        }

        private static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.enableCalled)
                {
                    b.enableCalled = false;
                    Call(b, "OnDisable");
                }
                if (b.woken)
                {
                    Call(b, "OnDestroy");
                }
                behaviours.Remove(b);
            }
            foreach (Coroutine routine in coroutines)
            {
                if (routine.owner == (object)c)
                {
                    routine.done = true;
                }
            }
            c.destroyed = true;
            colliders.Remove(c as Collider);
            bodies.Remove(c as Rigidbody);
        }

        // Messages

        private static MethodInfo FindMessage(Type type, string name, Type argument)
        {
            if (messages.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            Type[] parameters = argument == null ? Type.EmptyTypes : new[] { argument };
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
                if (found != null)
                {
                    break;
                }
            }
            messages[(type, name)] = found;
            return found;
        }

        internal static void Call(Behaviour b, string name, object argument = null, Type argumentType = null)
        {
            MethodInfo method = FindMessage(b.GetType(), name, argumentType);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(b, argumentType == null ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Send(GameObject go, string name, Collider other)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b && !b.destroyed && b.isActiveAndEnabled)
                {
                    Call(b, name, other, typeof(Collider));
                }
            }
        }

        private static void RunStarts()
        {
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.woken && !b.started && !b.destroyed && b.isActiveAndEnabled && b.gameObject.InScene)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
        }

        private static void Broadcast(string name)
        {
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.started && !b.destroyed && b.isActiveAndEnabled && b.gameObject.InScene)
                {
                    Call(b, name);
                }
            }
        }

        // Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine, Coroutine coroutine)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner == (object)owner && ((routine == null && coroutine == null) || (routine != null && c.routine == routine) || c == coroutine))
                {
                    c.done = true;
                }
            }
        }

        private static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                c.done = true;
                return;
            }
            c.wait = c.routine.Current;
            c.waitFrame = Time.frameCount;
            c.waitStamp = phaseStamp;
            if (c.wait is WaitForSeconds w)
            {
                c.waitUntil = Time.time + w.seconds;
            }
            else if (c.wait is IEnumerator nested)
            {
                c.wait = StartCoroutine(c.owner, nested);
            }
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            phaseStamp++;
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done)
                {
                    continue;
                }
                bool ready;
                // WaitForEndOfFrame resumes after LateUpdate here, since nothing is drawn; in
                // Unity it resumes after the frame has been rendered.
                if (c.wait is WaitForEndOfFrame)
                {
                    ready = endOfFrame && c.waitStamp < phaseStamp;
                }
                else if (endOfFrame)
                {
                    ready = false;
                }
                else if (c.wait is WaitForSeconds)
                {
                    ready = Time.time >= c.waitUntil - 0.0001f && c.waitFrame < Time.frameCount;
                }
                else if (c.wait is Coroutine inner)
                {
                    ready = inner.done;
                }
                else
                {
                    ready = c.waitFrame < Time.frameCount;
                }
                if (ready)
                {
                    Step(c);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }
    }
}
