// Stand-in for the Unity engine (UnityEngine): audio (state only, no sound) and the physics data the game reads.
namespace UnityEngine
{
    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class PhysicMaterial : Object { }

    public class Collider : Component
    {
        PhysicMaterial mat;
        bool instanced;
        /// <summary>As Unity: reading gives this collider's own copy, named "… (Instance)".</summary>
        public PhysicMaterial material
        {
            get
            {
                if (mat != null && !instanced) { mat = new PhysicMaterial { name = mat.name + " (Instance)" }; instanced = true; }
                return mat;
            }
            set { mat = value; instanced = false; }
        }
    }

    public class Collision
    {
        public Collider collider { get; set; }
        public GameObject gameObject => collider?.gameObject;
        public Transform transform => collider?.transform;
    }
}
