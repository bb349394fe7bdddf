/*
 * These are concrete, serializable subclasses of the generic UnityEvent, one per argument
 * signature used in combat. They let events with typed arguments be serialized and wired up in the
 * Unity inspector. Listeners receive the exact argument types declared here.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable] public class Vector3ChangeEvent : UnityEvent<Vector3> { }
[System.Serializable] public class StringEvent : UnityEvent<string> { }
[System.Serializable] public class AlignmentEvent : UnityEvent<Alignment> { }
[System.Serializable] public class AttackEvent : UnityEvent<Tower> { }
[System.Serializable] public class AttackEnemyEvent : UnityEvent<Tower, Enemy> { }
/// <summary>
/// This event carries a Vector2 in the slot where AttackEnemyEvent carries a Tower.
/// </summary>
[System.Serializable] public class AnonymousAttackEnemyEvent : UnityEvent<Vector2, Enemy> { }
[System.Serializable] public class AttackPositionEvent : UnityEvent<Tower, Vector2> { }
/// <summary>
/// The list is exposed as IReadOnlyList, so listeners cannot add or remove enemies through it.
/// </summary>
[System.Serializable] public class AttackEnemiesEvent : UnityEvent<Tower, IReadOnlyList<Enemy>> { }
[System.Serializable] public class LineEvent : UnityEvent<Vector2, Vector2> { }
[System.Serializable] public class IntEvent : UnityEvent<int> { }
[System.Serializable] public class EnemyDieEvent : UnityEvent<Enemy, Damage> { }
[System.Serializable] public class FightEvent : UnityEvent<FightInfo> {}
[System.Serializable] public class UseAbilityEvent : UnityEvent<AbilityInstance> { }
[System.Serializable] public class ApplyUnitBuffEvent : UnityEvent<IUnitBuffInfo, bool> { }
[System.Serializable] public class ApplyEnemyBuffEvent : UnityEvent<IEnemyBuffInfo, bool> { }
[System.Serializable] public class GameHistoryEvent : UnityEvent<GameHistory> { }
