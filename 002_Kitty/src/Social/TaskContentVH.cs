/*
 * Drives the competition tasks panel and exposes its state controller and menu transition, which
 * switch between selection, cooldown, task progress, all-complete and competition-ended views.
 * Each Update method fills the widgets of one view. Progress goes to the basic or bonus progress
 * view according to task difficulty, and choices are spread over the selectable slots. Timers take
 * a TimeSpan from the caller. Buttons only raise global events.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Core;
using Kitty.UI;
using Kitty.UI.State;
using Kitty.Social.Competitions;
using Kitty.Managers;
using Kitty.Utils;
using Kitty.Analytics;

namespace Kitty.Social {
    public class TaskContentVH : MonoBehaviour
    {
        public const string ASSET_ID = "SocialCompetition_TasksPanel";

        private const string COMP_NOT_STARTED_LOC_ID = "clan-comp-tasks-not-started";
        /// <summary>
        /// These clip names are not used inside this class; they are public for code that runs the
        /// sequences through TaskWinAC and TaskFailAC.
        /// </summary>
        public const string TASK_WIN_ANIM = "UI_GuildComp_TaskFinish_Win";
        public const string TASK_WIN_OUT_ANIM = "UI_GuildComp_TaskFinish_Win_TransOut";
        public const string TASK_FAIL_ANIM = "UI_GuildComp_TaskFinish_Fail";
        public const string TASK_FAIL_OUT_ANIM = "UI_GuildComp_TaskFinish_Fail_TransOut";

        [Header("State")]
        [SerializeField]
        public MenuTransition menuTransition;

        [SerializeField]
        public UIStateController stateController;

        [Header("Task Selection")]
        [SerializeField]
        TMPro.TextMeshPro tasksRemainingLabel;

        [SerializeField]
        SelectableTaskVH[] selectableTasks;

        [SerializeField]
        UILayout selectableTaskLayout;

        [SerializeField]
        public SelectableTaskAnimator selectableAnimator;

        [Header("Cooldown")]
        [SerializeField]
        TMPro.TextMeshPro newTaskTimerLabel;

        [SerializeField]
        TMPro.TextMeshPro getTaskNowLabel;

        [Header("All Tasks Complete")]
        [SerializeField]
        TMPro.TextMeshPro allTaskCompleteLabel;

        [Header("Task Progress")]
        [SerializeField]
        TaskProgressVH basicTaskProgress;

        [SerializeField]
        TaskProgressVH bonusTaskProgress;

        [SerializeField]
        Kitty.UI.Tooltips.TooltipReceiver taskPreviewTooltipReceiver;

        [Header("Competition End")]
        [SerializeField]
        TMPro.TextMeshPro nextCompetitionTimer;

        [SerializeField]
        AnimationCoordinator taskWinAC;

        [SerializeField]
        AnimationCoordinator taskFailAC;

        public void OnGetNewTaskPressed() {
            GlobalEventDispatcher.DispatchEvent("CLAN_COMP_GET_NEW_TASK");
        }

        public void OnGetTaskNowPressed() {
            GlobalEventDispatcher.DispatchEvent("CLAN_COMP_GET_TASK_NOW_PRESSED");
        }

        public void OnGoToSettingsPressed() {
            GlobalEventDispatcher.DispatchEvent("CLAN_COMP_GO_TO_SETTINGS_PRESSED");
        }

        public void UpdateTaskProgress(Task currentTask, float taskProgress, int tasksRemaining, LeagueDef currentLeague) {
            // The definition is looked up by DefId only to read its difficulty: Bonus goes to
            // bonusTaskProgress, and every other difficulty goes to basicTaskProgress.
            TaskDef taskDef = ClanDataManager.GetTaskDef( currentTask.DefId );
            if(taskDef.Difficulty == TaskDifficulty.Bonus){
                bonusTaskProgress.UpdateView(currentTask, taskProgress, tasksRemaining, currentLeague);
            } else {
                basicTaskProgress.UpdateView(currentTask, taskProgress, tasksRemaining, currentLeague);
            }
        }

        public void UpdateAvailableTasks(Task[] taskChoices, int tasksRemaining, LeagueDef currentLeague, bool competitionStarted) {
            // The slot count drives the loop. Slots beyond the supplied choices, or every slot
            // when taskChoices is null, receive null, which hides their task renderer. Choices
            // beyond the slot count are ignored.
            for(int i=0; i<selectableTasks.Length; i++) {
                if(taskChoices != null && i<taskChoices.Length) {
                    selectableTasks[i].UpdateView(taskChoices[i]);
                } else {
                    selectableTasks[i].UpdateView(null);
                }
            }
            // Repositioning after every slot is updated lets the layout account for the slots that
            // were just hidden or shown.
            selectableTaskLayout.Reposition();
            UpdateTaskRemamingLabel(tasksRemaining, currentLeague, competitionStarted);
        }

        /// <summary>
        /// The same count fills both numerator and denominator, so 5 is shown as 5 of 5.
        /// </summary>
        public void UpdateTaskComplete(int taskCount){
            string taskString = taskCount.ToString();
            allTaskCompleteLabel.text = LocalizationUtils.Get("clan-comp-tasks-complete-n-of-m", new Dictionary<string,string>{{"{NUMERATOR}", taskString},{"{DENOMINATOR}", taskString}});
        }

        /// <summary>
        /// Shows the cost passed in right away; UpdateCooldownTimer then refreshes the cost from
        /// CompetitionDataManager on each timer update.
        /// </summary>
        public void UpdateForCooldown(long premiumCurrencyCost, int tasksRemaining, LeagueDef currentLeague, bool competitionStarted) {
            /* Reset the cost of the cooldown skip. */
            UpdateCooldownCostLabel(premiumCurrencyCost);
            UpdateTaskRemamingLabel(tasksRemaining, currentLeague, competitionStarted);
        }

        public void UpdateCooldownTimer(object key, TimeSpan timeLeft) {
            UpdateCooldownCostLabel(CompetitionDataManager.Instance.SkipCooldownCost);
            // Re-reading the cost on every tick keeps the get-it-now price in step while the
            // countdown runs.
            newTaskTimerLabel.text = LocalizationUtils.Get("(countdown_timer_dynamic_2fig)", timeLeft);
        }

        /* Cost should not be lower than 1, but if it is, assume free. */
        private void UpdateCooldownCostLabel(long premiumCurrencyCost) {
            // For example, a cost of 25 gives the premium get-it-now text with 25, while 0 or -3
            // give the localized free label.
            if(premiumCurrencyCost > 0) {
                getTaskNowLabel.text = RichTextUtils.GetItNowValueIcon("premium", premiumCurrencyCost);
            } else {
                getTaskNowLabel.text = LocalizationUtils.Get("cost-free");
            }
        }

        public void UpdateCompetitionEnded(object key, TimeSpan timeLeft) {
            nextCompetitionTimer.text = LocalizationUtils.Get("(countdown_timer_dynamic_2fig)", timeLeft);
        }

        /// <summary>
        /// Shared by UpdateAvailableTasks and UpdateForCooldown. Before the competition starts it
        /// ignores the counts and shows the not-started text, so currentLeague is read only after
        /// the start.
        /// </summary>
        private void UpdateTaskRemamingLabel(int tasksRemaining, LeagueDef currentLeague, bool competitionStarted) {
            /* Get Task Remaining Label */
            if(competitionStarted){
                // With 3 tasks left in a league of 10, the arguments are 3 and 10.
                tasksRemainingLabel.text = LocalizationUtils.Get("clan-comp-tasks-remaining-n-of-m", tasksRemaining.ToString(), currentLeague.TaskCount.ToString());
            } else {
                tasksRemainingLabel.text = LocalizationUtils.Get(COMP_NOT_STARTED_LOC_ID);
            }
        }

        public AnimationCoordinator TaskWinAC {
            get {return taskWinAC;}
        }

        public AnimationCoordinator TaskFailAC {
            get {return taskFailAC;}
        }

        public Kitty.UI.Tooltips.TooltipReceiver TaskPreviewTooltipReceiver {
            get { return taskPreviewTooltipReceiver; }
        }
    }
}
