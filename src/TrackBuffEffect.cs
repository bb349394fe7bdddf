using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(menuName = "Buffs/Effects/Enemy/Track")]
public class TrackBuffEffect : EnemyBuffEffect
{
    /// <summary>
    /// The dictionary lives on the shared asset and is reset when the asset is enabled. Each count
    /// is the number of active instances tracking that enemy.
    /// </summary>
    private Dictionary<Enemy, int> tracked;

    public override Instance GetInstance()
    {
        return new TrackBuffInstance(this);
    }

    private void OnEnable()
    {
        tracked = new Dictionary<Enemy, int>();
    }

    private void AddEnemy(Enemy enemy)
    {
        if(tracked.ContainsKey(enemy))
        {
            tracked[enemy]++;
        } else
        {
            tracked.Add(enemy, 1);
        }
    }

    // Tracked enemies maintains a counter, just in case multiple instances of the
    // buff are applied, and the enemy is tracked for 2 active buffs.
    // This way, the buff only leaves the enemy once all instances of this buff
    // have been removed.
    private void RemoveEnemy(Enemy enemy)
    {
        // Unknown enemies are ignored, so a second removal after death does nothing.
        if (tracked.ContainsKey(enemy))
        {
            tracked[enemy]--;
            if (tracked[enemy] == 0)
            {
                tracked.Remove(enemy);
            }
        }
    }

    /// <summary>
    /// Returns a copy, so callers can iterate while tracking changes.
    /// </summary>
    public List<Enemy> GetEnemies()
    {
        return new List<Enemy>(tracked.Keys.Where(e => e && e.is_active));
    }

    public class TrackBuffInstance : Instance<TrackBuffEffect>
    {
        /// <summary>
        /// Whether this instance's enemy is counted, so that only a counted one is taken off.
        /// </summary>
        private bool is_counted;

        public TrackBuffInstance(TrackBuffEffect effect) : base(effect)
        {
        }

        public override void Apply(IEnemyBuffSource source, Enemy enemy, IEnemyBuffInfo info)
        {
            // An inactive enemy is neither counted nor subscribed.
            if (enemy.is_active)
            {
                is_counted = true;
                template.AddEnemy(enemy);
                enemy.onDie += OnDie;
            }
        }

        public override void Remove(IEnemyBuffSource source, Enemy enemy, IEnemyBuffInfo info)
        {
            enemy.onDie -= OnDie;
            if (is_counted) template.RemoveEnemy(enemy);
            is_counted = false;
        }

        private void OnDie(Enemy enemy, Damage damage)
        {
            if (is_counted) template.RemoveEnemy(enemy);
            is_counted = false;
        }
    }
}
