/*
 * Renders a task's action name, icon, time limit, points and description into whichever labels are
 * assigned, and hides itself for a null task or definition. UpdateFromTask first stops any running
 * countdown. For an active task with a time limit, it starts a coroutine that rewrites the time
 * label every real-time second until StartedTs plus the duration has passed, then raises an
 * expired event.
 */
using UnityEngine;
using System.Collections;
using Core;
using Kitty.UI;
using Kitty.Managers;
using Kitty.Utils;
using Kitty.Social.Competitions;

namespace Kitty.Social {

    public class TaskRenderer : MonoBehaviour
    {
        [SerializeField]
        TMPro.TextMeshPro taskDesc;

        [SerializeField]
        TMPro.TextMeshPro taskAction;

        [SerializeField]
        UIAsyncTexture taskIcon;

        [SerializeField]
        TMPro.TextMeshPro timeLabel;

        [SerializeField]
        TMPro.TextMeshPro pointsLabel;

        private void UpdateFromDef(TaskDef taskDef){
            // Each widget is optional and skipped when unassigned, so one renderer serves layouts
            // that use different subsets of labels.
            if(taskDef == null) {
                gameObject.SetActive(false);
            } else {
                if(taskAction != null){
                    taskAction.text = ClanDataManager.GetTaskTypeName(taskDef.Id);
                }

                if(taskIcon != null) {
                    taskIcon.SetTextureAssetId(ClanDataManager.GetTaskIcon(taskDef.Id));
                }

                if(timeLabel != null) {
                    /* Need special case for = 0, because some tasks do not have time limits. */
                    if(taskDef.Duration.Ticks==0) {
                        timeLabel.text = LocalizationUtils.Get("GuildCompetitionComplete_No_Time_Limit");
                    } else {
                        // Shows the full duration; for an active task the live countdown then
                        // overwrites this label.
                        timeLabel.text = LocalizationUtils.Get("(countdown_timer_dynamic_2fig_trim)", taskDef.Duration);
                    }
                }

                if(pointsLabel != null) {
                    pointsLabel.text = ClanDataManager.GetTaskPoints(taskDef.Id).ToString();
                }

                if(!gameObject.activeSelf){
                    gameObject.SetActive(true);
                }
            }
        }

        /* Counts down until the task expires. That will happen if not turned in within the time limit. */
        public void UpdateFromTask(Task task, bool activeTask = false){
            // Stopping first keeps a countdown from a previously shown task from overwriting the
            // label or raising the expired event for the new task.
            StopAllCoroutines();

            if(task == null) {
                gameObject.SetActive(false);
            } else {
                UpdateFromDef(task.Def);
                if(taskDesc!=null) {
                    taskDesc.text = LocalizationUtils.Get(ClanDataManager.GetTaskDescription(task));
                }
                // The end time is StartedTs plus the duration, so a task started at 10:00 with a 2
                // hour limit counts down to 12:00, measured against DateTime.UtcNow.
                if(activeTask) {
                    /* Update Countdown if there is a time limit. */
                    if(task.Def.Duration.Ticks > 0)
                        StartCoroutine("CountdownTimer", task.StartedTs.Add(task.Def.Duration));
                }
            }
        }

        /// <summary>
        /// WaitForSecondsRealtime uses unscaled time, so the countdown keeps real pace when the
        /// time scale changes. The label gets one last update with the zero or negative remainder
        /// before the loop exits.
        /// </summary>
        IEnumerator CountdownTimer(System.DateTime endTime){
            while(true) {
                System.TimeSpan timeLeft = endTime - System.DateTime.UtcNow;
                if(timeLabel != null) {
                    timeLabel.text = LocalizationUtils.Get("(countdown_timer_dynamic_2fig)", timeLeft);
                }
                /* Wait one second and loop, or fire event that the task has expired */
                if(timeLeft.Ticks > 0) {
                    yield return new WaitForSecondsRealtime(1f);
                } else {
                    break;
                }
            }

            // Reached only when the countdown ends; a coroutine stopped by StopAllCoroutines or by
            // deactivating the object never raises it.
            GlobalEventDispatcher.DispatchEvent("CLAN_COMP_CURRENT_TASK_EXPIRED");
        }
    }
}
