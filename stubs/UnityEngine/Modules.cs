// A plain stand-in for the Unity engine's modules: UI, events, event system, scene loading and the
// NavMesh (a straight path, walked at the agent's speed).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new();
        public void AddListener(UnityAction action) => listeners.Add(action);
        public void Invoke() => listeners.ForEach(l => l());
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public float fillAmount = 1f;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new();
    }

    /// <summary>Setting a new value calls onValueChanged, as in Unity.</summary>
    public class Slider : Behaviour
    {
        float current;
        public UnityEvent onValueChanged = new();
        public float value
        {
            get => current;
            set
            {
                if (current == value)
                    return;
                current = value;
                onValueChanged.Invoke();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }
}

namespace UnityEngine
{
    public class AsyncOperation
    {
        internal int scene;
        public float progress;
        public bool isDone;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    /// <summary>The host registers a builder for each build index.</summary>
    public static class SceneManager
    {
        public static readonly Dictionary<int, Action> builders = new();
        internal static bool loading;
        static int active;
        static AsyncOperation pending;

        public static Scene GetActiveScene() => new() { buildIndex = active };

        /// <summary>Destroys all but the kept objects, builds the scene, then wakes it with every field set.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            foreach (var g in GameObject.all.Where(g => g.transform.parent == null && !g.keep).ToList())
                Object.DestroyImmediate(g);
            int first = GameObject.all.Count;
            active = sceneBuildIndex;
            loading = true;
            builders[sceneBuildIndex]();
            loading = false;
            foreach (var g in GameObject.all.Skip(first).Where(g => g.transform.parent == null).ToList())
                g.Wake();
        }

        /// <summary>Reaches 0.9 on the next frame and loads on the one after.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => pending = new AsyncOperation { scene = sceneBuildIndex };

        internal static void Advance()
        {
            if (pending == null)
                return;
            if (pending.progress < 0.9f)
            {
                pending.progress = 0.9f;
                return;
            }
            var done = pending;
            pending = null;
            LoadScene(done.scene);
            (done.progress, done.isDone) = (1f, true);
        }
    }
}

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>Finds the point itself once a NavMeshSurface was built.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return Object.FindObjectsOfType<Unity.AI.Navigation.NavMeshSurface>().Any(s => s.built);
        }
    }

    public class NavMeshPath
    {
        public Vector3[] corners = new Vector3[0];
    }

    /// <summary>
    /// Takes a straight path to its destination and walks it at its speed while enabled; the path
    /// that SetDestination asks for is pending until the agent's next update, as in Unity.
    /// </summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public Vector3 velocity;
        public NavMeshPath path = new();
        public bool hasPath => path.corners.Length > 1;
        Vector3? pending;

        public bool SetDestination(Vector3 target)
        {
            pending = target;
            return true;
        }
        public bool CalculatePath(Vector3 target, NavMeshPath newPath)
        {
            newPath.corners = new[] { transform.position, target };
            return true;
        }
        public bool SetPath(NavMeshPath newPath)
        {
            (path, pending) = (newPath, null);
            return true;
        }

        void Update()
        {
            if (pending != null)
                CalculatePath(pending.Value, path = new NavMeshPath());
            pending = null;
            if (!hasPath)
                return;
            var to = path.corners[^1] - transform.position;
            velocity = speed * to.normalized;
            if (to.magnitude <= speed * Time.deltaTime)
            {
                transform.position = path.corners[^1];
                (path, velocity) = (new NavMeshPath(), Vector3.zero);
            }
            else
                transform.position += velocity * Time.deltaTime;
        }
    }
}

namespace Unity.AI.Navigation
{
    public class NavMeshSurface : UnityEngine.Behaviour
    {
        internal bool built;
        public void BuildNavMesh() => built = true;
    }
}
