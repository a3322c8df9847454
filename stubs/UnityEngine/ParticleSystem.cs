// Stand-in for the Unity engine (not the engine): particle systems, their particles and collision events.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        internal float duration = 5f, startSize = 1f, gravityModifier;
        internal bool loop = true, playOnAwake = true;
        internal MinMaxCurve startLifetime = 5f, startSpeed = 5f;
        internal int maxParticles = 1000;
        bool emitting;
        float playTime;
        List<Particle> particles = new List<Particle>();
        List<ParticleCollisionEvent> hits = new List<ParticleCollisionEvent>();

        public MainModule main => new MainModule(this);
        // As in the engine, a system that stopped emitting still plays while its particles live.
        public bool isPlaying => emitting || particles.Count > 0;
        public int particleCount => particles.Count;

        public void Play()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
                if (!ps.emitting && ps.gameObject.activeInHierarchy) { ps.emitting = true; ps.playTime = 0f; }
        }
        public void Stop()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true)) { ps.emitting = false; ps.playTime = 0f; }
        }
        public void Clear()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true)) ps.particles.Clear();
        }

        // Particles live in the system's local space (the engine's default simulation space): they
        // start at its origin, move along its forward axis and follow its transform.
        public void Emit(int count)
        {
            // Unity takes each particle's start position and direction from the shape module,
            // which is a cone by default. Here every particle gets the same position and velocity.
            Vector3 velocity = Vector3.forward * startSpeed.constant;
            float life = startLifetime.constant;
            for (int i = 0; i < count && particles.Count < maxParticles; i++)
                particles.Add(new Particle { position = Vector3.zero, velocity = velocity, remainingLifetime = life });
        }

        public int GetParticles(Particle[] particles)
        {
            int n = Math.Min(particles.Length, this.particles.Count);
            this.particles.CopyTo(0, particles, 0, n);
            return n;
        }
        public void SetParticles(Particle[] particles, int size)
        {
            this.particles = particles.Take(Math.Min(size, maxParticles)).ToList();
        }

        internal override void EngineEnable() { if (playOnAwake && !emitting) { emitting = true; playTime = 0f; } }
        internal override void EngineDisable() { emitting = false; playTime = 0f; particles.Clear(); }
        internal override void EngineUpdate()
        {
            float dt = Time.deltaTime;
            Vector3 gravity = Quaternion.Inverse(transform.rotation) * Physics.gravity;
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                Particle p = particles[i];
                p.remainingLifetime -= dt;
                p.velocity += gravity * gravityModifier * dt;
                p.position += p.velocity * dt;
                if (p.remainingLifetime <= 0f) particles.RemoveAt(i); else particles[i] = p;
            }
            // Playing only advances the clock. Nothing spawns over time, unlike Unity's default
            // emission of ten particles a second, so particles appear only through Emit or
            // SetParticles.
            if (!emitting) return;
            playTime += dt;
            if (playTime < duration) return;
            if (loop && duration > 0f) playTime %= duration;
            else { emitting = false; playTime = duration; }
        }

        // A particle of this system struck `other` (the host's collision): the event is kept for
        // GetCollisionEvents while both sides get OnParticleCollision.
        internal void Hit(Collider other, Vector3 point, Vector3 normal)
        {
            if (!gameObject.activeInHierarchy || !other || !other.gameObject.activeInHierarchy) return;
            GameObject go = other.gameObject;
            hits.Add(new ParticleCollisionEvent { intersection = point, normal = normal, colliderComponent = other, hitObject = go });
            foreach (Component c in gameObject.components.ToList()) Messages.Send(c, "OnParticleCollision", go);
            foreach (Component c in go.components.ToList()) Messages.Send(c, "OnParticleCollision", gameObject);
            hits.RemoveAll(h => ReferenceEquals(h.hitObject, go));
        }
        internal int CollisionEvents(GameObject go, List<ParticleCollisionEvent> events)
        {
            events.Clear();
            events.AddRange(hits.Where(h => ReferenceEquals(h.hitObject, go)));
            return events.Count;
        }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public float duration { get => system.duration; set => system.duration = value; }
            public bool loop { get => system.loop; set => system.loop = value; }
            public bool playOnAwake { get => system.playOnAwake; set => system.playOnAwake = value; }
            public MinMaxCurve startLifetime { get => system.startLifetime; set => system.startLifetime = value; }
            public MinMaxCurve startSpeed { get => system.startSpeed; set => system.startSpeed = value; }
            public float startSizeMultiplier { get => system.startSize; set => system.startSize = value; }
            public MinMaxCurve gravityModifier { get => system.gravityModifier; set => system.gravityModifier = value.constant; }
            public int maxParticles { get => system.maxParticles; set => system.maxParticles = Math.Max(0, value); }
            /// <summary>
            /// This stub always reports Local and has no setter, while Unity's main module lets
            /// simulationSpace be set.
            /// </summary>
            public ParticleSystemSimulationSpace simulationSpace => ParticleSystemSimulationSpace.Local;
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) { this.constant = constant; }
            public float constant { get; set; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct Particle
        {
            /// <summary>
            /// Unity makes remainingLifetime public, but it is internal here. A Particle built by
            /// caller code keeps 0, so after SetParticles it is removed on the next update.
            /// </summary>
            internal float remainingLifetime;
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
        }
    }

    public enum ParticleSystemSimulationSpace { Local, World }

    public struct ParticleCollisionEvent
    {
        internal GameObject hitObject;
        public Vector3 intersection { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Component colliderComponent { get; internal set; }
    }

    public static class ParticlePhysicsExtensions
    {
        public static int GetCollisionEvents(this ParticleSystem ps, GameObject go, List<ParticleCollisionEvent> collisionEvents)
            => ps.CollisionEvents(go, collisionEvents);
    }
}
