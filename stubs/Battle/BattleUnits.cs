// Stand-in for the battle engine's units and buffs (not the real engine): a plain deterministic
// model with the members the hotfix code calls; see BattleField.cs for how a battle runs.
using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;
using Model.TD.Logic.Config;
using Model.TD.Logic.Entity;

namespace Model.TD
{
	/// <summary>When a buff runs: on its adding, each second, on its unit's attack (before the
	/// damage), hit, being hit, death, or its cure of another.</summary>
	public enum MethodTriggerType
	{
		None = 0,
		Add = 1,
		Interval = 2,
		Attack = 3,
		Hit = 4,
		Hurt = 5,
		Dead = 6,
		Cure = 7,
	}

	/// <summary>The kinds of buff the engine itself acts on.</summary>
	public enum BuffType
	{
		None = 0,
		Shield = 1,
		DyingProtect = 2,
		HitSlow = 3,
		Mutiny = 4,
	}

	public enum BaseDamageType
	{
		Physical = 1,
		Magic = 2,
		Real = 3,
	}

	public enum EffectType
	{
		AttrUp = 1,
		AttrDown = 2,
	}

	public enum UcIntAttr
	{
		ATK = 1,
		DEF = 2,
		RES = 3,
	}

	public enum SkillSite
	{
		All = 0,
		Hero = 1,
	}

	public enum UnitAI
	{
		Near = 0,
	}

	public enum SkillSort
	{
		None = 0,
	}

	public enum Camp
	{
		Player = 0,
		Enemy = 1,
	}

	/// <summary>A live value an attribute adds while it is registered.</summary>
	public class PropertyValue
	{
		public Fix64 Value { get; set; }

		public static PropertyValue Create(Fix64 value)
		{
			return new PropertyValue { Value = value };
		}
	}

	/// <summary>Unit ids taken from the field for one use.</summary>
	public class UnitList : List<long>, IDisposable
	{
		public void Dispose()
		{
			Clear();
		}
	}

	/// <summary>Visual effects: a battle on the server only notes them in its log.</summary>
	public static class EffectFactory
	{
		public static void Create(string name, Fix3 position, BaseBattleField battleField)
		{
			if (battleField.EnableLog && !string.IsNullOrEmpty(name))
			{
				battleField.BattleInfo.AddLog($"effect {name} at {position.x}", false);
			}
		}
	}

	public class SkillHelper : SingleComponent<SkillHelper>
	{
		/// <summary>
		/// Orders the ids, nearest to the position first (then by id).
		/// </summary>
		public void SortAI(UnitList ids, UnitAI ai, SkillSort sort, SubUnit from, Fix3 position)
		{
			BaseBattleField field = from?.BattleField;
			if (field == null)
			{
				return;
			}
			List<long> sorted = ids.OrderBy(id => Fix64.Abs(field.GetUnit(id, true).Position.x - position.x)).ThenBy(id => id).ToList();
			ids.Clear();
			ids.AddRange(sorted);
		}
	}
}

namespace Model.TD.Logic.Entity
{
	/// <summary>
	/// A buff on a unit, made from its config; its Last* values are the script's own.
	/// </summary>
	public class BuffData : IDisposable
	{
		public Component Parent { get; set; }
		public bool IsDisposed { get; private set; }
		public long Id { get; set; }
		public UnitBuffConfig Config { get; private set; }
		public string Effect { get; set; }
		public int EffectPlace { get; set; }
		public int MaxCount { get; set; }
		public RefCounter RefCounter { get; } = new RefCounter();
		public Fix64 Value { get; set; }
		public Fix64 DamagePercent { get; set; }
		public int Damage { get; set; }
		public Fix64 Area { get; set; }
		public Fix64 LastTime { get; set; }
		public DData Other { get; private set; }
		public SubUnit Unit { get; set; }
		public SubUnit FromUnit { get; set; }
		public SubUnit TargetUnit { get; set; }
		public BaseBattleField BattleField => Unit?.BattleField;
		public int LastIntValue { get; set; }
		public long LastLongValue { get; set; }
		public Fix64 LastFixValue { get; set; }
		public PropertyValue LastPropertyValue { get; set; }
		public BuffData SonBuffData { get; private set; }
		/// <summary>Seconds added to its time.</summary>
		public Fix64 ExtTaskTime { get; set; }
		/// <summary>Seconds it has run.</summary>
		public Fix64 PassTime { get; set; }

		public static BuffData Create(UnitBuffConfig config)
		{
			return new BuffData
			{
				Config = config,
				MaxCount = config.MaxCount,
				Value = config.Value,
				DamagePercent = config.DamagePercent,
				Area = config.Area,
				LastTime = config.LastTime,
				Other = string.IsNullOrEmpty(config.Other) ? new DData() : new DData(config.Other),
				SonBuffData = config.Son > 0 ? Create(UnitBuffConfigCategory.Instance.Get(config.Son)) : null,
			};
		}

		/// <summary>A fresh copy of a template for one unit.</summary>
		public BuffData Clone()
		{
			BuffData copy = Create(Config);
			copy.Effect = Effect;
			copy.EffectPlace = EffectPlace;
			return copy;
		}

		public int GetSkillKind()
		{
			return Config.SkillKind;
		}

		public void Dispose()
		{
			IsDisposed = true;
		}
	}

	public class RefCounter
	{
		public int RefCount { get; set; } = 1;
	}

	/// <summary>
	/// A unit in a battle.
	/// </summary>
	public class SubUnit
	{
		public long Id { get; set; }
		public int UnitId { get; set; }
		public UnitConfig Config { get; set; }
		public BaseBattleField BattleField { get; set; }
		public int Hp { get; set; }
		public int MaxHp { get; set; }
		public int LastDamage { get; set; }
		public Fix3 Position { get; set; }
		public UnitData UnitData { get; set; }
		public UnitAttr UnitAttr { get; set; }
		public BuffComponent BuffComponent { get; set; }
		public LifeComponent LifeComponent { get; set; }
		public SkillComponent SkillComponent { get; } = new SkillComponent();
		public RefData RefData { get; set; }
		public bool IsDie => Hp <= 0;
		public bool IsEnemy => UnitData.Camp == Camp.Enemy;
		public bool CantSelected => IsDie;
		public bool IsHero => Config.Kind == 1;
		public bool IsArmor => Config.Kind == 2;
		public bool IsGuard => Config.Kind == 3;
		public Fix64 HpPercent => MaxHp <= 0 ? Fix64.New(0) : Fix64.New(Hp) / MaxHp;
		public Camp EnemyCamp => UnitData.RealCamp == Camp.Player ? Camp.Enemy : Camp.Player;
		public TeamData TeamData => BattleField.GetTeam(UnitData.Camp);
		public BattleData BattleData => UnitData.BattleData;

		public string GetName()
		{
			return Config.Name;
		}

		/// <summary>
		/// The damage of pct of its attack on the target, less half the target's defence (or
		/// resistance, for magic; none for real damage), raised by its "RealDamage"; at least 1.
		/// </summary>
		public int GetDamage(long targetId, Fix64 pct, bool crit, long damageType)
		{
			SubUnit target = BattleField.GetUnit(targetId, true);
			int defence = damageType == (long)BaseDamageType.Real ? 0 : damageType == (long)BaseDamageType.Magic ? target.UnitData.Res : target.UnitData.Def;
			Fix64 raw = pct * UnitData.Attack * (FP.Hundred + BattleData.Other.QueryFix64("RealDamage") * 100) / 100;
			return Math.Max(1, raw.int_value - defence / 2);
		}

		/// <summary>
		/// Takes damage and fires the hit triggers; answers what it took.
		/// </summary>
		public int Damage(int damage, bool crit, long fromId, long damageType)
		{
			int real = DamageEx(damage, crit, fromId, damageType);
			SubUnit from = BattleField.GetUnit(fromId, true);
			BattleField.Trigger(from, this, MethodTriggerType.Hit, real, damageType);
			BattleField.Trigger(this, from, MethodTriggerType.Hurt, real, damageType);
			if (IsDie)
			{
				BattleField.Trigger(this, from, MethodTriggerType.Dead, real, damageType);
			}
			return real;
		}

		/// <summary>
		/// Takes damage without the hit triggers: a shield takes it first, dying protection keeps
		/// it at 1; answers what it took.
		/// </summary>
		public int DamageEx(int damage, bool crit, long fromId, long damageType)
		{
			if (IsDie || damage <= 0)
			{
				return 0;
			}
			damage = BuffComponent.Absorb(damage);
			if (damage >= Hp)
			{
				BattleField.Protect(this);
			}
			if (BuffComponent.Exists(BuffType.DyingProtect))
			{
				damage = Math.Min(damage, Hp - 1);
			}
			Hp -= damage;
			LastDamage = damage;
			SubUnit from = BattleField.GetUnit(fromId, true);
			if (from != null && from.UnitData.Camp == Camp.Player && UnitData.Camp == Camp.Enemy)
			{
				BattleField.DamageCount.TotalUnitDamage += damage;
			}
			if (damageType == (long)BaseDamageType.Physical && !IsDie)
			{
				BattleField.Slow(this, from);
			}
			return damage;
		}
	}

	/// <summary>A unit's fighting numbers.</summary>
	public class UnitData
	{
		public SubUnit Unit { get; set; }
		public Camp Camp { get; set; }
		public Camp RealCamp { get; set; }
		public int BaseAttack { get; set; }
		public int BaseDef { get; set; }
		public int BaseRes { get; set; }
		public string ArrowPrefab { get; set; }
		public long MasterID { get; set; }
		public UnitGroups Groups { get; } = new UnitGroups();
		public BattleData BattleData { get; } = new BattleData();
		public HashSet<EffectType> Effects { get; } = new HashSet<EffectType>();

		public int Attack => Stat(BaseAttack, "Atk", UcIntAttr.ATK);
		public int Def => Stat(BaseDef, "Def", UcIntAttr.DEF);
		public int Res => Stat(BaseRes, "Res", UcIntAttr.RES);

		/// <summary>
		/// The base, plus what its attributes add under the name and kind, times 1 + what they add
		/// under name + "Percent".
		/// </summary>
		private int Stat(int value, string name, UcIntAttr kind)
		{
			Fix64 flat = value + Unit.UnitAttr.Sum(name) + Unit.UnitAttr.Sum(kind.ToString()) + Groups.Sum(kind);
			return (flat * (Fix64.New(1) + Unit.UnitAttr.Sum(name + "Percent"))).int_value;
		}

		public void SetEffectType(EffectType type, bool on)
		{
			if (on)
			{
				Effects.Add(type);
			}
			else
			{
				Effects.Remove(type);
			}
		}
	}

	/// <summary>Attribute values by their source key.</summary>
	public class UnitGroups
	{
		private readonly Dictionary<(long, UcIntAttr), int> m_Values = new Dictionary<(long, UcIntAttr), int>();

		public void Refresh(long key, UcIntAttr attr, int value)
		{
			m_Values[(key, attr)] = value;
		}

		public void SetGroupValue(long key, UcIntAttr attr, int value, bool refresh)
		{
			m_Values[(key, attr)] = value;
		}

		public int Sum(UcIntAttr attr)
		{
			return m_Values.Where(kv => kv.Key.Item2 == attr).Sum(kv => kv.Value);
		}
	}

	/// <summary>The live values registered on a unit's attributes, by name.</summary>
	public class UnitAttr
	{
		private readonly List<(string, PropertyValue)> m_Values = new List<(string, PropertyValue)>();

		public void Refresh(string key, PropertyValue value)
		{
			m_Values.Add((key, value));
		}

		public void Refresh(UcIntAttr key, PropertyValue value)
		{
			Refresh(key.ToString(), value);
		}

		public Fix64 Sum(string key)
		{
			Fix64 sum = 0;
			foreach ((string name, PropertyValue value) in m_Values)
			{
				if (name == key)
				{
					sum += value.Value;
				}
			}
			return sum;
		}
	}

	public class RefData
	{
		public bool IsHero { get; set; }
	}

	/// <summary>One side of a battle.</summary>
	public class TeamData
	{
		public List<SubUnit> Units { get; } = new List<SubUnit>();

		public long MaxHp => Units.Sum(u => (long)u.MaxHp);

		/// <summary>The first hero of the side still standing.</summary>
		public SubUnit GetBattleBottom()
		{
			return Units.FirstOrDefault(u => u.IsHero && !u.IsDie);
		}
	}

	public class SkillComponent
	{
		public SkillData MainSkill { get; } = new SkillData();
	}

	/// <summary>The attack: it fires when PassTime reaches CoolTime.</summary>
	public class SkillData
	{
		public Fix64 CoolTime { get; set; }
		public Fix64 PassTime { get; set; }

		public void ResetTime(Fix64 passTime, bool notify)
		{
			PassTime = passTime < 0 ? Fix64.New(0) : passTime;
		}
	}

	public class LifeComponent
	{
		public SubUnit Unit { get; set; }
		public int LastCureSkillKind { get; set; }
		public long LastCureHp { get; set; }

		/// <summary>
		/// Heals up to its max hp and fires the healer's cure trigger; answers what it healed.
		/// </summary>
		public int DoCure(int hp, SubUnit from, string kind, bool crit, int skillKind)
		{
			if (Unit.IsDie || hp <= 0)
			{
				return 0;
			}
			int real = Math.Min(hp, Unit.MaxHp - Unit.Hp);
			Unit.Hp += real;
			LastCureHp = real;
			LastCureSkillKind = skillKind;
			Unit.BattleField.Trigger(from, Unit, MethodTriggerType.Cure, real, 0);
			return real;
		}
	}

	/// <summary>
	/// The buffs on a unit: each runs through the field's buff scripts when it is added, on its
	/// trigger and when it ends.
	/// </summary>
	public class BuffComponent
	{
		public SubUnit Unit { get; set; }
		public List<BuffData> Buffs { get; } = new List<BuffData>();

		/// <summary>
		/// Adds a copy of the template from a unit under the uid, or a stack to the same buff; a
		/// buff its check refuses is not added.
		/// </summary>
		public BuffData AddBuff(BuffData template, SubUnit from, long uid)
		{
			IBuffScript script = BattleMgr.Buffs;
			BuffData same = Buffs.FirstOrDefault(b => b.Config.Id == template.Config.Id);
			if (same != null && same.MaxCount > 1)
			{
				same.RefCounter.RefCount = Math.Min(same.MaxCount, same.RefCounter.RefCount + 1);
				same.PassTime = 0;
				script?.Execute(same, true);
				return same;
			}
			BuffData buff = template.Clone();
			buff.Id = uid;
			buff.Unit = Unit;
			buff.FromUnit = from;
			buff.TargetUnit = from;
			if (script != null && !script.Check(buff))
			{
				return null;
			}
			Buffs.Add(buff);
			if (Unit.BattleField.EnableLog)
			{
				Unit.BattleField.BattleInfo.AddLog($"{Unit.GetName()} + buff {buff.Config.Id}", Unit.IsEnemy);
			}
			if (buff.Config.BuffType == BuffType.Mutiny)
			{
				Unit.UnitData.RealCamp = Unit.EnemyCamp;
			}
			if (buff.Config.Trigger == MethodTriggerType.Add || buff.Config.Trigger == MethodTriggerType.Interval)
			{
				script?.Execute(buff, true);
			}
			return buff;
		}

		public void ReleaseBuff(MethodTriggerType trigger, SubUnit target, int damage, long damageType)
		{
			foreach (BuffData buff in Buffs.Where(b => b.Config.Trigger == trigger).ToList())
			{
				buff.TargetUnit = target;
				buff.Damage = damage;
				BattleMgr.Buffs?.Execute(buff, true);
			}
		}

		/// <summary>
		/// One step of time: interval buffs run each whole second, and a buff whose time is out ends.
		/// </summary>
		public void Update(Fix64 step)
		{
			foreach (BuffData buff in Buffs.ToList())
			{
				if (buff.IsDisposed)
				{
					continue;
				}
				Fix64 before = buff.PassTime;
				buff.PassTime += step;
				if (buff.Config.Trigger == MethodTriggerType.Interval && buff.PassTime.int_value > before.int_value)
				{
					BattleMgr.Buffs?.Execute(buff, true);
				}
				if (buff.LastTime > 0 && buff.PassTime >= buff.LastTime + buff.ExtTaskTime)
				{
					Remove(buff);
				}
			}
		}

		private void Remove(BuffData buff)
		{
			if (!Buffs.Remove(buff))
			{
				return;
			}
			if (buff.Config.BuffType == BuffType.Mutiny)
			{
				Unit.UnitData.RealCamp = Unit.UnitData.Camp;
			}
			BattleMgr.Buffs?.Execute(buff, false);
			buff.Dispose();
		}

		/// <summary>
		/// What a shield takes of the damage (its Value percent of the unit's max hp in all);
		/// answers the rest.
		/// </summary>
		public int Absorb(int damage)
		{
			BuffData shield = Buffs.FirstOrDefault(b => b.Config.BuffType == BuffType.Shield);
			if (shield == null)
			{
				return damage;
			}
			int capacity = (shield.Value * Unit.MaxHp / 100).int_value - shield.LastIntValue;
			int taken = Math.Min(capacity, damage);
			shield.LastIntValue += taken;
			if (taken >= capacity)
			{
				Remove(shield);
			}
			return damage - taken;
		}

		public bool Exists(BuffType type)
		{
			return Buffs.Any(b => b.Config.BuffType == type);
		}

		public void RemoveBuffByRefId(int refId)
		{
			Buffs.Where(b => b.Config.RefId == refId).ToList().ForEach(Remove);
		}

		/// <summary>The buff of the uid, or else of that config id.</summary>
		public BuffData GetBuff(long uid)
		{
			return Buffs.FirstOrDefault(b => b.Id == uid) ?? Buffs.FirstOrDefault(b => b.Config.Id == uid);
		}

		public void RemoveBuffByType(BuffType type)
		{
			Buffs.Where(b => b.Config.BuffType == type).ToList().ForEach(Remove);
		}

		public void RemoveBuff(int configId)
		{
			Buffs.Where(b => b.Config.Id == configId).ToList().ForEach(Remove);
		}

		public bool ExistBuff(int configId)
		{
			return Buffs.Any(b => b.Config.Id == configId);
		}
	}
}
