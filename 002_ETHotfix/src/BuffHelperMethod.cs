using System;
using System.Collections.Generic;
using System.Reflection;
using Model.TD.Logic.Config;
using Model.TD.Logic.Entity;
using ETModel;

namespace ETHotfix
{
	[ObjectSystem]
	public class BuffHelperAwakeSystem : AwakeSystem<BuffHelper>
	{
		public override void Awake(BuffHelper self)
		{
			self.Awake();
		}
	}

	public delegate void ExecuteBuff(BuffData buffData, bool isAdd);

	public delegate bool CheckExecuteBuff(BuffData buffData, bool isAdd);

	public delegate ETTask AsyncExecuteBuff(BuffData buffData, bool isAdd);

	/// <summary>
	/// The buff scripts' table and how the battle engine reaches them: a buff runs the method of
	/// its config's Method number (1 LastPercentDamage, 2 LastCustom), else the method its Other's
	/// CustomMethod names; a buff is added when its CustomCheckMethod agrees.
	/// </summary>
	public partial class BuffHelper : IBuffScript
	{
		private void InitMethod()
		{
			m_MethodDict = new Dictionary<int, Delegate>
			{
				[1] = new ExecuteBuff(LastPercentDamage),
				[2] = new ExecuteBuff(LastCustom),
			};
			m_CustomMethodDict = new Dictionary<string, Delegate>();
			InitCommonBuff();
			BattleMgr.Buffs = this;
		}

		protected override void OnDisposed()
		{
			if (BattleMgr.Buffs == this)
			{
				BattleMgr.Buffs = null;
			}
			DiscardCommonBuff();
			base.OnDisposed();
		}

		/// <summary>
		/// The script method of the name, as the delegate its return type gives; null for none.
		/// </summary>
		private Delegate GetDelegate(string name)
		{
			MethodInfo method = typeof(BuffHelper).GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, new[] { typeof(BuffData), typeof(bool) });
			if (method == null)
			{
				return null;
			}
			Type type = method.ReturnType == typeof(bool) ? typeof(CheckExecuteBuff) : method.ReturnType == typeof(ETTask) ? typeof(AsyncExecuteBuff) : typeof(ExecuteBuff);
			return method.CreateDelegate(type, this);
		}

		public void AddBuff(int buffId, SubUnit target, SubUnit fromUnit, long uid)
		{
			UnitBuffConfig config = UnitBuffConfigCategory.Instance.Get(buffId);
			if (config != null)
			{
				target?.BuffComponent?.AddBuff(BuffData.Create(config), fromUnit, uid);
			}
		}

		/// <summary>
		/// Adds a copy of the template to the target; with check, only when CheckNeedBuff agrees.
		/// </summary>
		public void AddBuff(BuffData template, SubUnit target, SubUnit fromUnit, bool check)
		{
			if (template == null || target?.BuffComponent == null || (check && !CheckNeedBuff(template, target)))
			{
				return;
			}
			target.BuffComponent.AddBuff(template, fromUnit, target.BattleField.IDGenerater.Get());
		}

		/// <summary>
		/// The unit a buff acts on, by its config's Target: 1 the unit its trigger names, 2 the unit
		/// that gave it, else its own unit.
		/// </summary>
		private SubUnit GetTarget(BuffData buffData)
		{
			switch (buffData.Config.Target)
			{
				case 1:
					return buffData.TargetUnit;
				case 2:
					return buffData.FromUnit;
				default:
					return buffData.Unit;
			}
		}

		/// <summary>
		/// Whether the target carries the buff its Other's NeedBuff names (none named: yes).
		/// </summary>
		private bool CheckNeedBuff(BuffData buffData, SubUnit target)
		{
			int need = buffData.Other.QueryInt("NeedBuff");
			return need <= 0 || target?.BuffComponent?.ExistBuff(need) == true;
		}

		public void Execute(BuffData buffData, bool isAdd)
		{
			if (m_MethodDict.TryGetValue(buffData.Config.Method, out Delegate method))
			{
				((ExecuteBuff)method)(buffData, isAdd);
			}
			else
			{
				Custom(buffData, isAdd);
			}
		}

		public bool Check(BuffData buffData)
		{
			return CustomCheck(buffData, true);
		}

		BuffData IBuffScript.DyingProtect => DyingProtect;

		BuffData IBuffScript.HitSlow => HitSlow;
	}
}
