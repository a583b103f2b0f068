// Stands in for the Unity engine: the rigid body, particle systems and sounds of a rocket. It does
// not render or play audio; each sound and particle system that starts is printed.
using System.Linq;

namespace UnityEngine
{
    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePosition = 14,
        FreezeRotation = 112,
    }

    // Mass 1, no gravity and no collisions.
    public sealed class Rigidbody : Component
    {
        Vector3 force;

        public Vector3 velocity { get; set; }
        public RigidbodyConstraints constraints { get; set; }

        // As ForceMode.Force: applied over Unity's fixed step of 0.02 s at the next physics step.
        public void AddForce(Vector3 force) => this.force += force;

        internal void Step(float deltaTime)
        {
            // Unlike Unity, which integrates physics at its fixed step, this runs once per engine
            // frame: the force's velocity change uses 0.02 s, while the movement uses the frame's
            // deltaTime.
            velocity += force * 0.02f;
            force = Vector3.zero;
            if (!constraints.HasFlag(RigidbodyConstraints.FreezePosition))
                transform.position += velocity * deltaTime;
        }
    }

    public sealed class ParticleSystem : Component
    {
        MinMaxCurve speed, lifetime;
        float sizeMultiplier = 1f;
        MinMaxGradient colour = new Color(1f, 1f, 1f, 1f), colourOverLifetime;

        public bool isPlaying { get; private set; }
        public MainModule main => new MainModule(this);
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);

        public void Play()
        {
            // Play and Stop only set isPlaying and print a line; unlike Unity, no particle is ever
            // emitted.
            isPlaying = true;
            Report("plays");
        }

        public void Stop()
        {
            isPlaying = false;
            Report("stops");
        }

        void Report(string what)
        {
            string gradient = colourOverLifetime.gradient == null ? "" : ", over its lifetime " + string.Join(" to ", colourOverLifetime.gradient.colorKeys.Select(key => key.color));
            Engine.Print($"particles {gameObject.parent?.name}/{gameObject.name} {what}, start colour {colour.color}{gradient}");
        }

        // The modules read and write through to their particle system, as Unity's do.
        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) => this.system = system;

            public MinMaxCurve startSpeed { get => system.speed; set => system.speed = value; }
            public MinMaxCurve startLifetime { get => system.lifetime; set => system.lifetime = value; }
            public float startSizeMultiplier { get => system.sizeMultiplier; set => system.sizeMultiplier = value; }
            public MinMaxGradient startColor { get => system.colour; set => system.colour = value; }
        }

        public struct ColorOverLifetimeModule
        {
            readonly ParticleSystem system;

            internal ColorOverLifetimeModule(ParticleSystem system) => this.system = system;

            public MinMaxGradient color { get => system.colourOverLifetime; set => system.colourOverLifetime = value; }
        }

        public struct MinMaxCurve
        {
            public float constantMin, constantMax;

            public MinMaxCurve(float min, float max)
            {
                constantMin = min;
                constantMax = max;
            }
        }

        public struct MinMaxGradient
        {
            public Color color;
            public Gradient gradient;

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient { color = color };
            public static implicit operator MinMaxGradient(Gradient gradient) => new MinMaxGradient { gradient = gradient };
        }
    }

    public sealed class Gradient
    {
        public GradientColorKey[] colorKeys { get; private set; } = new GradientColorKey[0];
        public GradientAlphaKey[] alphaKeys { get; private set; } = new GradientAlphaKey[0];

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color color, float time)
        {
            this.color = color;
            this.time = time;
        }
    }

    public struct GradientAlphaKey
    {
        public float alpha, time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    // A blank placeholder: a clip with a name and no sound.
    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioSource : Component
    {
        public AudioClip clip { get; set; }
        public float pitch { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // Unlike Unity, where isPlaying turns false once the clip ends, it stays true here
            // after the first Play, and nothing is heard.
            isPlaying = true;
            Engine.Print($"sound {clip?.name} of {gameObject.parent?.name} at pitch {pitch:F2}");
        }
    }
}
