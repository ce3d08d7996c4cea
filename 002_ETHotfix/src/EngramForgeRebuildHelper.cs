/*
 * Helpers for rerolling the attribute entries of items of quality 5 and above. ParseLockSlots
 * validates lock indexes. BuildRebuildAttrs keeps the locked entries and rolls the rest from the
 * quality's pool, preferring attributes not yet used. ShouldApplyRebuildResult reads the save
 * flag.
 */
using System;
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
	internal static class EngramForgeRebuildHelper
	{
		public static bool IsRebuildQuality(EngramForgeItemConfig config)
		{
			return config != null && config.Quality >= 5;
		}

		/// <summary>
		/// Returns an empty list when nothing is locked. Returns null when any index is outside
		/// 0..entryNum-1 or repeated, so callers must tell these two cases apart.
		/// </summary>
		public static List<int> ParseLockSlots(DData args, int entryNum)
		{
			List<int> rawLocks = args.Query<List<int>>("locks");
			if (rawLocks == null || rawLocks.Count <= 0 || entryNum <= 0) return new List<int>();

			List<int> result = new List<int>(rawLocks.Count);
			HashSet<int> chosen = new HashSet<int>();
			foreach (int lockSlot in rawLocks)
			{
				if (lockSlot < 0 || lockSlot >= entryNum || !chosen.Add(lockSlot)) return null;
				result.Add(lockSlot);
			}
			return result;
		}

		public static DData BuildRebuildAttrs(EngramForgeItemConfig config, DData currentAttrs, HashSet<int> lockSlots)
		{
			DData attrs = new DData();
			if (config == null || config.EntryNum <= 0) return attrs;

			string[] pool = EngramForgeInfoExtension.GetEngramForgeAttrPool(config.Quality);
			int[] attrWeights = EngramForgeInfoExtension.GetEngramForgeAttrWeight(config.Quality);
			int[] levelWeights = EngramForgeInfoExtension.GetEngramForgeAttrLevelWeights(config.Quality);
			if (pool == null || pool.Length == 0 || levelWeights == null || levelWeights.Length == 0) return attrs;

			HashSet<int> usedIndexes = new HashSet<int>();
			for (int i = 0; i < config.EntryNum; i++)
			{
				// Every entry gets a k flag, which is true only for locked entries.
				attrs.SetBoolean($"k{i}", lockSlots != null && lockSlots.Contains(i));
				if (lockSlots == null || !lockSlots.Contains(i)) continue;

				// Locked entries copy a and l from currentAttrs. A null currentAttrs gives -1, and
				// then the whole build returns null.
				int currentAttr = currentAttrs?.QueryInt($"a{i}", 0) ?? -1;
				int currentLevel = currentAttrs?.QueryInt($"l{i}", 0) ?? -1;
				if (currentAttr < 0 || currentLevel < 0) return null;

				attrs.SetInt($"a{i}", currentAttr);
				attrs.SetInt($"l{i}", currentLevel);
				// Locked attributes are marked used first, so rolled entries avoid duplicating
				// them.
				usedIndexes.Add(currentAttr);
			}

			for (int i = 0; i < config.EntryNum; i++)
			{
				if (lockSlots != null && lockSlots.Contains(i)) continue;

				List<int> availableIndexes = new List<int>(pool.Length);
				for (int attrIndex = 0; attrIndex < pool.Length; attrIndex++)
				{
					if (!usedIndexes.Contains(attrIndex)) availableIndexes.Add(attrIndex);
				}
				// Once every pool index is used, the full pool is offered again. For example, 4
				// entries from a 3-attribute pool repeat one attribute.
				if (availableIndexes.Count <= 0)
				{
					for (int attrIndex = 0; attrIndex < pool.Length; attrIndex++) availableIndexes.Add(attrIndex);
				}

				int attr = EngramForgeInfoExtension.SelectEngramForgeAttrPoolIndex(availableIndexes, attrWeights);
				int level = SelectWeight(levelWeights);
				attrs.SetInt($"a{i}", attr);
				attrs.SetInt($"l{i}", level);
				usedIndexes.Add(attr);
			}

			return attrs;
		}

		public static bool ShouldApplyRebuildResult(DData args)
		{
			return args.QueryBoolean("save", false);
		}

		/// <summary>
		/// Negative weights count as 0 in the total. An all-zero table gives level 0 without a
		/// roll.
		/// </summary>
		private static int SelectWeight(int[] weights)
		{
			int total = 0;
			for (int i = 0; i < weights.Length; i++) total += Math.Max(0, weights[i]);
			if (total <= 0) return 0;
			return RandomX.I.Select(weights, -1);
		}
	}
}
