/*
 * Implements buff behaviour for battle units inside a singleton helper component. ReleaseBuff and
 * ClearBuff pass triggers and removals to a unit's BuffComponent. The helper also owns three
 * shared BuffData templates and a cache of custom delegates that are looked up by the method name
 * stored in a buff's config. Each effect handler takes (buffData, isAdd): true applies the effect
 * or runs one tick of it, and false runs end-of-buff cleanup or settlement. Running state is kept
 * on the BuffData itself in LastIntValue, LastLongValue, LastFixValue and LastPropertyValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Model.TD;
using ETModel;
using Model.TD.Logic.Config;
using Model.TD.Logic.Entity;

namespace ETHotfix
{
	[HideInHierarchy]
	public partial class BuffHelper : SingleComponent<BuffHelper>
	{
		public const int FetterShield = 1000000;

		/// <summary>
		/// Only one instance exists. GetShield returns this same object every time, so every caller
		/// shares and mutates it.
		/// </summary>
		private BuffData Shield;
		public BuffData DyingProtect;
		public BuffData HitSlow;

		private Dictionary<int, Delegate> m_MethodDict;

		/// <summary>
		/// Caches delegates by method name. A failed lookup stores null, so the name is not
		/// resolved again and later calls return false straight away.
		/// </summary>
		private Dictionary<string, Delegate> m_CustomMethodDict;

		public void Awake()
		{
			InitMethod();
		}

		public void ReleaseBuff(BaseBattleField battleField, long unitId, long targetUnitId,
			MethodTriggerType triggerType, int damage = 0, long damageType = 0)
		{
			// Any exception is logged as a warning and swallowed, so one failing buff does not
			// stop the caller's trigger processing.
			try
			{
				var unit = battleField.GetUnit(unitId);
				if (unit == null)
					return;
				// A dead unit still releases buffs for the Dead trigger, which lets on-death
				// effects fire.
				if (unit.IsDie && triggerType != MethodTriggerType.Dead)
					return;
				// A target id of 0 means there is no target, and the component receives null.
				var targetUnit = targetUnitId == 0 ? null : battleField.GetUnit(targetUnitId);
				unit.BuffComponent?.ReleaseBuff(triggerType, targetUnit, damage, damageType);
			}
			catch (Exception e)
			{
				Log.Warning(e.ToString());
			}
		}

		public void ClearBuff(BaseBattleField battleField, long targetId, int[] buffs)
		{
			// A null or empty list returns early, before any unit lookup.
			if(buffs == null || buffs.Length == 0)
				return;
			var targetUnit = battleField.GetUnit(targetId, true);
			if (targetUnit != null)
			{
				for (var i = 0; i < buffs.Length; i++)
				{
					// Each entry is a buff config id, so all buffs created from that config are
					// removed.
					targetUnit.BuffComponent?.RemoveBuffByRefId(buffs[i]);
				}
			}
		}
		
		public BuffData GetShield()
		{
			// These presentation fields are cleared on every call because the instance is shared,
			// and an earlier caller may have set them.
			Shield.Effect = string.Empty;
			Shield.EffectPlace = 0;
			return Shield;
		}

		private void InitCommonBuff()
		{
			// Builds the shared templates from fixed config ids. DiscardCommonBuff disposes them.
			Shield = CreateBuff(57);
			DyingProtect = CreateBuff(3113);
			HitSlow = CreateBuff(3100);
		}

		private void DiscardCommonBuff()
		{
			// Each field is set to null after Dispose, so calling this again does nothing.
			if (Shield != null)
			{
				Shield.Dispose();
				Shield = null;
			}

			if (DyingProtect != null)
			{
				DyingProtect.Dispose();
				DyingProtect = null;
			}
			
			if (HitSlow != null)
			{
				HitSlow.Dispose();
				HitSlow = null;
			}
		}

		private BuffData CreateBuff(int id)
		{
			var buffData = BuffData.Create(UnitBuffConfigCategory.Instance.Get(id));
			// The helper becomes the parent, so these templates are owned by the helper and not by
			// any unit.
			buffData.Parent = this;
			return buffData;
		}

		public bool AddMutiny(SubUnit target, SubUnit fromUnit)
		{
			if (target?.BuffComponent == null || fromUnit?.BattleField == null)
				return false;
			// A fresh uid is generated so the check below can find exactly the buff added by this
			// call.
			var workBuffUid = fromUnit.BattleField.IDGenerater.Get();
			SingleComponent<BuffHelper>.Instance.AddBuff(341, target, fromUnit, workBuffUid);
			// The result tells whether the add really produced a buff. If AddBuff rejected it,
			// nothing is stored under the uid and the method returns false.
			var buffData = target.BuffComponent?.GetBuff(workBuffUid);
			return buffData != null;
		}

		public void RemoveMutiny(SubUnit target)
		{
			if (target?.BuffComponent == null)
				return;
			target.BuffComponent.RemoveBuffByType(BuffType.Mutiny);
		}

		#region DelegateUtil

		private bool InvokeCustom(string key, BuffData buffData, bool isAdd)
		{
			// With no configured method the call counts as a pass, so CustomCheck allows the add.
			if (string.IsNullOrEmpty(key))
				return true;
			// Locking the dictionary serialises both the cache fill and the call itself.
			lock (m_CustomMethodDict)
			{
				if (!m_CustomMethodDict.ContainsKey(key))
					m_CustomMethodDict[key] = GetDelegate(key);
				if (m_CustomMethodDict[key] == null)
					return false;
				var result = true;
				try
				{
					var customDelegate = m_CustomMethodDict[key];
					switch (customDelegate)
					{
						// ExecuteBuff returns nothing, so the result stays true.
						case ExecuteBuff executeBuff:
							executeBuff.Invoke(buffData, isAdd);
							break;
						case CheckExecuteBuff checkExecuteBuff:
							result = checkExecuteBuff.Invoke(buffData, isAdd);
							break;
						// The async variant is started with Coroutine and not awaited, so it
						// reports true even if it fails later.
						case AsyncExecuteBuff asyncExecuteBuff:
							asyncExecuteBuff.Invoke(buffData, isAdd).Coroutine();
							break;
						default:
							// Any other delegate type ends up in the catch below, which logs it
							// and returns false.
							throw new Exception("Delegate is null.");
					}
				}
				catch (Exception e)
				{
					Log.Error($"{nameof(BuffHelper)}-[{key}] 执行错误:\n{e}");
					result = false;
				}

				return result;
			}
		}

		#endregion

		private void LastCustom(BuffData buffData, bool isAdd)
		{
			Custom(buffData, isAdd);
		}

		private int GetLastCount(BuffData buffData)
		{
			// Stacks are counted only when the buff can stack (MaxCount > 1), with a minimum of 1.
			// For example, with MaxCount 5, a RefCount of 0 gives 1 and a RefCount of 3 gives 3.
			var refCount = 1;
			if (buffData.MaxCount > 1)
				refCount = Math.Max(1, buffData.RefCounter.RefCount);
			return refCount;
		}

		/// <summary>
		/// 持续百分比伤害
		/// </summary>
		private void LastPercentDamage(BuffData buffData, bool isAdd)
		{
			if (isAdd)
			{
				if (buffData.Unit == null || buffData.Unit.IsDie)
					return;

				var refCount = GetLastCount(buffData);
				// A positive DamagePercent means Damage is used as-is. Otherwise the tick is Value
				// percent of the unit's MaxHp, so Value 5 on 10000 MaxHp gives 500, and with 3
				// stacks that becomes 1500.
				var realDmg = buffData.DamagePercent > 0
					? buffData.Damage
					: (int) (buffData.Value / 100 * buffData.Unit.MaxHp);
				realDmg *= refCount;
				// 是否开启上限功能
				var upper = (int) buffData.Other.QueryFix64("Upper");
				var percent = buffData.Other.QueryFix64("AccumulateAtkLimit");
				// When no Upper is configured, the cap is computed once from the source's attack
				// and written back into Other, so later ticks reuse it. For example,
				// AccumulateAtkLimit 200 with attack 1000 gives an Upper of 2000.
				if (upper == 0 && percent > 0 && buffData.FromUnit != null)
				{
					upper = (int) (percent / FP.Hundred * buffData.FromUnit.UnitData.Attack);
					buffData.Other.SetFix64("Upper", upper);
				}

				if (upper > 0)
				{
					// With an attack-based limit the cap applies to the running total. If 1500 has
					// been dealt already, a 1500 tick is cut to 500 against a cap of 2000. Without
					// that limit, Upper caps each single tick.
					if (percent > 0)
					{
						if (buffData.LastIntValue + realDmg > upper)
							realDmg = upper - buffData.LastIntValue;
					}
					else if (realDmg > upper)
						realDmg = upper;
				}

				buffData.Unit.DamageEx(realDmg, false, buffData.FromUnit?.Id ?? 0, (long) BaseDamageType.Physical);
				// The damage may kill the unit and dispose this buff, so the total is only updated
				// while the buff is still alive.
				if (!buffData.IsDisposed)
				{
					buffData.LastIntValue += realDmg;
					if (GlobalConstant.PrintBattleLog)
					{
						buffData.BattleField.BattleInfo.AddLog(
							$"{SingleComponent<UnitHelper>.Instance.GetUnitFullName(buffData.Unit.UnitId)}] 受到持续百分比伤害：[{realDmg}|{buffData.Value}%] [上限伤害|{upper}] [累计伤害|{buffData.LastIntValue}]",
							buffData.Unit.IsEnemy);
					}
				}
			}
			else
			{
				if (buffData.LastIntValue > 0)
				{
					// 持续伤害技能需要根据获得的伤害去恢复生命
					var healPer = buffData.Other.QueryFix64("EndAccumulateDamage2Cure");
					if (healPer > 0)
					{
						if (buffData.FromUnit?.LifeComponent != null)
						{
							// On removal, the source heals by EndAccumulateDamage2Cure percent of
							// the total damage dealt, so 50 on 2000 dealt heals 1000.
							var cureHp = (int) (healPer / FP.Hundred * buffData.LastIntValue);
							buffData.FromUnit.LifeComponent.DoCure(cureHp, buffData.FromUnit, "None", false,
								buffData.GetSkillKind());
							if (GlobalConstant.PrintBattleLog)
							{
								buffData.BattleField.BattleInfo.AddLog(
									$"{SingleComponent<UnitHelper>.Instance.GetUnitFullName(buffData.Unit.UnitId)}] 受到持续百分比伤害结算治疗：[{cureHp}|{healPer}%]",
									buffData.Unit.IsEnemy);
							}
						}
					}
				}
			}
		}

		public void Custom(BuffData buffData, bool isAdd)
		{
			var key = buffData.Other.QueryString("CustomMethod");
			// The delegate's result is ignored here. Only CustomCheck reports it.
			InvokeCustom(key, buffData, isAdd);
		}

		/// <summary>
		/// 检测是否添加成功
		/// </summary>
		/// <param name="buffData"></param>
		/// <param name="isAdd"></param>
		/// <returns>true:可以添加 false:无法添加 </returns>
		public bool CustomCheck(BuffData buffData, bool isAdd)
		{
			var key = buffData.Other.QueryString("CustomCheckMethod");
			return InvokeCustom(key, buffData, isAdd);
		}

		/// <summary>
		/// 刻印-献祭
		/// </summary>
		/// <param name="buffData"></param>
		/// <param name="isAdd"></param>
		private void EngramSacrifice(BuffData buffData, bool isAdd)
		{
			if (buffData?.BattleField == null || buffData.Unit == null)
				return;
			var battleField = buffData.BattleField;
			var fromUnit = buffData.FromUnit;
			if (isAdd)
			{
				// Records the start time so that removal can tell whether the buff ran its full
				// LastTime.
				buffData.LastFixValue = battleField.FrameTimer.FixedTime;
			}
			else
			{
				// The buff ended before its duration ran out. Area's integer value sets how many
				// units, taken nearest first around the buffed unit, get hit.
				if (battleField.FrameTimer.FixedTime - buffData.LastFixValue < buffData.LastTime)
				{
					var count = buffData.Area.int_value;
					var targets = buffData.BattleField.BattleUnit.GetUnitBySkillSite(buffData.Unit.UnitData.RealCamp,
						SkillSite.All, buffData.Unit);
					SingleComponent<SkillHelper>.Instance.SortAI(targets, UnitAI.Near, SkillSort.None, fromUnit,
						buffData.Unit.Position);
					for (var i = 0; i < targets.Count; i++)
					{
						var unit = battleField.GetUnit(targets[i], true);
						if (unit != null && !unit.CantSelected)
						{
							DoEngramSacrificeDamage(buffData, fromUnit, unit);
							// The count only goes down for units that were really hit, so
							// unselectable entries do not use up a slot.
							count--;
							if (count <= 0)
								break;
						}
					} 
					targets.Dispose();
				}
				else
				{
					// If the buff ran its full duration, the buffed unit itself takes the damage.
					DoEngramSacrificeDamage(buffData, fromUnit, buffData.Unit);
				}
			}
		}

		private void FeatureAttrBuff(BuffData buffData, bool isAdd)
		{
			if(buffData?.Unit?.UnitData == null)
				return;
			if (isAdd)
			{
				// Value is a percentage, so 20 becomes 0.2.
				var value = buffData.Value / FP.Hundred;
				if (buffData.LastPropertyValue == null)
				{
					// The attribute is registered under FeatureAttrKey only on the first add.
					// Later adds just overwrite its value.
					buffData.LastPropertyValue = PropertyValue.Create(value);
					var key = buffData.Other.QueryString("FeatureAttrKey");
					buffData.Unit.UnitAttr.Refresh(key, buffData.LastPropertyValue);
				}
				else
				{
					buffData.LastPropertyValue.Value = value;
				}
				buffData.Unit.UnitData.SetEffectType(EffectType.AttrUp, true);
			}
			else
			{
				if (buffData.LastPropertyValue != null)
				{
					// The value is set to zero before the reference is dropped, so the registered
					// attribute stops adding anything.
					buffData.LastPropertyValue.Value = 0;
					buffData.LastPropertyValue = null;
					buffData.Unit.UnitData.SetEffectType(EffectType.AttrUp, false);
				}
			}
		}
		
		private void DoEngramSacrificeDamage(BuffData buffData, SubUnit fromUnit, SubUnit target)
		{
			if(buffData == null || fromUnit == null || target == null || target.IsDie)
				return;
			// Value takes priority, then DamagePercent. If neither is positive, 500 is used, which
			// means five times attack through the /100 multiplier below.
			var damagePercent = buffData.Value > 0 ? buffData.Value : buffData.DamagePercent;
			if (damagePercent <= 0)
				damagePercent = 500;
			EffectFactory.Create(buffData.Other?.QueryString("CustomEffect"), target.Position, target.BattleField);
			var damage = fromUnit.GetDamage(target.Id, damagePercent / FP.Hundred, false, (long)BaseDamageType.Physical);
			var real = target.Damage(damage, false, fromUnit.Id, (long)BaseDamageType.Physical);
			if (GlobalConstant.PrintBattleLog)
			{
				fromUnit.BattleField.BattleInfo.AddLog($"刻印-献祭 [{fromUnit.GetName()}->{target.GetName()}] 无视防御伤害：{real} = {damagePercent}%攻击", target.IsEnemy);
			}
		}

		/// <summary>
		/// 心灵之力
		/// </summary>
		/// <param name="buffData"></param>
		/// <param name="isAdd"></param>
		private void SpiritualPower(BuffData buffData, bool isAdd)
		{
			if (isAdd)
			{
				if (buffData.Unit == null || buffData.Unit.IsDie)
					return;
				
				var refCount = buffData.RefCounter.RefCount;
				// The total reduction is rebuilt on every add from the current stacks and Res. For
				// example, Value 10, 2 stacks and Res 500 give 100.
				var targetRes = (int) (buffData.Value / 100 * refCount * buffData.Unit.UnitData.Res);
				if (buffData.LastPropertyValue == null)
				{
					// The reduction is stored as a negative property value, registered once and
					// updated in place after that.
					buffData.LastPropertyValue = PropertyValue.Create(-targetRes);
					buffData.Unit.UnitAttr.Refresh(UcIntAttr.RES, buffData.LastPropertyValue);
				}
				else
				{
					buffData.LastPropertyValue.Value = -targetRes;
				}

				// 用于结束时恢复
				targetRes -= buffData.LastIntValue;

				// The AttrDown flag is set only on the first tick, while no reduction has been
				// recorded yet.
				if (buffData.LastIntValue == 0)
				{
					buffData.Unit.UnitData.SetEffectType(EffectType.AttrDown, true);
				}

				// 给来源者增加属性
				if (buffData.FromUnit != null && !buffData.FromUnit.IsDie && buffData.DamagePercent > 0)
				{
					// The source gets DamagePercent percent of this tick's change as RES, stored
					// under this buff's id.
					buffData.FromUnit.UnitData.Groups.Refresh(buffData.Id, UcIntAttr.RES, (int) (targetRes * (buffData.DamagePercent / FP.Hundred)));
					buffData.FromUnit.UnitData.SetEffectType(EffectType.AttrUp, true);
				}

				buffData.LastIntValue += targetRes;
				if (GlobalConstant.PrintBattleLog)
				{
					buffData.BattleField.BattleInfo.AddLog(
						$"[{SingleComponent<UnitHelper>.Instance.GetUnitFullName(buffData.Unit.UnitId)}] 受到心灵之力，魔抗下降：[{targetRes}|{buffData.Value}%]， 总下降：{buffData.LastIntValue} {buffData.Unit.UnitData.Res}",
						buffData.Unit.IsEnemy);
				}
			}
			else
			{
				// 恢复
				if (buffData.LastPropertyValue != null)
				{
					// 给来源者恢复属性
					if (buffData.FromUnit != null && buffData.FromUnit.UnitData != null && buffData.DamagePercent > 0)
					{
						// Setting the group to 0 under the same buff id removes everything the
						// source gained.
						buffData.FromUnit.UnitData.Groups.SetGroupValue(buffData.Id, UcIntAttr.RES, 0, false);
						buffData.FromUnit.UnitData.SetEffectType(EffectType.AttrUp, false);
					}
					buffData.LastPropertyValue.Value = 0;
					buffData.LastPropertyValue = null;
					buffData.Unit.UnitData.SetEffectType(EffectType.AttrDown, false);
					if (GlobalConstant.PrintBattleLog)
					{
						buffData.BattleField.BattleInfo.AddLog(
							$"[{SingleComponent<UnitHelper>.Instance.GetUnitFullName(buffData.Unit.UnitId)}] 结束心灵之力，魔抗恢复：{buffData.LastIntValue}  {buffData.Unit.UnitData.Res}",
							buffData.Unit.IsEnemy);
					}
					// The total is reset only after it has been logged, and only when a property
					// value existed.
					buffData.LastIntValue = 0;
				}
			}
		}
		
		/// <summary>
		/// 魔躯反击
		/// </summary>
		/// <param name="buffData"></param>
		/// <param name="isAdd"></param>
		private void ResilientMagicAtk(BuffData buffData, bool isAdd)
		{
			if(!isAdd || buffData.Unit == null)
				return;
			var percent = buffData.Value / FP.Hundred;
			if (percent > 0)
			{
				var attacker = buffData.TargetUnit;
				// If the attacker is a guard, the counter goes to its team's battle bottom when
				// there is one.
				if (attacker.IsGuard)
				{
					var bottom = attacker.TeamData.GetBattleBottom();
					if (bottom != null)
						attacker = bottom;
				}
				// The damage is Value percent of the buffed unit's attack, dealt as magic damage.
				attacker.Damage((int) (buffData.Unit.UnitData.Attack * percent), false,
					buffData.Unit.Id, (long)BaseDamageType.Magic);
			}
		}
		
		
		private void ChangeBullet(BuffData buffData, bool isAdd)
		{
			if(buffData.Unit == null || buffData.Unit.UnitData == null)
				return;
			var customBullet = buffData.Other.QueryString("CustomBullet");
			if (isAdd)
			{
				buffData.Unit.UnitData.ArrowPrefab = customBullet;
			}
			else
			{
				// The prefab is cleared only if it still shows this buff's bullet, so a bullet set
				// later by something else is kept.
				if (customBullet == buffData.Unit.UnitData.ArrowPrefab)
					buffData.Unit.UnitData.ArrowPrefab = string.Empty;
			}
		}

		private void SummonerLifeSteal(BuffData buffData, bool isAdd)
		{
			if(!isAdd)
				return;
			
			// A MasterID of 0 means the unit has no summoner, so there is nothing to heal.
			if (buffData.Unit == null || buffData.Unit.IsDie || buffData.Unit.UnitData.MasterID == 0)
				return;
			
			var summoner = buffData.BattleField.GetUnit(buffData.Unit.UnitData.MasterID, true);
			if (summoner == null)
				return;

			var percent = buffData.Value / 100;
			// The heal is Value percent of the Damage recorded on the buff.
			var cureHp = (int) (percent * buffData.Damage);
			if (!summoner.IsDie)
				summoner.LifeComponent?.DoCure(cureHp, buffData.Unit, "Steal", false, buffData.GetSkillKind());
				
			var lowHp = buffData.Other.QueryFix64("LowHpLine");
			// LowHpLine is a percentage, so 30 is compared against an HP fraction of 0.3. At or
			// below that line, the unit also heals itself for the same amount.
			var mustCure = lowHp > 0 && buffData.Unit.HpPercent <= lowHp / 100;
			if (mustCure)
			{
				buffData.Unit.LifeComponent?.DoCure(cureHp, buffData.Unit, "Steal", false, buffData.GetSkillKind());
			}
			
			if (GlobalConstant.PrintBattleLog)
			{
				buffData.BattleField.BattleInfo.AddLog(
					$"{SingleComponent<UnitHelper>.Instance.GetUnitFullName(buffData.Unit.UnitId)} 给召唤者{(mustCure ? "（包括自己）" : "")}回血 [{percent.ToPercent()}]: [{cureHp}]",
					buffData.Unit.IsEnemy);
			}
		}

		private void StealSkillCd(BuffData buffData, bool isAdd)
		{
			if(!isAdd)
				return;
			
			if (buffData.Unit == null || buffData.Unit.IsDie)
				return;
			var skillData = buffData.Unit.SkillComponent?.MainSkill;
			if (skillData == null)
				return;

			var percent = buffData.Value / 100;
			// The amount moved is Value percent of the cooldown, so a 10 s cooldown at Value 20
			// moves 2 s.
			var cdTime = skillData.CoolTime * percent;
			if(cdTime <= 0)
				return;
			// Passed time on the buffed unit's main skill is lowered by that amount, and the same
			// amount is added to the chosen enemy's main skill below.
			skillData.ResetTime(skillData.PassTime - cdTime, true);
			
			// 再搜索对方阵营的最强单位，把削减的cd加到最强单位身上
			var enemys = buffData.BattleField.BattleUnit.GetUnitBySkillSite(buffData.Unit.EnemyCamp, SkillSite.Hero, buffData.Unit);
			SubUnit strongest = null;
			for (var i = 0; i < enemys.Count; i++)
			{
				var enemy = buffData.BattleField.GetUnit(enemys[i], true);
				if (enemy?.UnitData == null || enemy.IsDie)
					continue;
				// The enemy with the highest attack is chosen. On a tie the first one found is
				// kept, because the comparison is strict.
				if (strongest == null || strongest.UnitData.Attack < enemy.UnitData.Attack)
					strongest = enemy;
			}
			enemys.Dispose();

			if (strongest != null)
			{
				var attackCd = strongest.SkillComponent?.MainSkill;
				if (attackCd != null)
				{
					attackCd.ResetTime(attackCd.PassTime + cdTime, true);
					if (GlobalConstant.PrintBattleLog)
					{
						buffData.BattleField.BattleInfo.AddLog(
							$"{SingleComponent<UnitHelper>.Instance.GetUnitFullName(strongest.UnitId)} 窃取技能CD {SingleComponent<UnitHelper>.Instance.GetUnitFullName(buffData.Unit.UnitId)} [{percent.ToPercent()}]: [{cdTime}秒]",
							strongest.IsEnemy);
					}
				}
			}
		}
		
		/// <summary>
		/// 累计持续伤害
		/// </summary>
		/// <param name="buffData"></param>
		/// <param name="isAdd"></param>
		private  void AccuDamageCure(BuffData buffData, bool isAdd)
		{
			var target = GetTarget(buffData);
			if(target == null || target.IsDie)
				return;
			if (isAdd)
			{
				// Each add adds the target's most recent damage to the running total.
				buffData.LastLongValue += target.LastDamage;
			}
			else
			{
				if (buffData.LastLongValue > 0)
				{
					if (target.LifeComponent == null)
						return;
					// On removal, the target heals Value percent of the accumulated damage,
					// converted from long to int.
					var cureHp = (int) (buffData.Value / 100 * MathUtil.Long2Int(buffData.LastLongValue));
					var real = target.LifeComponent.DoCure(cureHp, buffData.FromUnit, "None", false, buffData.GetSkillKind());
					if (GlobalConstant.PrintBattleLog)
					{
						buffData.BattleField.BattleInfo.AddLog(
							$"[{SingleComponent<UnitHelper>.Instance.GetUnitFullName(buffData.FromUnit.UnitId)}-{SingleComponent<UnitHelper>.Instance.GetUnitFullName(target.UnitId)}] 累计受到的伤害回血 : {cureHp} = {MathUtil.Long2Int(buffData.LastLongValue)} * {(buffData.Value / 100).Format(4, false)}, 实际回血{real}",
							target.IsEnemy);
					}
				}
			}
		}
		
		/// <summary>
		/// 结束移除目标身上的buff
		/// </summary>
		/// <param name="buffData"></param>
		/// <param name="isAdd"></param>
		private  void EndRemoveTargetBuff(BuffData buffData, bool isAdd)
		{
			if(isAdd)
				return;
			var target = GetTarget(buffData);
			if(target == null || target.IsDie)
				return;
			// Removal happens only for a positive CustomId.
			var customId = buffData.Other.QueryInt("CustomId");
			if(customId > 0)
				target.BuffComponent?.RemoveBuff(customId);
		}
		
		/// <summary>
		/// 羁绊生命链接(17035)
		/// </summary>
		/// <param name="buffData"></param>
		/// <param name="isAdd"></param>
		private  void BalancedLink_17035(BuffData buffData, bool isAdd)
		{
			if (buffData.Unit == null || buffData.FromUnit == null || buffData.TargetUnit == null || !isAdd)
				return;
			var customId = buffData.Other.QueryInt("CustomId");
			var fromEnemy = buffData.FromUnit.IsEnemy;
			var battleData = buffData.BattleField.BattleInfo.GetData(fromEnemy);
			// The linked units are stored in per-side battle data under a key built from the
			// source id and CustomId.
			var listKey = $"LinkBuff_{buffData.FromUnit.Id}_{customId}";
			var damage = buffData.Damage;
			if(damage <= 0)
				return;
			var targets = battleData.QueryLongList(listKey);
			// A link needs at least two members, since the unit that was hurt is skipped.
			if (targets == null || targets.Count <= 1)
				return;
			
			var hurtUid = buffData.Unit.Id;
			var fromId = buffData.FromUnit.Id;
			var percent = buffData.Value / 100;
			// Every other living member takes DamagePercent percent of the incoming damage as real
			// damage.
			var realDamage = (int) (buffData.DamagePercent / 100 * damage);
			for (var i = targets.Count - 1; i >= 0; i--)
			{
				var uid = targets[i];
				if(uid <= 0 || uid == hurtUid)
					continue;
				var unit = buffData.BattleField.GetUnit(uid);
				if(unit == null || unit.IsDie)
					continue;
				unit.Damage(realDamage, false, fromId, (long)BaseDamageType.Real);
				// Value is a percentage here. A member whose HP fraction falls to Value/100 or
				// lower loses its link buff.
				if (unit.HpPercent <= percent)
				{
					// 删除buff
					unit.BuffComponent?.RemoveBuff(customId);
				}
			}
		}

		
		/// <summary>
		/// 记录造成伤害最大的英雄来源
		/// </summary>
		private void RecordMaxDamageSource(BuffData buffData, bool isAdd)
		{
			if (isAdd)
			{
				// 必须是英雄
				var target = buffData.TargetUnit;
				if(target == null || target.IsDie || target.CantSelected || !target.RefData.IsHero)
					return;
				var dmg = buffData.Unit.LastDamage;
				// Only a strictly larger hit replaces the record, so on a tie the earlier hero is
				// kept.
				if(buffData.LastIntValue >= dmg)
					return;
				buffData.LastIntValue = dmg;
				buffData.LastLongValue = target.Id;
			}
			else
			{
				if (buffData.LastLongValue > 0)
				{
					var unit = buffData.BattleField?.GetUnit(buffData.LastLongValue);
					if (unit != null)
					{
						// On removal, the son buff goes to the recorded hero, with the original
						// source as its origin.
						SingleComponent<BuffHelper>.Instance.AddBuff(buffData.SonBuffData, unit, buffData.FromUnit, false);
					}
				}
			}
		}
		
		/// <summary>
		/// 禁言法典40015
		/// </summary>
		private void Throne_40015(BuffData buffData, bool isAdd)
		{
			if(!isAdd || buffData.Unit == null || buffData.FromUnit == null)
				return;
			
			if (Define.IsEditorMode && GlobalConstant.PrintBattleLog && buffData.BattleField.EnableLog)
			{
				Log.Info($"第{buffData.BattleField.FrameTimer.FixedTime}秒：------契物-禁言法典");
			}
			
			// The integer part of Value is dealt as flat physical damage, and then the son buff is
			// applied.
			buffData.Unit.Damage(buffData.Value.int_value, false, buffData.FromUnit.Id, (long)BaseDamageType.Physical);
			SingleComponent<BuffHelper>.Instance.AddBuff(
				buffData.SonBuffData, buffData.Unit, buffData.FromUnit, false);
		}
		
		/// <summary>
		/// 圣光福音40016
		/// </summary>
		private void Throne_40016(BuffData buffData, bool isAdd)
		{
			if (!isAdd || buffData.TargetUnit?.LifeComponent == null || buffData.Unit?.UnitData == null)
				return;

			if (!buffData.TargetUnit.IsHero && !buffData.TargetUnit.IsArmor)
				return;
			
			var life = buffData.TargetUnit.LifeComponent;
			// Only a heal whose last cure skill kind is 8 counts toward the total.
			if (life.LastCureSkillKind != 8)
				return;
			
			var accuHeal = life.LastCureHp;
			var battleField = buffData.BattleField;
			var uniqueKey = $"{buffData.FromUnit.Id}_Throne_40016";
			// Total healing is kept on the buffed unit's BattleData per source, so it outlasts
			// single calls.
			accuHeal += buffData.Unit.UnitData.BattleData.QueryLong(uniqueKey);
			buffData.Unit.UnitData.BattleData.SetOther(uniqueKey, accuHeal);

			if (buffData.LastLongValue == 0)
			{
				// The threshold is computed once as Value percent of the team's MaxHp in integer
				// math, keeping two decimals. For example, 50000 and 12.5 give 50000 × 1250 /
				// 10000 = 6250.
				buffData.LastLongValue = buffData.Unit.TeamData.MaxHp * (buffData.Value * 100).int_value / 10000;
			}
			if (buffData.LastLongValue == 0)
			{
				Log.Error("获取不到队伍的总血量");
				return;
			}

			var checkValue = accuHeal / buffData.LastLongValue;

			if (Define.IsEditorMode && GlobalConstant.PrintBattleLog && buffData.BattleField.EnableLog)
			{
				Log.Info($"第{battleField.FrameTimer.FixedTime}秒：契物-圣光福音  累计治疗量|{accuHeal} 触发阈值|{buffData.LastLongValue} 触发比例|{buffData.Value}% 当前可触发次数|{checkValue}");
			}
			
			if(checkValue < 1)
				return;
			// 判断冷却时间
			var timeKey = uniqueKey + "_Time";
			var lastTime = buffData.Unit.UnitData.BattleData.QueryLong(timeKey);
			// There is a cooldown of 25000 ms between triggers. While it runs, the total keeps
			// building up.
			if (lastTime > 0 && battleField.FrameTimer.FixedMSTime - lastTime < 25000)
				return;
			buffData.Unit.UnitData.BattleData.SetOther(timeKey, battleField.FrameTimer.FixedMSTime);
			
			if (Define.IsEditorMode && GlobalConstant.PrintBattleLog && buffData.BattleField.EnableLog)
			{
				Log.Info($"第{battleField.FrameTimer.FixedTime}秒：------契物-圣光福音  剩余可用次数|{checkValue - 1}");
			}
			
			// Only one threshold is subtracted per trigger, so any surplus carries over to the
			// next one.
			accuHeal -= buffData.LastLongValue;
			buffData.Unit.UnitData.BattleData.SetOther(uniqueKey, accuHeal);
			
			SingleComponent<BuffHelper>.Instance.AddBuff(
				buffData.SonBuffData, buffData.Unit, buffData.FromUnit, false);
		}

		/// <summary>
		/// 圣光福音40016
		/// </summary>
		private void Throne_40016_2(BuffData buffData, bool isAdd)
		{
			if (!isAdd || buffData.Unit?.LifeComponent == null || buffData.Unit.BuffComponent == null)
				return;
			
			if (!buffData.Unit.IsGuard)
				return;
			
			var life = buffData.Unit.LifeComponent;
			if (life.LastCureSkillKind != 8)
				return;
			
			var buffComponent = buffData.Unit.BuffComponent;
			// This needs buff 10011699 on the unit, and LastIntValue limits how many extensions
			// can happen, up to Value's integer part.
			if(!buffComponent.ExistBuff(10011699))
				return;

			if(buffData.LastIntValue >= buffData.Value.int_value)
				return;

			buffData.LastIntValue++;

			var flag = false;
			for (var i = 0; i < 3; i++)
			{
				// Ids 10011699, 10011698 and 10011697 each get one extra unit of ExtTaskTime if
				// they are present.
				var buff = buffComponent.GetBuff(10011699 - i);
				if (buff != null && !buff.IsDisposed)
				{
					buff.ExtTaskTime += 1;
					flag = true;
				}
			}
			
			if (flag && Define.IsEditorMode && GlobalConstant.PrintBattleLog && buffData.BattleField.EnableLog)
			{
				Log.Info($"第{buffData.BattleField.FrameTimer.FixedTime}秒：------契物-圣光福音 [{buffData.Unit.GetName()}] 额外增加领域持续时间1秒");
			}

		}

		/// <summary>
		/// 优先攻击血量较低者
		/// </summary>
		private void PriorityAtkLowHp(BuffData buffData, bool isAdd)
		{
			if (buffData.Unit == null)
				return;
			var hp = buffData.Other.QueryFix64("LowHpLine");
			if (hp <= 0)
			{
				Log.Error($"没有填写优先攻击血量比例: {buffData.Config.Id} - {buffData.Config.BuffType}");
				return;
			}

			// The percentage becomes a fraction, so 30 becomes 0.3. The lambda below captures it.
			hp /= FP.Hundred;
			// isAdd registers or removes a target check keyed by this buff's id. The check accepts
			// only living targets at or below the line.
			buffData.BattleField.FightComponent.UpdateUnitCheck(buffData.Unit, isAdd, buffData.Id, targetId =>
			{
				var t = buffData.BattleField.GetUnit(targetId, true);
				if (t == null || t.IsDie)
					return false;
				return t.HpPercent <= hp;
			});
		}

		/// <summary>
		/// 攻击生命值低于某个比例的角色伤害增加至%
		/// </summary>
		private void Damge_ToPerLowHp(BuffData buffData, bool isAdd)
		{
			if(buffData.Unit == null || buffData.TargetUnit == null || !isAdd)
				return;
			var lowHp = buffData.Other.QueryFix64("LowHpLine") / 100;
			if (lowHp <= 0 || buffData.DamagePercent <= 0)
			{
				Log.Error($"Buff没有填写正确: ConfigId|{buffData.Config.Id} - Id|{buffData.Id}");
				return;
			}

			if(!CheckNeedBuff(buffData, buffData.TargetUnit))
				return;
			var srcHp = buffData.TargetUnit.HpPercent;
			var perHp = buffData.DamagePercent / 100;
			// The bonus grows once for each full DamagePercent step of HP below the line. With a
			// line of 50, a step of 10 and a target at 23 percent HP, (0.50 − 0.23) / 0.10 gives 2
			// steps.
			var num = ((lowHp - srcHp) / perHp).int_value;
			if (num <= 0) return;
			var realValue = buffData.Value / 100 * num;
			if (Define.IsEditorMode && GlobalConstant.PrintBattleLog &&
			    buffData.BattleField.EnableLog)
			{
				Log.Info($"[{SingleComponent<UnitHelper>.Instance.GetUnitFullName(buffData.Unit.UnitId)}] 对低于{lowHp}%血量伤害加成---{realValue} = {buffData.Value / 100} x {num}");
			}
			// The bonus is added to RealDamage in the attacker's BattleData rather than applied
			// here.
			buffData.Unit.BattleData.AddOther("RealDamage", realValue);
		}
		/// <summary>
		/// 攻击带有指定buff的角色伤害增加
		/// </summary>
		private void Damge_ToExistBuff(BuffData buffData, bool isAdd)
		{
			if (buffData.Unit == null || buffData.TargetUnit == null || !isAdd)
				return;
			
			if(!CheckNeedBuff(buffData, buffData.TargetUnit))
				return;
			// A DamagePercent of 9999999 also requires RealDamageType to be at least that value.
			if (buffData.DamagePercent == 9999999 && buffData.Unit.BattleData.QueryLong("RealDamageType") < 9999999) // 类型
				return;
			var realValue = buffData.Value / 100;
			if (Define.IsEditorMode && GlobalConstant.PrintBattleLog && buffData.BattleField.EnableLog)
			{
				Log.Info($"[{SingleComponent<UnitHelper>.Instance.GetUnitFullName(buffData.Unit.UnitId)}] 对减速敌人伤害加成---{realValue}");
			}
			buffData.Unit.BattleData.AddOther("RealDamage", realValue);
		}

	}
}
