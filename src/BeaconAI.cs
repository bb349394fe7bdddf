/*
 * Places this beacon on a random unbuilt open tile and activates one buff picked at random from
 * the serialized list. The unit half of the buff is applied once, at activation, to every tower
 * within range. The enemy half is applied to each enemy the collector reports entering and is
 * removed when that enemy leaves. Every id returned by a buff controller is stored so that Clear
 * can undo the buffs. Clear runs on death and on disable, and it also frees the tile.
 */
using System.Collections.Generic;
using UnityEngine;

using MapTile = Map.Tile;

public class BeaconAI : MonoBehaviour {
	/// <summary>
	/// Pairs an optional enemy controller and an optional unit controller with the tint and icon
	/// shown on the beacon. Either controller may be left unset.
	/// </summary>
	[System.Serializable]
	private class Buff {
		[SerializeField]
		private EnemyBuffController enemy_buff_controller;
		[SerializeField]
		private UnitBuffController unit_buff_controller;
		[SerializeField]
		private Sprite _icon;
		[SerializeField]
		private Color _color;

		public Sprite icon => _icon;
		public EnemyBuffController enemy => enemy_buff_controller;
		public UnitBuffController unit => unit_buff_controller;
		public Color color => _color;
	}
	
	[SerializeField]
	private Enemy enemy;
	[SerializeField]
	private List<Buff> buffs;
	[SerializeField]
	private float range;
	[SerializeField]
	private SpriteRenderer effect;
	[SerializeField]
	private SpriteRenderer icon;
	[SerializeField]
	private BuffTargetCollector collector;

	private Buff active_buff;
	private MapTile tile;
	private Dictionary<Enemy, int> buff_ids;
	private List<int> unit_buff_ids = new List<int>();

	private void Awake() {
		buff_ids = new Dictionary<Enemy, int>();
	}

	private void Start() {
		tile = Singleton<FightManager>.instance.map.GetUnbuiltTilesOfType(MapTile.Type.Open).GetRandom();
		// Centres the beacon on its tile: a tile at (3,5) gives the position (3.5,5.5).
		transform.position = (Vector2)tile.position + Vector2.one / 2;
		// Marks the tile as built on so it is no longer returned as unbuilt. RemoveBuilding in
		// Clear undoes this.
		tile.PlaceBuilding(false);
        ActivateBuff(buffs.GetRandom());
		enemy.onDie += OnDie;
	}

	private void ActivateBuff(Buff buff) {
		// Only the first activation takes effect, so the buff chosen in Start stays for the
		// beacon's lifetime.
		if(active_buff != null) {
			return;
		}
		active_buff = buff;
		// Only the RGB channels are replaced; the effect keeps its own alpha.
		effect.color = new Color(buff.color.r, buff.color.g, buff.color.b, effect.color.a); 
		icon.sprite = buff.icon;
		icon.color = buff.color;
		if(active_buff.unit) {
			// Towers are gathered once here, so a tower built in range later never receives the
			// unit buff.
			foreach(Tower t in Utilities.GetTowersWithinRange(transform.position, range)) {
				unit_buff_ids.Add(active_buff.unit.Apply(t.unit, GameManager.world));
			}
		}

		if(active_buff.enemy) {
			collector.onEnter += OnEnter;
			collector.onLeave += OnLeave;
		}
	}

	private void OnDie(Enemy enemy, Damage damage) {
		Clear();
	}

	private void OnEnter(Enemy e) {
		int id = active_buff.enemy.Apply(e, GameManager.world);
		// Dictionary.Add throws if the same enemy is reported entering twice without a leave in
		// between.
		buff_ids.Add(e, id);
	}

	private void OnLeave(Enemy e) {
		// Inactive enemies keep their id entry here; Clear removes this beacon's buffs.
		if(!e.is_active) return;

		active_buff.enemy.Remove(buff_ids[e]);
		buff_ids.Remove(e);
	}

	private void OnDisable() {
		Clear();
	}

	private void Clear() {
		foreach(int id in unit_buff_ids) active_buff.unit.Remove(id);
		foreach(int id in buff_ids.Values) active_buff.enemy.Remove(id);
		tile.RemoveBuilding();
	}
}
