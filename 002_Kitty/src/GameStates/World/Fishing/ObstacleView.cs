/*
 * Represents an obstacle inside a chunk. Init scales it and shows one randomly chosen child mesh.
 * It accepts every tool except Radar, but only Move and DestroyObstacle count as valid targets.
 * Destroying it asks the controller to remove the debris, plays effects, and reports completion at
 * once.
 */
using System;
using Kitty.DataModel.Fishing;
using Kitty.Managers;
using Kitty.Utils.Localization;
using UnityEngine;

namespace Kitty.GameStates.World.Fishing
{
    public class ObstacleView: ChunkObjectView
    {
        public void Init(int chunkIndex, string obstacleGuid, Action<string> removeObject, ObstacleDef def)
        {
            base.Init(chunkIndex, obstacleGuid, removeObject, def);
            transform.localScale = def.Scale;

            // activate a random mesh child
            int activateIndex = UnityEngine.Random.Range(0, transform.childCount);

            // Only the randomly picked child stays active. Random.Range with int bounds excludes
            // the upper bound, so the pick is always a real child index.
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(activateIndex == i);
            }
        }

        public override bool CanBeTargeted(FishingToolDef.ToolAction toolAction)
        {
            switch (toolAction)
            {
                case FishingToolDef.ToolAction.Radar:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Lure and Net can aim at an obstacle but are marked invalid. This is how an obstacle
        /// shows the tool as blocked.
        /// </summary>
        public override bool IsValidTarget(FishingToolDef.ToolAction toolAction)
        {
            switch (toolAction)
            {
                case FishingToolDef.ToolAction.DestroyObstacle:
                case FishingToolDef.ToolAction.Move:
                    return true;
            }

            return false;
        }

        public override void UseTool(FishingToolDef fishingToolDef, FishingController controller, Action actionComplete)
        {
            switch (fishingToolDef.ActionType)
            {
                case FishingToolDef.ToolAction.DestroyObstacle:
                    controller.DestroyDebris(ChunkIndex, Guid);
                    FishingFXContainer.Instance.PlayRipple(transform.position, transform.parent);
                    FishingFXContainer.Instance.PlayRocksExplode(transform.position, transform.parent);

                    // Completion is reported straight away, so the tool controller's countdown can
                    // reach zero before its UseTool loop ends.
                    actionComplete();
                    OnComplete();
                    break;
                case FishingToolDef.ToolAction.Lure:
                case FishingToolDef.ToolAction.Move:
                default:
                    actionComplete();
                    break;
            }
        }

        /// <summary>
        /// Obstacles show no selection highlight.
        /// </summary>
        public override void SetSelection(ChunkObjectSelection selection)
        {
            
        }
    }
}
