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
            // The buffer is sized from the first system only, so systems with a higher
            // maxParticles get truncated to this count.
            particles = new ParticleSystem.Particle[particleSystems[0].main.maxParticles];
        }
    }

    void Update()
    {
        foreach (var ps in particleSystems)
        {
            if (ps == null) continue;

            int numParticles = ps.GetParticles(particles);

            for (int i = 0; i < numParticles; i++)
            {
                RaycastHit hit;
                // Particles with nothing below them within the mask keep moving unchanged.
                if (Physics.Raycast(particles[i].position, Vector3.down, out hit, Mathf.Infinity, collisionMask))
                {
                    particles[i].position = hit.point;
                    particles[i].velocity = Vector3.zero;
                }
            }

            ps.SetParticles(particles, numParticles);
        }
    }
}
