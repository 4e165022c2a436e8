// Stand-in for Unity's UI, AI (navigation) and scene-management modules, which do not run here:
// only the members that the scripts in src/ call.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.black;
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
    }
}

namespace UnityEngine.AI
{
    /// <summary>Moves straight to its destination at speed units per second, facing its way.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        public float remainingDistance => destination == null ? 0 : Vector3.Distance(transform.position, destination.Value);

        internal void Move(float dt)
        {
            if (destination == null) return;
            var way = destination.Value - transform.position;
            float left = way.magnitude;
            if (left < 1e-4f) return;
            transform.rotation = Quaternion.LookRotation(way);
            transform.position += way * (System.Math.Min(speed * dt, left) / left);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    /// <summary>A load takes effect at the end of the frame: the host's builder lays the scene anew.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string name) => Engine.pending = name;
        public static Scene GetActiveScene() => new Scene { name = Engine.scene };
    }
}
