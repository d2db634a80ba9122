/*
 * Runs the task tab of the clan competition. It works out which screen state applies (task
 * selection, cooldown, a started task, all tasks done, opted out, or ended), switches the state
 * controller to it and fills the matching view. Show resets the completion fields, subscribes to
 * the task events and the preview tooltip, and redraws; Hide destroys the countdown and removes
 * every subscription, so the two lists must stay in step. Almost every action, whether a popup
 * confirmation, a manager callback, a filled crate or a finished animation, ends by calling
 * UpdateView again, which makes it the single place that decides what comes next. readyToTurnIn
 * and taskProgressAnimsRunning together hold back the win sequence until the crate fill animations
 * are done.
 */
namespace Kitty.Social
{
    using Core;
    using Kitty.DataModel;
    using Kitty.Managers;
    using Kitty.Social.Competitions;
    using Kitty.Utils;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class CompetitionTaskUC : ICompetitionUC, IEventHandler
    {
        #region Fields

        /// <summary>
        /// Key of the one countdown this class owns; CreateTimer replaces it and Hide destroys it,
        /// so at most one such timer is live.
        /// </summary>
        private const string TASK_UC_TIMER = "TASK_UC_TIMER";

        private CompetitionVH competitionVH;
        private TaskContentVH taskContent;
        /// <summary>
        /// Count of crate fill animations still playing; it is raised before each animation starts
        /// and lowered in that animation's completion callback.
        /// </summary>
        private int taskProgressAnimsRunning;
        /// <summary>
        /// Raised once the started task is complete and its progress visuals have been triggered;
        /// UpdateView plays the win animation and completes the task only while this is true.
        /// </summary>
        private bool readyToTurnIn;

        #endregion Fields

        #region Constructors

        public CompetitionTaskUC()
        {
        }

        #endregion Constructors

        #region Methods

        public void Dispose()
        {
            this.competitionVH = null;
        }

        /// <summary>
        /// Hide this instance.
        /// </summary>
        public void Hide()
        {
            // The countdown's completion callback calls UpdateView, so it is destroyed before the
            // content is hidden.
            if (CountdownController.IsCountdownActive(TASK_UC_TIMER))
            {
                CountdownController.DestroyCountdown(TASK_UC_TIMER);
            }
            this.taskContent.TaskPreviewTooltipReceiver.ShowTooltipEvent -= this.OnShowTaskPreviewTooltip;
            GlobalEventDispatcher.Unsubscribe("CLAN_COMP_PREVIEW_NEXT_TASK_PRESSED", this);
            GlobalEventDispatcher.Unsubscribe("CLAN_COMP_CURRENT_TASK_EXPIRED", this);
            GlobalEventDispatcher.Unsubscribe("CLAN_COMP_GET_TASK_NOW_PRESSED", this);
            GlobalEventDispatcher.Unsubscribe("CLAN_COMP_TRASH_PRESSED", this);
            GlobalEventDispatcher.Unsubscribe("CLAN_COMP_TASK_FILLBAR_FILLED", this);
            GlobalEventDispatcher.Unsubscribe("CLAN_COMP_BUCKET_PRESSED", this);
            GlobalEventDispatcher.Unsubscribe("CLAN_COMP_GET_NEW_TASK", this);
            GlobalEventDispatcher.Unsubscribe("CLAN_COMP_ON_TASK_SELECT_PRESSED", this);
            this.competitionVH.SetActiveContent(null);
        }

        public void HandleEvent(string eventType, object eventData)
        {
            Task task;
            switch (eventType)
            {
                case "CLAN_COMP_ON_TASK_SELECT_PRESSED":
                    task = (Task)eventData;
                    if (task != null)
                    {
                        // The task's position among the current choices selects which select
                        // animation plays; a task that is not among them (-1) is ignored.
                        int index = ObjectUtils.IndexOf(CompetitionDataManager.Instance.State.TaskChoices, task);
                        if (index != -1)
                        {
                            string anim = this.taskContent.selectableAnimator.GetTaskSelectAnim(index);
                            this.taskContent.selectableAnimator.Play(anim, onComplete: () =>
                            {
                                // The task is started only after the animation finishes, and the
                                // view redraws when the manager calls back.
                                CompetitionDataManager.Instance.StartTask(task, this.UpdateView);
                            });
                        }
                    }
                    break;

                case "CLAN_COMP_GET_NEW_TASK":
                    ShowGetNewTaskPopup();
                    break;

                case "CLAN_COMP_TRASH_PRESSED":
                    ShowAbortTaskPopup();
                    break;

                case "CLAN_COMP_GET_TASK_NOW_PRESSED":
                    ShowTaskCooldownBuyThrough();
                    break;

                case "CLAN_COMP_CURRENT_TASK_EXPIRED":
                    CompetitionDataManager.Instance.AbortTasks(this.UpdateView);
                    break;

                case "CLAN_COMP_BUCKET_PRESSED":
                    this.ShowBucketLoadingPanel((TaskCrateVH)eventData);
                    break;

                case "CLAN_COMP_TASK_FILLBAR_FILLED":
                    this.HandleTaskFillbarComplete();
                    break;

                case "CLAN_COMP_PREVIEW_NEXT_TASK_PRESSED":
                    this.competitionVH.ShowComingSoon();
                    break;
            }
        }

        public void Init(CompetitionVH competitionVH)
        {
            this.competitionVH = competitionVH;
            this.taskContent = competitionVH.TaskContent;
        }

        /// <summary>
        /// Show this instance.
        /// </summary>
        public void Show()
        {
            // Resetting on each Show keeps leftover values from an earlier showing from blocking
            // or triggering the win sequence.
            this.taskProgressAnimsRunning = 0;
            this.readyToTurnIn = false;
            GlobalEventDispatcher.Subscribe("CLAN_COMP_ON_TASK_SELECT_PRESSED", this, true);
            GlobalEventDispatcher.Subscribe("CLAN_COMP_GET_NEW_TASK", this, true);
            GlobalEventDispatcher.Subscribe("CLAN_COMP_BUCKET_PRESSED", this, true);
            GlobalEventDispatcher.Subscribe("CLAN_COMP_TASK_FILLBAR_FILLED", this, true);
            GlobalEventDispatcher.Subscribe("CLAN_COMP_TRASH_PRESSED", this, true);
            GlobalEventDispatcher.Subscribe("CLAN_COMP_GET_TASK_NOW_PRESSED", this, true);
            GlobalEventDispatcher.Subscribe("CLAN_COMP_CURRENT_TASK_EXPIRED", this, true);
            GlobalEventDispatcher.Subscribe("CLAN_COMP_PREVIEW_NEXT_TASK_PRESSED", this, true);
            this.taskContent.TaskPreviewTooltipReceiver.ShowTooltipEvent += this.OnShowTaskPreviewTooltip;
            this.competitionVH.SetActiveContent(this.taskContent.gameObject);
            this.UpdateView();
        }

        public void Update()
        {
        }

        public void UpdateView()
        {
            CompetitionDataManager data = CompetitionDataManager.Instance;
            bool showingTask = false;

            // Expiry is checked first: the fail animation plays, then tasks are aborted, and the
            // abort callback calls UpdateView again to draw the new state.
            if (data.StartedTaskIsExpired)
            {
                this.taskContent.TaskWinAC.Play("UI_GuildComp_TaskFinish_Fail", () =>
                {
                    data.AbortTasks(this.UpdateView);
                });
                return;
            }
            else if (data.StartedTaskIsComplete && this.readyToTurnIn)
            {
                // While fill animations are still running, this call does nothing. The completion
                // of each animation calls UpdateView again, and the win animation plays once the
                // counter is back at 0. Example: with two fills overlapping, the counter drops to
                // 1 after the first finishes and nothing plays; after the second it is 0, the win
                // plays, readyToTurnIn is cleared and the task is completed.
                if (this.taskProgressAnimsRunning == 0)
                {
                    this.taskContent.TaskWinAC.Play("UI_GuildComp_TaskFinish_Win", () =>
                    {
                        this.readyToTurnIn = false;
                        data.CompleteTask(this.UpdateView);
                    });
                }
                // Returning here leaves the state controller on its current screen until the win
                // callback redraws.
                return;
            }

            Task task = data.StartedTask;
            int tasksRemaining = data.ClientTasksRemaining;
            string state;

            // What state are we in?
            if (!data.CompetitionStarted)
            {
                // Before the competition starts, a ready competition offers task selection or the
                // cooldown; otherwise the ended screen shows a countdown to the next start.
                if (data.CompetitionReady)
                {
                    state = (data.PlayerOnTaskCooldown) ? "Cooldown" : "SelectTask";
                }
                else
                {
                    state = "CompetitionEnded";
                }
            }
            else if (data.CompetitionEnded)
            {
                state = "CompetitionEnded";
            }
            else if (data.HasClientOptedOut)
            {
                state = "OptedOut";
            }
            else if (task != null)
            {
                showingTask = true;
                TaskDef taskDef = ClanDataManager.GetTaskDef(task.DefId);
                bool bonusTask = taskDef.Difficulty == TaskDifficulty.Bonus;
                // A started task with no tasks remaining is the last regular task and gets a Final
                // variant; a bonus task takes precedence over Final.
                bool onFinalTask = tasksRemaining == 0;
                if (taskDef.Type == TaskType.TurnIn)
                {
                    state = bonusTask ? "BonusTurnInTask" : onFinalTask ? "TurnInTaskFinal" : "TurnInTask";
                }
                else
                {
                    state = bonusTask ? "BonusNonTurnInTask" : onFinalTask ? "NonTurnInTaskFinal" : "NonTurnInTask";
                }
            }
            else if (data.PlayerOnTaskCooldown)
            {
                state = "Cooldown";
            }
            else if (tasksRemaining <= 0)
            {
                state = "TasksComplete";
                // Each time UpdateView reaches this branch while the bonus task is not complete,
                // the bonus popup is queued; either of its callbacks starts the bonus task and
                // redraws.
                if (!CompetitionDataManager.Instance.BonusTaskComplete)
                {
                    ShowBonusPopup(onClose: () =>
                    {
                        CompetitionDataManager.Instance.StartBonusTask(this.UpdateView);
                    });
                }
            }
            else
            {
                // Example: a tasksRemaining of 1 gives SelectTaskFinal, and 3 gives SelectTask.
                state = tasksRemaining == 1 ? "SelectTaskFinal" : "SelectTask";
            }
            // The state name is applied before the content is filled, and HandlesTabClick later
            // reads it back through CurrentStateName, so the strings here and there must match.
            this.taskContent.stateController.ChangeState(state);

            if (showingTask)
            {
                // showingTask is set only in the started-task branch, so task is non-null here.
                this.taskContent.UpdateTaskProgress(task, data.TaskProgress, data.ClientTasksRemaining, ClanDataManager.LeagueDefs[data.ClientLeagueId]);
            }
            else if (state == "SelectTask" || state == "SelectTaskFinal")
            {
                this.taskContent.selectableAnimator.Play("UI_GuildComp_Task_AllNew", onComplete: () =>
                {
                });
                this.taskContent.UpdateAvailableTasks(data.GetTaskChoices(), data.ClientTasksRemaining, ClanDataManager.LeagueDefs[data.ClientLeagueId], data.CompetitionStarted);
            }
            else if (state == "Cooldown")
            {
                this.taskContent.UpdateForCooldown(data.SkipCooldownCost, data.ClientTasksRemaining, ClanDataManager.LeagueDefs[data.ClientLeagueId], data.CompetitionStarted);
                // The countdown runs to the cooldown end and redraws when it elapses, which lets
                // the state be worked out again.
                this.CreateTimer(data.State.TaskCooldown, this.taskContent.UpdateCooldownTimer);
            }
            else if (state == "TasksComplete")
            {
                this.taskContent.UpdateTaskComplete(ClanDataManager.LeagueDefs[data.ClientLeagueId].TaskCount);
            }
            else if (state == "CompetitionEnded")
            {
                // Used both when a competition is not yet ready and after one ends; it waits for
                // NextCompetitionStartTime and redraws when that time arrives.
                this.CreateTimer(data.NextCompetitionStartTime, this.taskContent.UpdateCompetitionEnded);
            }
        }

        /// <summary>
        /// Handles the tab click.
        /// </summary>
        /// <returns><c>true</c>, if tab click was handled, <c>false</c> otherwise.</returns>
        /// <param name="tabIndex">Tab index.</param>
        /// <param name="targetTab">Target tab.</param>
        public bool HandlesTabClick(int tabIndex, ref int targetTab)
        {
            int currentTab = this.competitionVH.TabContainer.CurrentTab;
            targetTab = CompetitionVH.TASK_TAB;

            if (currentTab == targetTab)
            {
                return false;
            }

            // If the task screen shows the ended state, or the competition is ready but not yet
            // started, the click is rejected and true is returned. The message asks the player to
            // select a task when the competition is ready, and otherwise to wait for the
            // competition.
            CompetitionDataManager manager = CompetitionDataManager.Instance;
            string stateName = this.taskContent.stateController.CurrentStateName;
            if (stateName == "CompetitionEnded" || (!manager.CompetitionStarted && manager.CompetitionReady))
            {
                string message = string.Empty;
                if (manager.CompetitionReady)
                {
                    message = LocalizationUtils.Get("clan-comp-select-task-cta");
                }
                else
                {
                    message = LocalizationUtils.Get("clan-comp-wait-for-comp");
                }

                this.competitionVH.ShowTabClickRejectedMessage(message, currentTab);
                return true;
            }
            return false;
        }

        private void CreateTimer(DateTime endTime, CountdownController.UpdateTimeDelegate onUpdate)
        {
            // Any existing countdown under the same key is destroyed first, so only the newest end
            // time and update delegate stay active.
            if (CountdownController.IsCountdownActive(TASK_UC_TIMER))
            {
                CountdownController.DestroyCountdown(TASK_UC_TIMER);
            }
            // When the countdown finishes, the callback ignores its key and redraws.
            CountdownController.CreateCountdown(TASK_UC_TIMER, endTime, onUpdate, (object key) => { this.UpdateView(); });
        }

        private void HandleCrateFillVisuals(TaskCrateVH crateVH)
        {
            CompetitionDataManager manager = CompetitionDataManager.Instance;
            Task task = manager.StartedTask;
            // Redraws the pressed crate from the started task's bucket state at the crate's index
            // before the fill animation plays.
            crateVH.UpdateView(crateVH.Index, task.BucketStates[crateVH.Index], task.Def.Bucket.Argument);
            // readyToTurnIn is raised and the counter incremented before the animation starts, so
            // the UpdateView from the completion callback sees both.
            if (manager.StartedTaskIsComplete)
            {
                this.readyToTurnIn = true;
            }
            this.taskProgressAnimsRunning++;
            crateVH.PlayFillAnimation(onComplete: () =>
            {
                this.taskProgressAnimsRunning--;
                this.UpdateView();
            });
        }

        /// <summary>
        /// Fill bar event handler: if the started task is complete, it raises readyToTurnIn and
        /// redraws. That redraw plays the win animation once no crate fill animation is still
        /// running.
        /// </summary>
        private void HandleTaskFillbarComplete()
        {
            CompetitionDataManager manager = CompetitionDataManager.Instance;
            if (manager.StartedTaskIsComplete)
            {
                this.readyToTurnIn = true;
                this.UpdateView();
            }
        }

        private void OnShowTaskPreviewTooltip(GameObject tooltipTarget)
        {
            CompetitionDataManager manager = CompetitionDataManager.Instance;
            Kitty.Social.Competitions.Task[] taskChoices = manager.GetTaskChoices();
            // No tooltip is shown when there are no task choices.
            if (taskChoices.Length > 0)
            {
                //Use next tasks as proporty in Tooltip Task Preview
                Core.PropertyContainer properties = new Core.PropertyContainer();
                properties.Add("task-choices", taskChoices);
                TooltipManager.ShowTooltip(TooltipManager.TooltipType.CLAN_COMP_TASK_PREVIEW, TooltipManager.TooltipShowSide.TOP, tooltipTarget.transform, properties);
            }
        }

        private void ShowAbortTaskPopup()
        {
            // One-button popup; its first callback aborts the started task and redraws after the
            // manager finishes, and no second callback is given.
            PopupManager.Queue.Push("generic",
               (x) =>
               {
                   CompetitionDataManager.Instance.AbortTasks(this.UpdateView);
               }, null,
               new PropertyContainer(new object[]
               {
                        "numButtons",         1,
                        "titleText",          LocalizationUtils.Get("clan-comp-trash-task-header2"),
                        "bodyText",           LocalizationUtils.Get("clan-comp-trash-task-body2"),
                        "button1Text",        LocalizationUtils.Get("yes"),
               }),
               string.Empty);
        }

        private void ShowBonusPopup(Action onClose)
        {
            // Both popup callbacks call onClose, so the same action runs whichever way the popup
            // is closed.
            PopupManager.Queue.Push("generic",
                (x) =>
                {
                    onClose();
                }, (x) =>
                {
                    onClose();
                },
                new PropertyContainer(new object[]
                {
                        "numButtons",         1,
                        "titleText",          LocalizationUtils.Get("clan-comp-bonus-task-header"),
                        "bodyText",           LocalizationUtils.Get("clan-comp-bonus-task-body"),
                        "button1Text",        LocalizationUtils.Get("ok"),
                }),
                string.Empty);
        }

        private void ShowBucketLoadingPanel(TaskCrateVH crateVH)
        {
            CompetitionDataManager manager = CompetitionDataManager.Instance;
            Task task = manager.StartedTask;
            TaskBucket bucketState = task.BucketStates[crateVH.Index];
            // The tooltip shows the task icon, the player's inventory count of the bucket's item
            // cast to int, and the bucket size. Pressing load hides the tooltip, asks the manager
            // to fill this crate's bucket, and runs the fill visuals once the manager calls back.
            this.competitionVH.Tooltip.UpdateForBucketFill(ClanDataManager.GetTaskIcon(task.DefId), (int)InventoryManager.InventoryItemCount(task.Def.Bucket.Argument), bucketState.Size, crateVH.transform.position, onLoadPressed: () =>
            {
                this.competitionVH.Tooltip.Hide();
                manager.FillBucket(crateVH.Index, () =>
                {
                    this.HandleCrateFillVisuals(crateVH);
                });
            });
        }

        private void ShowGetNewTaskPopup()
        {
            PopupManager.Queue.Push("generic",
                (x) =>
                {
                    // Confirming trashes the current task choices and redraws right away, since
                    // TrashTasks takes no callback here.
                    CompetitionDataManager.Instance.TrashTasks();
                    this.UpdateView();
                }, null,
                new PropertyContainer(new object[]
                {
                        "numButtons",         1,
                        "titleText",          LocalizationUtils.Get("clan-comp-new-task-header"),
                        "bodyText",           LocalizationUtils.Get("clan-comp-new-task-body"),
                        "button1Text",        LocalizationUtils.Get("yes"),
                }),
                string.Empty);
        }

        private void ShowTaskCooldownBuyThrough()
        {
            long skipCost = CompetitionDataManager.Instance.SkipCooldownCost;
            // The purchase goes ahead only when the premium currency check passes for the skip
            // cost; otherwise this method does nothing further.
            if (UIUtil.PremiumCurrencyAvailable(skipCost))
            {
                this.BuyThroughTaskCooldown();
            }
        }

        private void BuyThroughTaskCooldown()
        {
            // The skip cost is consumed as premium currency, then the stored cooldown end is moved
            // to the current UTC time before the redraw.
            PlayerModel.Instance.CurrencyConsume("premium", (int)CompetitionDataManager.Instance.SkipCooldownCost, null).Apply();
            CompetitionDataManager.Instance.State.TaskCooldown = DateTime.UtcNow;
            this.UpdateView();
        }

        #endregion Methods
    }
}
