// Stand-in for the battle engine (not the real engine): BattleMgr builds a field from a stored
// battle and the field runs it in steps of 0.1 s, deterministic for its seed. Each unit attacks
// when its cooldown is up: a target of the other side picked with the field's seeded random
// (those its FightComponent checks prefer first), for its attack less half the target's defence.
// The buff triggers go through BattleMgr.Buffs (the hotfix BuffHelper). Guards start with the
// shared shield, a hero's first lethal hit gives the dying protection, a physical hit slows, and
// a unit whose config says Mutiny turns the monsters it hits. The enemy comes in its level's
// waves; the battle is won when the last wave falls and lost when the player's side falls or at
// 90 s.
using System;
using ETModel;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Model.TD;
using Model.TD.Logic.Config;
using Model.TD.Logic.Entity;

namespace ETModel
{
	public enum BattleState
	{
		None = 0,
		Running = 1,
		WinOver = 2,
		LoseOver = 3,
	}

	/// <summary>What the engine asks of the buff scripts (the hotfix BuffHelper).</summary>
	public interface IBuffScript
	{
		void ReleaseBuff(BaseBattleField battleField, long unitId, long targetUnitId, MethodTriggerType triggerType, int damage, long damageType);

		/// <summary>Runs the buff's method (isAdd false when it ends).</summary>
		void Execute(BuffData buffData, bool isAdd);

		/// <summary>Whether the buff may be added.</summary>
		bool Check(BuffData buffData);

		void AddBuff(BuffData template, SubUnit target, SubUnit fromUnit, bool check);

		BuffData GetShield();

		BuffData DyingProtect { get; }

		BuffData HitSlow { get; }

		bool AddMutiny(SubUnit target, SubUnit fromUnit);
	}

	/// <summary>
	/// The running battles of this process.
	/// </summary>
	public class BattleMgr : SingleEntity<BattleMgr>
	{
		/// <summary>The battle logic's version.</summary>
		public static long FVersion = 1;

		public static IBuffScript Buffs { get; set; }

		private readonly ConcurrentDictionary<long, BaseBattleField> m_Battles = new ConcurrentDictionary<long, BaseBattleField>();

		public BattleProcess BattleProcess { get; }

		public BattleMgr()
		{
			BattleProcess = new BattleProcess(this);
		}

		public int GetBattleCount()
		{
			return m_Battles.Count;
		}

		public void AddBattle(BaseBattleField battleField)
		{
			m_Battles[battleField.BattleId] = battleField;
		}

		public void RemoveBattle(long battleId)
		{
			m_Battles.TryRemove(battleId, out _);
		}
	}

	public class BattleProcess
	{
		private readonly BattleMgr m_Mgr;

		public BattleProcess(BattleMgr mgr)
		{
			m_Mgr = mgr;
		}

		/// <summary>
		/// A field for a stored battle: "type", "seed", "chapter", "lv", the player's "team" (units
		/// {IID, UnitId, and the Hp, Atk, Def, Res they add}) and "shape"; the level's waves come
		/// at the Start.
		/// </summary>
		public BaseBattleField AnalyzeFullData(DData args, int index, bool isCheck, bool isServer)
		{
			BattleType type = (BattleType)args.QueryInt("type");
			BaseBattleField field = type switch
			{
				BattleType.DailyBoss => new DailyBossBattleField(),
				BattleType.ThemeBoss => new ThemeBossBattleField(),
				BattleType.TrialTowerSingle or BattleType.TrialTowerAll => new TrialTowerSingleBattleField(),
				_ => new BaseBattleField(),
			};
			field.Init(type, args);
			m_Mgr.AddBattle(field);
			return field;
		}
	}

	public class FrameTimer
	{
		public long FixedMSTime { get; set; }
		public Fix64 FixedTime => Fix64.New((int)FixedMSTime) / 1000;
	}

	/// <summary>The ids a battle hands out (buff uids), apart from every config id.</summary>
	public class BattleIdGenerater
	{
		private long m_Last = 1L << 40;

		public long Get()
		{
			return ++m_Last;
		}
	}

	public class DamageCount
	{
		/// <summary>What the player's side dealt to the enemy.</summary>
		public long TotalUnitDamage { get; set; }

		public long GetTotalUnitDamage()
		{
			return TotalUnitDamage;
		}
	}

	public class PlayerTeam
	{
		public int Shape { get; set; }
	}

	public class BattleInfo
	{
		private readonly BaseBattleField m_Field;
		private readonly List<string> m_Logs = new List<string>();
		private readonly DData m_PlayerData = new DData();
		private readonly DData m_EnemyData = new DData();

		public DData Other { get; } = new DData();
		public int Chapter { get; set; }
		public int Level { get; set; }
		public bool IsDisposed { get; set; }
		public Action EndAction { get; set; }
		public bool IsTimeOut { get; set; }

		public BattleInfo(BaseBattleField field)
		{
			m_Field = field;
		}

		public void AddLog(string line, bool isEnemy)
		{
			m_Logs.Add((isEnemy ? "E " : "P ") + line);
		}

		/// <summary>The side's values its buffs share.</summary>
		public DData GetData(bool isEnemy)
		{
			return isEnemy ? m_EnemyData : m_PlayerData;
		}

		/// <summary>
		/// The battle as the client replays it: its kind, seed, level, length, damage, the units
		/// left standing with their hp and, with EnableLog, its log lines.
		/// </summary>
		public DData GetFullLog()
		{
			DData log = new DData("type", (int)m_Field.BattleType, "seed", m_Field.Seed, "chapter", Chapter, "lv", Level);
			log.SetLong("time", m_Field.FrameTimer.FixedMSTime);
			log.SetLong("damage", m_Field.DamageCount.TotalUnitDamage);
			log.SetData("hp", m_Field.GetTeamCache(false));
			log.SetData("ehp", m_Field.GetTeamCache(true));
			log.SetData("Other", Other);
			// How far the battle got: the wave it ended in (from 1) and that wave's enemy, first as a
			// whole, then unit by unit, each {MaxHp, HpP: the share of its hp left}.
			List<SubUnit> wave = m_Field.WaveUnits;
			DData enemy = new DData("wave", HpShare(wave.Sum(u => u.MaxHp), wave.Sum(u => Math.Max(0, u.Hp))));
			foreach (SubUnit unit in wave)
			{
				enemy.SetData(unit.Id.ToString(), HpShare(unit.MaxHp, Math.Max(0, unit.Hp)));
			}
			log.SetData("fill", new DData("overwave", m_Field.Wave + 1, "eteamcacheEnd", enemy));
			if (m_Logs.Count > 0)
			{
				log.Set("log", m_Logs.ToList());
			}
			return log;
		}

		private static DData HpShare(int maxHp, int hp)
		{
			return new DData("MaxHp", maxHp, "HpP", maxHp > 0 ? Fix64.New(hp) / maxHp : Fix64.New(0));
		}
	}

	/// <summary>
	/// Keeps each unit's preferred targets: a target that passes one of its checks is taken first.
	/// </summary>
	public class FightComponent
	{
		private readonly Dictionary<(long, long), Func<long, bool>> m_Checks = new Dictionary<(long, long), Func<long, bool>>();

		public void UpdateUnitCheck(SubUnit unit, bool isAdd, long key, Func<long, bool> check)
		{
			if (isAdd)
			{
				m_Checks[(unit.Id, key)] = check;
			}
			else
			{
				m_Checks.Remove((unit.Id, key));
			}
		}

		public bool Prefers(SubUnit unit, long targetId)
		{
			return m_Checks.Any(kv => kv.Key.Item1 == unit.Id && kv.Value(targetId));
		}
	}

	public class BattleUnit
	{
		private readonly BaseBattleField m_Field;

		public BattleUnit(BaseBattleField field)
		{
			m_Field = field;
		}

		/// <summary>The standing units of a camp (heroes only for SkillSite.Hero), by id.</summary>
		public UnitList GetUnitBySkillSite(Camp camp, SkillSite site, SubUnit self)
		{
			UnitList list = new UnitList();
			list.AddRange(m_Field.Units.Where(u => !u.IsDie && u.UnitData.RealCamp == camp && (site == SkillSite.All || u.IsHero)).Select(u => u.Id));
			return list;
		}
	}

	public class BaseBattleField
	{
		/// <summary>Battle time, in ms, after which the player's side has lost.</summary>
		public const long MaxTime = 90000;
		public static readonly Fix64 Step = Fix64.New(1) / 10;

		private readonly TeamData[] m_Teams = { new TeamData(), new TeamData() };
		private int[][] m_Waves;
		/// <summary>Monsters' ids, apart from the players' unit ids.</summary>
		private long m_NextUnitId = 1L << 48;

		public long BattleId { get; } = IdGenerater.GenerateId();
		public BattleType BattleType { get; private set; }
		public long Seed { get; private set; }
		public RandomX Random { get; private set; }
		public BattleState State { get; set; }
		public bool IsWin => State == BattleState.WinOver;
		public bool IsDisposed { get; set; }
		public bool EnableLog => GlobalConstant.PrintBattleLog;
		public BattleInfo BattleInfo { get; }
		public DamageCount DamageCount { get; } = new DamageCount();
		public FrameTimer FrameTimer { get; } = new FrameTimer();
		public BattleIdGenerater IDGenerater { get; } = new BattleIdGenerater();
		public FightComponent FightComponent { get; } = new FightComponent();
		public BattleUnit BattleUnit { get; }
		public PlayerTeam PlayerTeam { get; } = new PlayerTeam();
		public List<SubUnit> Units { get; } = new List<SubUnit>();
		/// <summary>The enemy wave now fighting, from 0.</summary>
		public int Wave { get; private set; }
		public int WaveCount => m_Waves?.Length ?? 0;
		/// <summary>The enemy units of the wave now fighting.</summary>
		public List<SubUnit> WaveUnits { get; } = new List<SubUnit>();

		public BaseBattleField()
		{
			BattleInfo = new BattleInfo(this);
			BattleUnit = new BattleUnit(this);
		}

		public void Init(BattleType type, DData args)
		{
			BattleType = type;
			Seed = args.QueryLong("seed");
			Random = new RandomX((int)(Seed ^ (Seed >> 32)));
			BattleInfo.Chapter = args.QueryInt("chapter");
			BattleInfo.Level = args.QueryInt("lv");
			PlayerTeam.Shape = args.QueryInt("shape");
			foreach (DData unit in args.QueryDataList("team") ?? new List<DData>())
			{
				AddUnit(Camp.Player, unit);
			}
		}

		/// <summary>
		/// Starts the battle at a level: the waves of the BattleLevelConfig row of the chapter and
		/// level come; a level past the chapter's last row fights that row.
		/// </summary>
		public void Start(int lv)
		{
			BattleInfo.Level = lv;
			int id = BattleInfo.Chapter * 1000 + lv;
			BattleLevelConfig config = BattleLevelConfigCategory.Instance.Get(id)
				?? BattleLevelConfigCategory.Instance.Values.Where(c => c.Id / 1000 == BattleInfo.Chapter && c.Id < id).MaxBy(c => c.Id);
			m_Waves = config?.Waves ?? throw new Exception($"no level {BattleInfo.Chapter}-{lv}");
			SpawnWave();
			State = BattleState.Running;
		}

		private void SpawnWave()
		{
			WaveUnits.Clear();
			foreach (int unitId in m_Waves[Wave])
			{
				WaveUnits.Add(AddUnit(Camp.Enemy, new DData("UnitId", unitId)));
			}
		}

		private SubUnit AddUnit(Camp camp, DData data)
		{
			UnitConfig config = UnitConfigCategory.Instance.Get(data.QueryInt("UnitId")) ?? throw new Exception($"no unit {data.QueryInt("UnitId")}");
			TeamData team = m_Teams[(int)camp];
			SubUnit unit = new SubUnit
			{
				Id = data.QueryLong("IID") > 0 ? data.QueryLong("IID") : ++m_NextUnitId,
				UnitId = config.Id,
				Config = config,
				BattleField = this,
				MaxHp = config.Hp + data.QueryInt("Hp"),
				Position = Fix3.New((camp == Camp.Player ? -1 : 1) * (team.Units.Count + 1), 0, 0),
				RefData = new RefData { IsHero = config.Kind == 1 },
			};
			unit.Hp = unit.MaxHp;
			unit.UnitData = new UnitData
			{
				Unit = unit,
				Camp = camp,
				RealCamp = camp,
				BaseAttack = config.Atk + data.QueryInt("Atk"),
				BaseDef = config.Def + data.QueryInt("Def"),
				BaseRes = config.Res + data.QueryInt("Res"),
			};
			unit.UnitAttr = new UnitAttr();
			unit.BuffComponent = new BuffComponent { Unit = unit };
			unit.LifeComponent = new LifeComponent { Unit = unit };
			unit.SkillComponent.MainSkill.CoolTime = config.Cd;
			team.Units.Add(unit);
			Units.Add(unit);
			IBuffScript script = BattleMgr.Buffs;
			if (script == null)
			{
				return unit;
			}
			if (unit.IsGuard)
			{
				script.AddBuff(script.GetShield(), unit, unit, false);
			}
			foreach (int buffId in config.Buffs)
			{
				script.AddBuff(BuffData.Create(UnitBuffConfigCategory.Instance.Get(buffId)), unit, unit, false);
			}
			return unit;
		}

		public TeamData GetTeam(Camp camp)
		{
			return m_Teams[(int)camp];
		}

		public SubUnit GetUnit(long id, bool includeDead = false)
		{
			SubUnit unit = Units.FirstOrDefault(u => u.Id == id);
			return unit != null && (includeDead || !unit.IsDie) ? unit : null;
		}

		/// <summary>Fires a trigger of the unit's buffs through the buff scripts.</summary>
		public void Trigger(SubUnit unit, SubUnit target, MethodTriggerType trigger, int damage, long damageType)
		{
			if (unit != null)
			{
				BattleMgr.Buffs?.ReleaseBuff(this, unit.Id, target?.Id ?? 0, trigger, damage, damageType);
			}
		}

		/// <summary>A hero's first lethal hit: the dying protection.</summary>
		public void Protect(SubUnit unit)
		{
			IBuffScript script = BattleMgr.Buffs;
			if (script?.DyingProtect != null && unit.IsHero && unit.BattleData.QueryLong("Protected") == 0)
			{
				unit.BattleData.SetOther("Protected", 1);
				script.AddBuff(script.DyingProtect, unit, unit, false);
			}
		}

		/// <summary>A physical hit slows a unit that is not slowed already.</summary>
		public void Slow(SubUnit unit, SubUnit from)
		{
			IBuffScript script = BattleMgr.Buffs;
			if (script?.HitSlow != null && !unit.BuffComponent.Exists(BuffType.HitSlow))
			{
				script.AddBuff(script.HitSlow, unit, from, false);
			}
		}

		/// <summary>
		/// One step: buffs run and time out, units whose cooldown is up attack, and the end is
		/// checked.
		/// </summary>
		public void Update()
		{
			FrameTimer.FixedMSTime += 100;
			foreach (SubUnit unit in Units.Where(u => !u.IsDie).ToList())
			{
				unit.BuffComponent.Update(Step);
				if (unit.IsDie)
				{
					continue;
				}
				SkillData skill = unit.SkillComponent.MainSkill;
				BuffData slow = unit.BuffComponent.Buffs.FirstOrDefault(b => b.Config.BuffType == BuffType.HitSlow);
				skill.PassTime += slow == null ? Step : Step * (FP.Hundred - slow.Value) / 100;
				if (skill.PassTime >= skill.CoolTime)
				{
					skill.ResetTime(0, false);
					Attack(unit);
				}
			}
			CheckEnd();
		}

		private void Attack(SubUnit unit)
		{
			List<SubUnit> targets = Units.Where(u => !u.IsDie && u.UnitData.RealCamp != unit.UnitData.RealCamp).ToList();
			if (targets.Count == 0)
			{
				return;
			}
			List<SubUnit> preferred = targets.Where(t => FightComponent.Prefers(unit, t.Id)).ToList();
			if (preferred.Count > 0)
			{
				targets = preferred;
			}
			SubUnit target = targets[Random.Next(targets.Count)];
			Trigger(unit, target, MethodTriggerType.Attack, 0, (long)BaseDamageType.Physical);
			int damage = unit.GetDamage(target.Id, 1, false, (long)BaseDamageType.Physical);
			unit.BattleData.Other.SetFix64("RealDamage", 0);
			if (EnableLog)
			{
				BattleInfo.AddLog($"{FrameTimer.FixedMSTime} {unit.GetName()} -> {target.GetName()} {damage}", unit.IsEnemy);
			}
			target.Damage(damage, false, unit.Id, (long)BaseDamageType.Physical);
			if (unit.Config.Mutiny && !target.IsDie && !target.IsHero && target.UnitData.Camp != unit.UnitData.Camp)
			{
				BattleMgr.Buffs?.AddMutiny(target, unit);
			}
		}

		private void CheckEnd()
		{
			if (GetTeam(Camp.Player).Units.All(u => u.IsDie) || FrameTimer.FixedMSTime >= MaxTime)
			{
				State = BattleState.LoseOver;
			}
			else if (GetTeam(Camp.Enemy).Units.All(u => u.IsDie))
			{
				if (Wave + 1 < m_Waves.Length)
				{
					Wave++;
					OnWave();
					SpawnWave();
				}
				else
				{
					State = BattleState.WinOver;
				}
			}
		}

		protected virtual void OnWave()
		{
		}

		/// <summary>The hp of the side's units, by unit id.</summary>
		public DData GetTeamCache(bool enemy = false)
		{
			DData cache = new DData();
			foreach (SubUnit unit in GetTeam(enemy ? Camp.Enemy : Camp.Player).Units)
			{
				cache.SetInt(unit.Id.ToString(), Math.Max(0, unit.Hp));
			}
			return cache;
		}

		/// <summary>The result in short: won, length, damage, waves and the units' hp.</summary>
		public DData ExportQuickData(bool isServer)
		{
			DData data = new DData("iswin", IsWin, "time", FrameTimer.FixedMSTime, "damage", DamageCount.TotalUnitDamage, "wave", Wave);
			data.SetData("hp", GetTeamCache());
			return data;
		}
	}

	/// <summary>A boss battle in steps: Step is the wave now fighting, from 1.</summary>
	public class DailyBossBattleField : BaseBattleField
	{
		public int Step => Wave + 1;
	}

	public class ThemeBossBattleField : BaseBattleField
	{
		public int Step => Wave + 1;
	}

	/// <summary>The trial tower: its waves, how many the player cleared, and its best.</summary>
	public class TrialTowerSingleBattleField : BaseBattleField
	{
		public int PvpEnmeyWave => WaveCount;
		public int PvpMyWave => IsWin ? WaveCount : Wave;
		public int PvpMyMaxWave => PvpMyWave;
	}
}
