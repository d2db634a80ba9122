/*
 * Drives one catchable spot in a fishing chunk. Init places it and, when its value object already
 * carries a fish id, reveals it straight away. A tool used on it goes through UseTool, which asks
 * the FishingController to record a catch or a radar reveal and then plays the matching visual
 * step. A catch hides the outline, plays a splash and sends a doober from the fish's on-screen
 * position to a UI target. When that tween ends, OnCatchComplete runs the caller's callback and
 * then OnComplete, which lets the owning chunk dispose and destroy this view.
 */
using System;
using UnityEngine;
using Core;
using Kitty.Managers;
using Kitty.DataModel.Fishing;
using Kitty.GameStates.World.Actions;
using Kitty.GameStates.World.Doobers;
using Kitty.Tracking;
using Kitty.GameStates;

namespace Kitty.GameStates.World.Fishing
{
	public class CatchableView : ChunkObjectView
	{
		private const string FISHING_BUCKET_NAME = "fishingpondcat:attach_fish";

		[SerializeField]
		private GameObject outlineGO;

		[SerializeField]
		private Animator fishOutlineAnimator;

		[SerializeField]
		private SpriteRenderer outlineSpriteRenderer;

		[SerializeField]
		private Color defaultOutlineSpriteColor;

		[SerializeField]
		private string definitionType;

		[Header("Catch Animations")]
		[SerializeField]
		private float initialCatchYOffset;

		[SerializeField]
		private float initialCatchTime;

		[SerializeField]
		private float fishCurveT;

		[SerializeField]
		private float fishCurveHeight;

		[SerializeField]
		private float fishCurveTweenTime;

		[SerializeField]
		private Vector3 finalScale;

		/// <summary>
		/// Holds the fish id and catch result for this spot. Reveal, Catch and UseTool replace it,
		/// and Dispose disposes it and leaves it null.
		/// </summary>
		private CatchableVO catchableVO;

		/// <summary>
		/// Set by Catch and run only when the doober tween ends. Dispose clears it.
		/// </summary>
		private Action onCatchCompleteCallback;

		public CatchableVO CatchableVO
		{
			get
			{
				return catchableVO;
			}
		}

		public virtual string DefinitionType
		{
			get
			{
				return definitionType;
			}
		}

		/// <summary>
		/// The base Init runs first so that position, guid and the highlight renderers are ready
		/// before SetSelection tints them. A spot saved as revealed already has a fish id here, so
		/// it is revealed without animation.
		/// </summary>
		public void Init(int chunkIndex, string catchableGuid, Action<string> removeObject, CatchableVO catchableVO, CatchableDef def)
		{
			Init(chunkIndex, catchableGuid, removeObject, def);
			this.catchableVO = catchableVO;
			outlineGO.SetActive(true);
			SetSelection(ChunkObjectSelection.None);
			if (!string.IsNullOrEmpty(this.CatchableVO.FishId))
			{
				Reveal(catchableVO, false, null);
			}
		}

		/// <summary>
		/// Cancels any LeanTween still running on this object and tells marker listeners to drop
		/// this spot before the value object is released.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			LeanTween.cancel(gameObject);
			GlobalEventDispatcher.DispatchEvent("FISH_DESTROY_MARKER", this);
			catchableVO.Dispose();
			catchableVO = null;
			onCatchCompleteCallback = null;
		}

		/// <summary>
		/// With no fish id, this only stores the value object. Nothing is dispatched and
		/// animationComplete is not invoked. With a fish id, the marker event fires, the callback
		/// runs at once, and the GameObject is renamed to the fish id.
		/// </summary>
		public void Reveal(CatchableVO catchableVO, bool playAnim = true, Action animationComplete = null)
		{
			this.catchableVO = catchableVO;
			if (!string.IsNullOrEmpty(catchableVO.FishId))
			{
				GlobalEventDispatcher.DispatchEvent("FISH_CREATE_MARKER", this);
				if (animationComplete != null)
				{
					animationComplete();
				}

				base.transform.name = catchableVO.FishId;
			}
		}

		/// <summary>
		/// catchComplete is stored and runs later from OnCatchComplete, not here. The fish
		/// definition supplies the doober icon.
		/// </summary>
		public void Catch(CatchableVO catchableVO, Action catchComplete, FishingController controller)
		{
			this.catchableVO = catchableVO;
			onCatchCompleteCallback = catchComplete;
			GlobalEventDispatcher.DispatchEvent("FISH_CREATE_MARKER", this);

			HideOutline();
			FishingFXContainer.Instance.PlayBigSploosh(transform.position, transform);

            var tempFishPos = new Vector3(transform.position.x, transform.position.y, transform.position.z);
            // The fish position is projected to screen space through the fishing camera and then
            // unprojected by the UI camera. The doober therefore starts where the fish appears on
            // screen, but in UI world space.
            var screenPt = controller.FishingAction.FishingView3D.FishingCamera.WorldToScreenPoint(tempFishPos);
		    // ScreenToWorldPoint reads z as the distance from the UI camera, so the fishing
		    // camera's depth is dropped.
		    screenPt.z = 0;
		    var uiWorldPoint = UICamera.mainCamera.ScreenToWorldPoint(screenPt);
            var fishDef = ItemManager.GetItemDef<FishItemDef>(catchableVO.FishId);

            DooberManager.Instance.AddTweeningDoober(new DooberParams
            {
                Icon = fishDef.IconAssetId,
                StartPosUIWorldSpace = uiWorldPoint,
                Destination = controller.FishingAction.FishingView2D.TweenItemToTranform,
                OnComplete = OnCatchComplete,
            });
		}

		/// <summary>
		/// Runs when the doober reaches its destination. It removes the marker, runs the caller's
		/// callback, and then calls OnComplete. OnComplete makes the chunk dispose and destroy this
		/// view, so nothing on it should be used after this call.
		/// </summary>
		private void OnCatchComplete(Doober doober)
		{
			GlobalEventDispatcher.DispatchEvent("FISH_DESTROY_MARKER", this);
			if (onCatchCompleteCallback != null)
			{
				onCatchCompleteCallback();
			}
			OnComplete();
		}

		private void HideOutline()
		{
			outlineGO.SetActive(false);
		}

		private void ShowOutline()
		{
			outlineGO.SetActive(true);
		}

		private void ShowMesh()
		{
			outlineGO.SetActive(false);
		}

		/// <summary>
		/// Radar can target only spots whose fish is still unknown. Destroy-obstacle tools never
		/// target catchables, and every other tool can.
		/// </summary>
		public override bool CanBeTargeted(FishingToolDef.ToolAction toolAction)
		{
			switch (toolAction)
			{
			case FishingToolDef.ToolAction.DestroyObstacle:
				return false;
			case FishingToolDef.ToolAction.Radar:
				return string.IsNullOrEmpty(catchableVO.FishId);
			default:
				return true;
			}
		}

		/// <summary>
		/// Unlike CanBeTargeted, this treats Radar as valid even on a spot that is already
		/// revealed.
		/// </summary>
		public override bool IsValidTarget(FishingToolDef.ToolAction toolAction)
		{
			if (toolAction != FishingToolDef.ToolAction.DestroyObstacle)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// For Lure and Net, the controller records the catch and adds the fish to the inventory
		/// before the catch animation starts. Radar stores a fish id for this guid and reveals it.
		/// Any other action just calls actionComplete.
		/// </summary>
		public override void UseTool(FishingToolDef fishingToolDef, FishingController controller, Action actionComplete)
		{
			switch (fishingToolDef.ActionType)
			{
			case FishingToolDef.ToolAction.Lure:
			case FishingToolDef.ToolAction.Net:
				catchableVO = controller.CatchCatchable(ChunkIndex, Guid, fishingToolDef);
				Catch(catchableVO, actionComplete, controller);
				break;
			case FishingToolDef.ToolAction.Radar:
				catchableVO = controller.RevealFish(ChunkIndex, Guid, fishingToolDef);
				Reveal(catchableVO, true, actionComplete);
				break;
			case FishingToolDef.ToolAction.DestroyObstacle:
			default:
				actionComplete();
				break;
			}
		}

		/// <summary>
		/// The bounds are centred on the transform position of the first BoxCollider under the
		/// outline and take that collider's local size.
		/// </summary>
		public Bounds GetBounds()
		{
			BoxCollider outlineCollider = outlineGO.GetComponentInChildren<BoxCollider>();
			return new Bounds(outlineCollider.transform.position, outlineCollider.size);
		}

		/// <summary>
		/// Replaces the base behaviour. For None, every renderer gets the single serialized
		/// defaultOutlineSpriteColor instead of its saved colour, and no defaultColors check is
		/// made.
		/// </summary>
		public override void SetSelection(ChunkObjectSelection selection)
		{
			for (int i = 0; i < renderersToHighlight.Length; i++)
			{
				switch (selection)
				{
				case ChunkObjectSelection.None:
					renderersToHighlight[i].material.color = defaultOutlineSpriteColor;
					break;
				case ChunkObjectSelection.Valid:
					renderersToHighlight[i].material.color = validSelectColor;
					break;
				case ChunkObjectSelection.Invalid:
					renderersToHighlight[i].material.color = invalidSelectColor;
					break;
				}
			}
		}
	}
}
