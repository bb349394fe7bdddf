/*
 * Plays a coloured particle burst. When the burst ends, it stamps each live particle onto a
 * screen-space image as shrinking squares that drift outward, then destroys the object.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// For gel paint color drops. 
/// </summary>
public class PaintParticles : MonoBehaviour
{
    [SerializeField] private ParticleSystem particles;
    private ParticleSystem.Particle[] active_particles;
    private int size;

    private Color color;

    private void Awake() {
        // The buffer is sized to the first burst's constant count, so GetParticles reads at most
        // that many.
        active_particles = new ParticleSystem.Particle[(int)particles.emission.GetBurst(0).count.constant];
        // The stamp size in pixels is 50 times the particle start size.
        size = (int)(50*particles.main.startSize.constant);
    }

    public void Burst(Enemy enemy, Damage source) {
        color = source.source.color;
        ParticleSystem.MainModule m = particles.main;
        m.startColor = new ParticleSystem.MinMaxGradient(color);
        // Detaching keeps the effect from following its parent after the burst.
        transform.parent = null;
        StartCoroutine(BurstAndPaint(true));
    }

    private IEnumerator BurstAndPaint(bool is_destroyed=false) {
        particles.Play();

        yield return new WaitForSeconds(particles.main.duration);
        
        int count = particles.GetParticles(active_particles);
        for(int i = 0; i < count; i++) {
            StartCoroutine(Paint(active_particles[i], is_destroyed));
        }
    }

    private IEnumerator Paint(ParticleSystem.Particle particle, bool is_destroyed) {
        // The drift runs away from the emitter's centre, along the direction of the particle.
        Vector3 drift_vector = (particle.position-transform.position).normalized;
        int count = 7;
        int size = this.size;
        int drift = 0;
        // Stamps up to seven times, 0.02 s apart. For example, with size 25 the stamps are 25, 21,
        // 18, 15, ... pixels wide, and the offset grows by a fifth of the current size each step:
        // 5, 9, 12, ...
        while(count > 0) {
            Vector2 screen = Camera.main.WorldToScreenPoint(particle.position) + drift_vector*drift;
            Singleton<ImageDrawer>.instance.SetPixels((int)screen.x - size/2, (int)screen.y - size/2, size, size, color);
            yield return new WaitForSeconds(0.02f);
            drift += size/5;
            size -= size/6;
            count--;
        }
        Destroy(gameObject);
    }
}
