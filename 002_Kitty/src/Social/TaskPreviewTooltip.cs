/*
 * Tooltip that previews upcoming task choices. During data validation it reads a Task array under
 * the task-choices key and fills one TaskRenderer per choice. A missing or empty array fails
 * validation, and renderers without a matching choice get null and hide.
 */
using UnityEngine;
using Kitty.UI.Tooltips;
using Kitty.Social.Competitions;

namespace Kitty.Social {
    public class TaskPreviewTooltip : BaseTooltip
    {
        public const string ASSET_ID = "NextTasksTooltip";
        public const string TASK_CHOICES_KEY = "task-choices";

        [SerializeField]
        TaskRenderer[] taskRenderers;

        public override void Preshow() {
            base.Preshow();
        }

        protected override bool ValidateAndCacheData(){
            if (!base.ValidateAndCacheData()) {
                return false;
            }

            Task[] choices = data.Get<Task[]>( TASK_CHOICES_KEY );
            if (choices == null || choices.Length == 0) {
                return false;
            }

            // Choices beyond the number of renderers are not shown.
            for (int i = 0; i < taskRenderers.Length; i++) {
                if (i < choices.Length) {
                    taskRenderers[i].UpdateFromTask(choices[i]);
                } else {
                    taskRenderers[i].UpdateFromTask(null);
                }
            }

            return true;
        }
    }

}
