// Stand-in for the Unity engine: physics colliders, rendering, animation, particles and sprites, kept as plain state.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger { get; set; }
    }

    public class SphereCollider : Collider
    {
        // Radius 0.5, scaled by the transform.
        internal float worldRadius => 0.5f * transform.localScale.x;
    }

    public class MeshRenderer : Component
    {
        public Material material { get; set; } = new Material();
    }

    public class Material : Object
    {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
    }

    public class Sprite : Object { }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public class ParticleSystem : Component
    {
        MinMaxGradient color = new Color(1, 1, 1, 1);

        public MainModule main => new MainModule(this);
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public MinMaxGradient startColor { get => system.color; set => system.color = value; }
        }

        public struct MinMaxGradient
        {
            public Color color;
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient { color = color };
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = new Color(1, 1, 1, 1);
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Text : Behaviour
    {
        public string text { get; set; }
    }
}
