/// <summary>
/// Base for buffs that react to enemy deaths during fights. Applying stores the unit and source,
/// hooks the current FightManager if one exists and re-hooks at every encounter start. Removing
/// unhooks both.
/// </summary>
public abstract class OnEnemyDieBuffEffect : UnitBuffEffect
{
    public const string folder = UnitBuffEffect.folder + "OnEnemyDie/";
    public const int order = -9;

    public abstract class OnEnemyDieInstance<T> : Instance<T> where T : OnEnemyDieBuffEffect
    {
        protected Unit affected;
        protected IUnitBuffSource source;
        public OnEnemyDieInstance(T template) : base(template)
        {
        }

        public override void Apply(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            this.affected = affected;
            this.source = source;
            if (Singleton<FightManager>.has_instance) OnFightStarted();
            GameManager.onEncounterBegin += OnFightStarted;
        }

        public override void Remove(Unit affected, IUnitBuffSource source, IUnitBuffInfo info)
        {
            // Checks has_instance first because outside a fight there may be no FightManager to
            // unhook from.
            if (Singleton<FightManager>.has_instance) FightManager.instance.onEnemyDie -= OnEnemyDie;
            GameManager.onEncounterBegin -= OnFightStarted;
        }

        private void OnFightStarted()
        {
            // Each fight has its own FightManager; removed first so that one is never subscribed
            // twice.
            FightManager.instance.onEnemyDie -= OnEnemyDie;
            FightManager.instance.onEnemyDie += OnEnemyDie;
        }

        /// <summary>
        /// Receives each enemy death while the buff is applied. By then affected and source have
        /// been set.
        /// </summary>
        protected abstract void OnEnemyDie(Enemy enemy);
    }

}
