/*
 * Shows progress on the current task. Turn-in tasks fill a row of crates from the task's bucket
 * states. Other tasks show a progress bar, a quantity label and a description. The last drawn bar
 * value and the task id are static, so every instance, basic and bonus alike, shares them. The bar
 * snaps when nothing was drawn yet or the value drops, tweens forward otherwise, and restarts from
 * zero when the task changes. Buttons only raise global events.
 */
using UnityEngine;
using Core;
using Kitty.UI;
using Kitty.UI.State;
using Kitty.Managers;
using Kitty.Social.Competitions;
using Kitty.Utils;
using Kitty.Audio;

namespace Kitty.Social {
    public class TaskProgressVH : MonoBehaviour
    {
        private const float PROGRESS_TWEEN_TIME = 1.5f;

        [Header("Task Info")]
        [SerializeField]
        TaskRenderer turnInTaskRenderer;

        [SerializeField]
        TaskRenderer nonTurnInTaskRenderer;

        [SerializeField]
        TMPro.TextMeshPro tasksRemainingLabel;

        [Header("Turn In")]
        [SerializeField]
        UILayout crateLayout;

        [SerializeField]
        TaskCrateVH[] taskCrates;

        [Header("Non Turn In")]
        [SerializeField]
        TMPro.TextMeshPro actionLabel;

        [SerializeField]
        TMPro.TextMeshPro quantityLabel;

        [SerializeField]
        UIProgressBar nonTurnInProgress;

        [SerializeField]
        TMPro.TextMeshPro nonTurnInExtraLabel;

        [Header("Misc")]
        [SerializeField]
        UIStateController trashButtonSC;

        /// <summary>
        /// Id of the task from the latest UpdateView on any instance, compared to detect a task
        /// change.
        /// </summary>
        static string currentTaskId;

        /// <summary>
        /// -1 means no progress has been drawn yet; otherwise it holds the fraction last drawn,
        /// updated on every tween step.
        /// </summary>
        static float lastSeenProgress = -1;

        public void OnTrashPressed() {
            GlobalEventDispatcher.DispatchEvent("CLAN_COMP_TRASH_PRESSED", null);
        }

        public void OnNextTaskButtonPressed() {
            GlobalEventDispatcher.DispatchEvent("CLAN_COMP_PREVIEW_NEXT_TASK_PRESSED");
        }

        public void UpdateView(Task currentTask, float taskProgress, int tasksRemaining, LeagueDef currentLeague) {
            // A null task leaves the whole view unchanged.
            if(currentTask == null) {
                return;
            }
            TaskDef taskDef = currentTask.Def;
            /* Reset display */
            if(taskDef.Type == TaskType.TurnIn){
                turnInTaskRenderer.UpdateFromTask(currentTask, true);

                // Each crate takes the bucket at its position, with the definition's bucket
                // argument as the item id; crates past the last bucket get null and hide.
                for(int i=0; i<taskCrates.Length; i++) {
                    if(i < currentTask.BucketStates.Length) {
                        taskCrates[i].UpdateView(i, currentTask.BucketStates[i], taskDef.Bucket.Argument);
                    } else {
                        taskCrates[i].UpdateView(i, null, null);
                    }
                }
                crateLayout.Reposition();
            } else {
                nonTurnInTaskRenderer.UpdateFromTask(currentTask, true);

                // The target is a fraction of the total, so 30 of 120 gives 0.25.
                float totalSize = currentTask.TotalSize;

                /* Progress bar fill. */
                float targetProgress = taskProgress / totalSize;
                /* If the 'currentTask' has changed, reset the progress bar. */
                if(lastSeenProgress != -1 && currentTaskId != currentTask.Id) {
                    // Resetting to 0 rather than -1 makes a new task's bar tween up from empty
                    // instead of snapping.
                    lastSeenProgress = 0;
                }

                // Cancelling first stops an older tween from writing bar values after this update.
                LeanTween.cancel(this.gameObject);
                /* If reloading the scene or selecting a new task, just snap the progress bar to the right value. */
                if(lastSeenProgress == -1 || targetProgress < lastSeenProgress) {
                    // Snapping also raises the filled event at once; for example, a drop from 0.6
                    // to 0.2 jumps straight to 0.2.
                    nonTurnInProgress.value = targetProgress;
                    GlobalEventDispatcher.DispatchEvent("CLAN_COMP_TASK_FILLBAR_FILLED");
                    lastSeenProgress = targetProgress;
                } else {
                    // Tweens over 1.5 seconds, for example from 0.25 to 0.5, and stores each step
                    // so that an interrupted tween resumes from where it stopped. The filled event
                    // fires only when the tween completes.
                    LeanTween.value(this.gameObject, lastSeenProgress, targetProgress, PROGRESS_TWEEN_TIME).
                    setOnUpdate(delegate(float x){
                        nonTurnInProgress.value = x;
                        lastSeenProgress = x;
                    })
                    .setEase(LeanTweenType.easeInOutSine)
                    .setOnComplete(delegate(object x){
                        GlobalEventDispatcher.DispatchEvent("CLAN_COMP_TASK_FILLBAR_FILLED");
                    });
                }

                /* Update the total size of progress bar. */
                quantityLabel.text = LocalizationUtils.Get("n-of-m", taskProgress.ToString(), totalSize.ToString());

                nonTurnInExtraLabel.text = ClanDataManager.GetTaskDescription(currentTask);
            }

            /* Bonus tasks do not have a visible 'tasks remaining' label. */
            if(taskDef.Difficulty!=TaskDifficulty.Bonus) {
                // For bonus tasks currentLeague is never read.
                tasksRemainingLabel.text = LocalizationUtils.Get("clan-comp-tasks-remaining-n-of-m", tasksRemaining.ToString(), currentLeague.TaskCount.ToString());
            }

            // Stored last so that the next call compares against this task.
            currentTaskId = currentTask.Id;
        }
    }
}
