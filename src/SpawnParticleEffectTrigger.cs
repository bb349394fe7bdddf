/*
 * Asset that spawns a copy of one particle prefab for several kinds of events: an ability at a
 * position, a buff on a tower or an enemy, or a tower itself. Each overload sets colour or looping
 * before playing.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Triggers/Particles")]
public class SpawnParticleEffectTrigger : ScriptableObject
{
    [SerializeField]
    private ParticleSystem particles_prefab;

    public void Trigger(AbilityInstance info)
    {
        ParticleSystem particles = Instantiate(particles_prefab, info.position, Quaternion.identity);
        ParticleSystem.MainModule main = particles.main;
        main.startColor = info.color;
        particles.Play();
    }

    public void Trigger(IUnitBuffInfo info, bool is_new)
    {
        // Parented to the affected unit's tower transform, so the effect moves with that tower.
        ParticleSystem particles = Instantiate(particles_prefab, (Singleton<FightManager>.instance.GetTowerIfSpawned(info.affected)).transform);
        ParticleSystem.MainModule main = particles.main;
        // A zero duration makes the system loop instead of running for a set time.
        if (info.duration == 0)
            main.loop = true;
        else
            main.duration = info.duration;
        main.startColor = info.source.unit.color;
        particles.Play();
    }

    public void Trigger(IEnemyBuffInfo info, bool is_new)
    {
        ParticleSystem particles = Instantiate(particles_prefab, info.affected.transform);
        ParticleSystem.MainModule main = particles.main;
        if (info.duration == 0)
        {
            main.loop = true;
            // Looping enemy effects are destroyed when the buff's onRemove fires.
            info.onRemove += ()=> Destroy(particles.gameObject);
        }
        else
            main.duration = info.duration;
        main.startColor = info.source.color;
        particles.Play();
    }

    public void Trigger(Tower tower)
    {
        ParticleSystem particles = Instantiate(particles_prefab, tower.transform);
        ParticleSystem.MainModule main = particles.main;
        // Tower effects always loop, and their colour is left as in the prefab.
        main.loop = true;

        particles.Play();
    }
}
