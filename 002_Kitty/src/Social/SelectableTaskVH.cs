/*
 * A selectable task card: UpdateView keeps the task and renders it without a countdown. The choose
 * button raises a global event that carries that task, or null if the slot was given null.
 */
using UnityEngine;
using Core;
using Kitty.UI;
using Kitty.Social.Competitions;

namespace Kitty.Social {
    public class SelectableTaskVH : MonoBehaviour
    {
        [SerializeField]
        TaskRenderer taskRenderer;

        Task task;

        public void UpdateView(Task task) {
            this.task = task;
            taskRenderer.UpdateFromTask(task, false);
        }

        public void OnChoosePressed() {
            GlobalEventDispatcher.DispatchEvent("CLAN_COMP_ON_TASK_SELECT_PRESSED", task);
        }
    }
}
