using UnityEngine;

/// <summary>
/// Pulls the particles of the particle system on the same object towards a target, so each one
/// reaches the target at the end of its life.
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class ImplodingEmitter : MonoBehaviour
{
    public Transform targetPos;

    private ParticleSystem system;
    private ParticleSystem.Particle[] particles;

    private void LateUpdate()
    {
        if (targetPos == null)
        {
            return;
        }

        if (system == null)
        {
            system = GetComponent<ParticleSystem>();
        }

        int maxParticles = system.main.maxParticles;
        if (particles == null || particles.Length < maxParticles)
        {
            particles = new ParticleSystem.Particle[maxParticles];
        }

        int count = system.GetParticles(particles);
        Vector3 target = targetPos.position;
        for (int i = 0; i < count; i++)
        {
            // Moves the share of the remaining way that this frame takes of the remaining life.
            float remaining = particles[i].remainingLifetime;
            float share = remaining > Time.deltaTime ? Time.deltaTime / remaining : 1f;
            particles[i].position = Vector3.Lerp(particles[i].position, target, share);
        }

        system.SetParticles(particles, count);
    }
}
