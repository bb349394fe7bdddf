/*
 * Concrete serializable UnityEvent subclasses with fixed argument types, which the Unity inspector
 * can show and wire, unlike the generic UnityEvent types themselves.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class EnemyEvent : UnityEvent<Enemy> { }

[Serializable]
public class TowerEvent : UnityEvent<Tower> { }

[Serializable]
public class ColorEvent : UnityEvent<Color> { }

[Serializable]
public class UnitEvent : UnityEvent<Unit> { }

[Serializable]
public class WaveEvent : UnityEvent<FightSpawnInfo, Wave, int> { }
[Serializable]
public class EnemyCountChangeEvent : UnityEvent<int> { }

[Serializable]
public class FloatChangeEvent: UnityEvent<float> { }
