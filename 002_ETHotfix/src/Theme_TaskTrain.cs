/*
 * Task-collection theme whose day step does nothing. At expiry it pays, in one batch, every
 * finished but unpaid entry config and the finished weekly tasks of each group already reached.
 * DoBonusTask pays task 34 on its own and claims any other task together with its whole group.
 */
using System.Collections.Generic;
using ETModel;


namespace ETHotfix
{
    /// <summary>
    /// 任务集合
    /// </summary>
    public class Theme_TaskTrain : Theme_TaskGroup
    {
        protected override void OnStep(Role role, Theme theme)
        {
        }

        /// <summary>
        /// Rewards are collected into one BonusInfos so the role gets a single SendBonus, and each
        /// item is flagged before its reward is added, so a repeated call pays nothing twice.
        /// </summary>
        protected override void DoExpireTaskBonus(Role role, Theme theme, bool expired = true)
        {
            BonusInfos infos = BonusInfos.Create();
            
            //入口任务
            Dictionary<int, ThemeConfig> configs = theme.GetConfigs();
            foreach (var kv in configs)
            {
                if (theme.IsBonused(kv.Key) == false && theme.IsFinish(kv.Key))
                {
                    theme.SetBonused(kv.Key, true);
                    LogToDB(role, kv.Key, expired, false);
                    infos.Add(kv.Value.GetFinalBonusInfos());
                }
            }

            //周活动
            int day = theme.StepDays;
            ThemeTaskConfigCategory category = theme.GetTaskCategory();
            foreach (int group in category.GetGroups())
            {
                // The break treats groups as ascending day thresholds: with groups 1, 8 and 15 and
                // StepDays 9, groups 1 and 8 are settled and 15 is not.
                if (day < group) break;
                (int lb, int rb) = category.GetBounds(group);
                // FirstFalse gives the index where the scan of the bounds lb..rb starts; when it
                // lies past rb the group has nothing left to check.
                int mid = Theme.TaskBonusFlag.FirstFalse(theme, rb, lb);
                if (rb >= mid)
                {
                    for (int i = mid; i <= rb; i++)
                    {
                        if (theme.IsTaskBonused(i) == false)
                        {
                            ThemeTaskConfig config = category.Get(i);
                            // A task with no config, or with progress below Cond, stays unpaid and
                            // unflagged.
                            if (config != null && theme.GetTaskProg(i) >= config.Cond)
                            {
                                theme.SetTaskBonused(i, true);
                                LogTask(role, i, expired, false);
                                infos.Add(config.GetBonusInfos());
                            }
                        }
                    }
                }
            }

            if (infos.IsEmpty == false)
            {
                SendBonus(role, theme, infos.Export(), expired);
            }
        }

        public override string DoBonusTask(Role role, int task)
        {
            Theme theme = role.GetTheme(Index);
            if (theme == null)
            {
                return "Activity_Expired";
            }
            ThemeTaskConfig config = theme.GetTaskConfig(task);
            // Task 34 is claimed alone and given directly through GiveBonus; a second claim
            // returns Data_Error.
            if(config.TaskId == 34)
            {
                if (theme.IsTaskBonused(task))
                {
                    return "Data_Error";
                }
                theme.SetTaskBonused(task, true);
                role.GiveBonus(config.GetBonusInfos(), Name, 0);
                LogTask(role, task, false, false);
            }
            else
            {
                // Any other task pays every non-free, finished, unpaid task in the requested
                // task's Group, except TaskId 34, in one GiveBonus, and returns null even when
                // nothing qualified.
                Dictionary<int, ThemeTaskConfig> tasks = theme.GetTasks();
                if (tasks != null)
                {
                    BonusInfos infos = BonusInfos.Create();

                    foreach (var kv in tasks)
                    {
                        if (kv.Value.IsFree == false && theme.IsTaskBonused(kv.Key) == false && theme.IsTaskFinish(kv.Key) &&
                            kv.Value.Group == config.Group && kv.Value.TaskId != 34)
                        {
                            theme.SetTaskBonused(kv.Key, true);
                            LogTask(role, kv.Key, false, false);
                            infos.Add(kv.Value.GetBonusInfos());
                        }
                    }

                    if (infos.IsEmpty == false)
                    {
                        role.GiveBonus(infos.Export(), Name, 0);
                    }
                }
            }
            return null;
        }
    }
}
