// Stand-in for the Unity engine: navigation on a flat walkable ground, the plane y = 0.
using System;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; internal set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = new Vector3(sourcePosition.x, 0, sourcePosition.z) };
            return Math.Abs(sourcePosition.y) <= maxDistance;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        Vector3 destination;
        bool hasPath;

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120;
        public float stoppingDistance { get; set; }
        public Vector3 velocity { get; private set; }
        public bool pathPending { get; private set; }
        // Reads 0 until the path is found.
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, destination) : 0;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = false;
            pathPending = true;
            return true;
        }

        // Finds the path, a straight line, at its first step; then walks it at its speed until it
        // is within stoppingDistance.
        internal void Move(float deltaTime)
        {
            hasPath |= pathPending;
            pathPending = false;
            float remaining = remainingDistance;
            if (remaining <= stoppingDistance)
            {
                velocity = Vector3.zero;
                return;
            }
            Vector3 step = (destination - transform.position) * (Math.Min(speed * deltaTime, remaining) / remaining);
            transform.position = transform.position + step;
            velocity = step * (1 / deltaTime);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active;

        /// <summary>Raised when a scene is loaded; the host builds the scene's objects in it.</summary>
        public static event Action<Scene> sceneLoaded;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName)
        {
            Engine.Unload();
            active = new Scene { name = sceneName };
            sceneLoaded?.Invoke(active);
        }

        // Loaded at the start of the next frame.
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.pendingLoad = new AsyncOperation(sceneName);
    }
}
