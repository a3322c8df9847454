using UnityEngine;

/// <summary>
/// Each frame, snaps every live particle down onto the first surface below it and stops it.
/// </summary>
public class ParticleAttachment : MonoBehaviour
{
    public ParticleSystem[] particleSystems; // Массив для хранения нескольких систем частиц
    public LayerMask collisionMask; // Слой для проверки коллизий

    private ParticleSystem.Particle[] particles; // Массив для хранения частиц

    void Start()
    {
        if (particleSystems.Length > 0)
        {
            // Sized from the first system; Update grows it for a system with a higher
            // maxParticles, so none is truncated.
            particles = new ParticleSystem.Particle[particleSystems[0].main.maxParticles];
        }
    }

    void Update()
    {
        foreach (var ps in particleSystems)
        {
            if (ps == null) continue;

            if (particles.Length < ps.main.maxParticles)
                particles = new ParticleSystem.Particle[ps.main.maxParticles];
            int numParticles = ps.GetParticles(particles);
            // Positions of a local-space system are relative to its transform, while rays work in
            // world space.
            bool local = ps.main.simulationSpace == ParticleSystemSimulationSpace.Local;

            for (int i = 0; i < numParticles; i++)
            {
                RaycastHit hit;
                Vector3 position = local ? ps.transform.TransformPoint(particles[i].position) : particles[i].position;
                // Particles with nothing below them within the mask keep moving unchanged.
                if (Physics.Raycast(position, Vector3.down, out hit, Mathf.Infinity, collisionMask))
                {
                    particles[i].position = local ? ps.transform.InverseTransformPoint(hit.point) : hit.point;
                    particles[i].velocity = Vector3.zero;
                }
            }

            ps.SetParticles(particles, numParticles);
        }
    }
}
