/*
 * Three commands for the exercise activity, each rejecting the request when the role's exercise
 * theme is missing or not open. Trying a battle checks the config and returns a newly generated ID
 * as the seed. Reporting a win grants a config's rewards the first time only and records a task.
 * Claiming a reward grants it once, when the two counts filled in by GetExerciseReceive are equal.
 */
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
    // 尝试演习战斗（返回Seed）
    public class CMD_EXERCISE_TRY_BATTLE : RoleCommand
    {

        public override ushort GetMsgID()
        {
            return 6600;
        }

        public override async ETTask<ETModel.DData> ProcessCommand(Player player, ETModel.DData args)
        {
            Theme theme = player.Role.GetThemeByType(ThemeConstants.Type.ExerciseType);
            if (theme == null || !theme.IsOpening())
                return ResponseUtil.CommonError("Activity_Expired");

            int configId = args.QueryInt("configId");
            // The config is only checked for existence here, and nothing is recorded about the
            // attempt.
            if (ExerciseDataConfigCategory.Instance.Get(configId) == null)
                return ResponseUtil.CommonError("Data_Error");

            long seed = IdGenerater.GenerateId();

            return new DData("seed", seed);
        }
    }

    /// <summary>
    /// 发送演习战斗结果
    /// </summary>
    public class CMD_EXERCISE_BATTLE_OVER : RoleCommand
    {

        public override ushort GetMsgID()
        {
            return 6601;
        }

        public override async ETTask<ETModel.DData> ProcessCommand(Player player, ETModel.DData args)
        {
            Theme theme = player.Role.GetThemeByType(ThemeConstants.Type.ExerciseType);
            if (theme == null || !theme.IsOpening())
                return ResponseUtil.CommonError("Activity_Expired");

            int configId = args.QueryInt("configId");
            ExerciseDataConfig config = ExerciseDataConfigCategory.Instance.Get(configId);
            if (config == null)
                return ResponseUtil.CommonError("Data_Error");

            // A reported loss returns success with no change.
            bool isWin = args.QueryBoolean("isWin");

            if (isWin)
            {
                // Winning again on an already cleared config returns success without rewards, so
                // rewards are granted once per config.
                if (player.IsExercise(configId))
                    return ResponseUtil.Success;

                // A config that fails its unlock check also returns success and grants nothing.
                if (!config.CheckUnlock(player))
                    return ResponseUtil.Success;

                List<BonusInfo> bonusInfos = config.GetBonusInfos();
                for (int i = 0; i < bonusInfos.Count; i++)
                    player.GiveBonus(bonusInfos[i].ClassId, bonusInfos[i].Amount, "战斗演习", 1);

                // The cleared flag is set after the rewards, and the task record is added only for
                // first clears.
                player.Profile.SetExercise(config.Id, true);

                player.Role.AddTaskRecord(TaskType.ExerciseBattle, config.Id);
            }
            return ResponseUtil.Success;
        }
    }

    // 领取演习战斗通关奖励
    public class CMD_EXERCISE_GER_REWARD : RoleCommand
    {
        public override ushort GetMsgID()
        {
            return 6602;
        }

        public override async ETTask<ETModel.DData> ProcessCommand(Player player, ETModel.DData args)
        {
            Theme theme = player.Role.GetThemeByType(ThemeConstants.Type.ExerciseType);
            if (theme == null || !theme.IsOpening())
                return ResponseUtil.CommonError("Activity_Expired");

            int configId = args.QueryInt("configId");
            ExerciseRewardConfig config = ExerciseRewardConfigCategory.Instance.Get(configId);
            if (config == null)
                return ResponseUtil.CommonError("Data_Error");
            int num = 0;
            int count = 0;

            // An already claimed reward, and one whose counts are not yet equal, both return plain
            // success, so the response alone does not show whether anything was granted.
            if (!player.IsExerciseReward(config.Id))
            {
                // num and count start at 0 and are filled by reference; only equal values grant
                // the reward and set the claimed flag.
                player.GetExerciseReceive(config, ref num, ref count);
                if (num == count)
                {
                    List<BonusInfo> bonusInfos = config.GetBonusInfos();
                    for (int i = 0; i < bonusInfos.Count; i++)
                        player.GiveBonus(bonusInfos[i].ClassId, bonusInfos[i].Amount, "战斗演习");

                    player.Profile.SetExerciseReward(config.Id, true);
                }
            }

            return ResponseUtil.Success;
        }
    }


}
