/*
 * Shows one achievement group as a list entry. UpdateDisplay picks the first tier whose quest is
 * in progress or ready to claim, and from that tier it sets the state controllers, description,
 * progress meter, reward and the public State. OnCollectButtonPressed marks that tier's quest
 * claimed, raises AchievementRewardClaimedEvent, grants the reward with a tweening loot doober and
 * plays the tier's star-out animation with the claim button disabled. When a star proxy reports
 * that the out animation finished, HandleAnimationComplete runs UpdateDisplay again to advance to
 * the next tier and re-enables the button, so this relies on the subscriptions made in OnEnable.
 * CompareTo orders entries when lists of them are sorted.
 */
using System;
using System.Collections.Generic;
using Core;
using Kitty.DataModel;
using Kitty.Managers;
using Kitty.UI;
using Kitty.UI.Items;
using Kitty.UI.State;
using Kitty.Utils;
using Kitty.Utils.Logging;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;

public class AchievementEntyItem : MonoBehaviour, IComparable
{
	/// <summary>
	/// Static, so any listener hears claims from every entry; it receives the claimed tier and its
	/// group, and it is raised after the quest state is set to RewardClaimed but before the reward
	/// is added to the inventory.
	/// </summary>
	public static Action<AchievementDef, AchievementGroupDef> AchievementRewardClaimedEvent;

	[Header("UI Variables")]
    [Tooltip("Icon for the achievement group")]
    [SerializeField] private UIAsyncTexture icon;
    [Tooltip("Title for the achievement group")]
    [SerializeField] private TextMeshPro title;

    [Tooltip("Reward Icon for the achievement group")]
    [SerializeField] private ItemIcon rewardIcon;
    [Tooltip("Reward for the achievement group")]
    [SerializeField] private TextMeshPro reward;

    [Tooltip("Reward for the achievement tier")]
    [SerializeField] private TextMeshPro description;

    [Tooltip("Progress meter for achievement progress")]
    [SerializeField] private UIProgressBar progressMeter;
    [Tooltip("Lable to show x/y progress")]
    [SerializeField] private TextMeshPro meterCount;

    [Tooltip("State controller for state of achievement")]
    [SerializeField] private UIStateController overallStateController;
    [Tooltip("State controller for state of stars")]
    [SerializeField] private UIStateController starStateController;

    [Tooltip("Animation controller for star1")]
    [SerializeField] private Animation star1Controller;
    [Tooltip("Animation proxy for star1")]
    [SerializeField] private AnimatorProxy star1AnimatorProxy;
    [Tooltip("Animation controller for star2")]
    [SerializeField] private Animation star2Controller;
    [Tooltip("Animation proxy for star2")]
    [SerializeField] private AnimatorProxy star2AnimatorProxy;
    [Tooltip("Animation controller for star3")]
    [SerializeField] private Animation star3Controller;
    [Tooltip("Animation proxy for star3")]
    [SerializeField] private AnimatorProxy star3AnimatorProxy;
    [Tooltip("Animation controller to play flash on tier/state change")]
    [SerializeField] private Animation stateChangeGlowController;
    [Tooltip("Particle to play on star on entry that is in to collect state")]
    [SerializeField] private ParticleSystem starCollectParts;

    /// <summary>
    /// When staggerStateChange is true, the star-in transition is delayed by Random.Range over
    /// starInMinTime to starInMaxTime, so entries that open together do not animate in unison.
    /// </summary>
    [Tooltip("Star anim in delay for staggering in anim in stars on enter menu Min")]
    [SerializeField] private float starInMinTime;
    [Tooltip("Star anim in delay for staggering in anim in stars on enter menu Max")]
    [SerializeField] private float starInMaxTime;

    [Tooltip("Collect button")]
    [SerializeField] private UIButton claimButton;

    /// <summary>
    /// These strings are passed by name to the two UIStateController instances, so they have to
    /// match the state names set up on those controllers.
    /// </summary>
    private const string IN_PROGRESS = "InProgress";
    private const string READY_TO_COLLECT = "ReadyToCollect";
    private const string COMPLETE = "Complete";
    private const string STARS0__COMPLETE = "Stars0_Complete";
    private const string STARS1__COMPLETE__COLLECT = "Stars1_Complete_Collect";
    private const string STARS1__COMPLETE = "Stars1_Complete";
    private const string STARS2__COMPLETE__COLLECT = "Stars2_Complete_Collect";
    private const string STARS2__COMPLETE = "Stars2_Complete";
    private const string STARS3__COMPLETE__COLLECT = "Stars3_Complete_Collect";
    private const string STARS3__COMPLETE = "Stars3_Complete";
    /// <summary>
    /// Clip names played on the star Animation components; HandleAnimationComplete compares against
    /// STAR_OUT_ANIM to detect that a claim's animation has ended.
    /// </summary>
    private const string STAR_IN_ANIM = "UI_AchieveStar_In";
    private const string STAR_OUT_ANIM = "UI_AchieveStar_Out";

    /// <summary>
    /// Set only by UpdateDisplay, and read by TownHallBuildingMenu to bucket entries before
    /// sorting.
    /// </summary>
    public enum State
	{
		ReadyToCollect,
		InProgress,
		Complete,
	}

	public State state { get; private set; }

	private AchievementGroupDef groupDef;
	/// <summary>
	/// Null after UpdateDisplay means no tier is in progress or ready to claim, which is the
	/// Complete case; CompareTo relies on this too.
	/// </summary>
	private AchievementDef activeTierAchievementDef;

	/// <summary>
	/// Copied from the group and used only as the tie-breaker in CompareTo.
	/// </summary>
	private int displayIndex;

	public void Init(AchievementGroupDef groupDef)
	{
		this.groupDef = groupDef;

		// Passing true staggers the star-in animation for an entry that is ready to collect when
		// the menu opens.
		UpdateDisplay(true);

		displayIndex = groupDef.DisplayIndex;
	}

	/// <summary>
	/// Unsubscribed in OnDisable, so a disabled entry gets no completion callbacks.
	/// </summary>
	private void OnEnable()
	{
		star1AnimatorProxy.AnimationComplete += HandleAnimationComplete;
		star2AnimatorProxy.AnimationComplete += HandleAnimationComplete;
		star3AnimatorProxy.AnimationComplete += HandleAnimationComplete;
	}

	private void OnDisable()
	{
		star1AnimatorProxy.AnimationComplete -= HandleAnimationComplete;
		star2AnimatorProxy.AnimationComplete -= HandleAnimationComplete;
		star3AnimatorProxy.AnimationComplete -= HandleAnimationComplete;
	}

	private void UpdateDisplay(bool staggerStateChange)
	{
		// Cleared first so that a group whose tiers are all past ReadyToClaim falls through to the
		// Complete branch instead of keeping an earlier tier.
		activeTierAchievementDef = null;

		foreach (AchievementDef def in groupDef.AchievementDefs)
		{
			// The first match in list order wins: with tier quest states RewardClaimed,
			// InProgress, InProgress, the second tier becomes active.
			if (KittyQuestManager.GetQuestState(def.Id) == (int)BaseQuestDef.State.InProgress || KittyQuestManager.GetQuestState(def.Id) == (int)BaseQuestDef.State.ReadyToClaim)
			{
				activeTierAchievementDef = def;
				break;
			}
		}

		if (activeTierAchievementDef != null)
		{
			if (KittyQuestManager.GetQuestState(activeTierAchievementDef.Id) == (int)BaseQuestDef.State.InProgress)
			{
				overallStateController.ChangeState(IN_PROGRESS);
                state = State.InProgress;

				// The star state shows the stars already earned: tier 1 in progress shows none,
				// tier 2 one, tier 3 two; any other tier value leaves the star state unchanged.
				switch (activeTierAchievementDef.Tier)
				{
				case 1:
					starStateController.ChangeState(STARS0__COMPLETE);
					break;
				case 2:
					starStateController.ChangeState(STARS1__COMPLETE);
					break;
				case 3:
					starStateController.ChangeState(STARS2__COMPLETE);
					break;
				}
			}
			else
			{
                overallStateController.ChangeState(READY_TO_COLLECT);
                state = State.ReadyToCollect;

                // The delayed lambda reads activeTierAchievementDef when it fires, not when it is
                // scheduled.
                if (staggerStateChange)
                {
                    DelayedCallController.DelayCall(Random.Range(starInMinTime, starInMaxTime), () => TransitionInStars());
                }
                else
                {
                    TransitionInStars();
                }
			}

            // Only the first completion requirement is used, both for the {VALUE} placeholder and
            // for the meter below, and only the first reward is displayed, so every tier needs at
            // least one of each.
            description.text = LocalizationUtils.Get(groupDef.DescriptionString, new Dictionary<string, string> { { "{VALUE}", activeTierAchievementDef.CompletionReqList[0].Target.ToString() } });

            int progressAmount = KittyQuestManager.GetCompletionReqProgressValue(activeTierAchievementDef.Id, activeTierAchievementDef.CompletionReqList[0].Id);
            int targetAmount = activeTierAchievementDef.CompletionReqList[0].Target;

            // Clamped so the label and meter never go past full: progress 12 with target 10 shows
            // 10 of 10 and a meter value of 1.
            if (progressAmount > targetAmount)
            {
                progressAmount = targetAmount;
            }

            meterCount.text = LocalizationUtils.Get("n-of-m", new Dictionary<string, string> { { "{NUMERATOR}", progressAmount.ToString() }, { "{DENOMINATOR}", targetAmount.ToString() } });

            // A zero target skips the division, and the meter keeps whatever value it already had.
            if (targetAmount != 0)
            {
                progressMeter.value = (float)progressAmount / (float)targetAmount;
            }

            BaseQuestDef.RewardDef rewardDef = activeTierAchievementDef.RewardDefList[0];
            reward.text = rewardDef.Value.ToString();
            rewardIcon.ItemId = rewardDef.Type;
        }
		else
		{
			state = State.Complete;

			overallStateController.ChangeState(COMPLETE);
			starStateController.ChangeState(STARS3__COMPLETE);

            // With every tier done, the description quotes the last tier's target; with targets
            // 10, 50 and 100 it shows 100. This needs a non-empty AchievementDefs list.
            description.text = LocalizationUtils.Get(groupDef.DescriptionString, new Dictionary<string, string> { { "{VALUE}",  groupDef.AchievementDefs[groupDef.AchievementDefs.Count - 1].CompletionReqList[0].Target.ToString() } });
        }

        title.text = LocalizationUtils.Get(groupDef.TitleString);
        icon.TextureAssetId = groupDef.IconAssetId;
    }

    public void OnCollectButtonPressed()
    {
        // Only a tier that is ready to claim can be collected; the quest state changes to
        // RewardClaimed at once, so a second press finds this check false.
        if(KittyQuestManager.GetQuestState(activeTierAchievementDef.Id) == (int)BaseQuestDef.State.ReadyToClaim)
        {
            // Stays disabled until HandleAnimationComplete re-enables it after the star-out
            // animation.
            claimButton.enabled = false;

            // The state is set before the event fires, so listeners counting claimed tiers already
            // include this one.
            KittyQuestManager.SetQuestState(activeTierAchievementDef.Id, (int)BaseQuestDef.State.RewardClaimed);

            if (AchievementRewardClaimedEvent != null)
            {
                AchievementRewardClaimedEvent(activeTierAchievementDef, groupDef);
            }

			BaseQuestDef.RewardDef rewardDef = activeTierAchievementDef.RewardDefList[0];

			IDeltaContext deltaContext = InventoryManager.AddAchievementInventoryItem(rewardDef.Type, rewardDef.Value, activeTierAchievementDef.Id);
			LootManager.CreateTweeningLootDoober(deltaContext, rewardDef.Type, rewardDef.Value, DooberManager.RandomizeUIStartPoint(reward.transform.position));

            // The star for the claimed tier animates out; its proxy's completion then drives the
            // refresh to the next tier.
            switch (activeTierAchievementDef.Tier)
            {
                case 1:
                    star1Controller.Play(STAR_OUT_ANIM);
                    break;
                case 2:
                    star2Controller.Play(STAR_OUT_ANIM);
                    break;
                case 3:
                    star3Controller.Play(STAR_OUT_ANIM);
                    break;
            }
            // Stops the particles started in TransitionInStars for the ready-to-collect state.
            starCollectParts.Stop();
        }
    }

    /// <summary>
    /// For tier N it shows the collect variant of N stars and plays the N-th star's in animation;
    /// with no active tier it shows all three stars.
    /// </summary>
    private void TransitionInStars()
    {
        if(activeTierAchievementDef != null)
        {
            switch (activeTierAchievementDef.Tier)
            {
                case 1:
                    starStateController.ChangeState(STARS1__COMPLETE__COLLECT);
                    star1Controller.Play(STAR_IN_ANIM);
                    break;
                case 2:
                    starStateController.ChangeState(STARS2__COMPLETE__COLLECT);
                    star2Controller.Play(STAR_IN_ANIM);
                    break;
                case 3:
                    starStateController.ChangeState(STARS3__COMPLETE__COLLECT);
                    star3Controller.Play(STAR_IN_ANIM);
                    break;
            }
            starCollectParts.Play();
        }
        else
        {
            starStateController.ChangeState(STARS3__COMPLETE);
        }
    }

    /// <summary>
    /// Shared by all three star proxies; in-animation completions are ignored. Passing false shows
    /// the next tier's stars at once if that tier is also ready to collect.
    /// </summary>
    private void HandleAnimationComplete(string animation)
    {
        if(animation == STAR_OUT_ANIM)
        {
            UpdateDisplay(false);

            stateChangeGlowController.Play();
            claimButton.enabled = true;
        }
    }

    /// <summary>
    /// Returning 1 for null puts this entry after null. Entries without an active tier sort first,
    /// ordered by displayIndex. Otherwise an entry whose active tier sits later in its group's list
    /// sorts earlier: index 0 against index 2 gives 2.CompareTo(0) = 1, so this entry goes after
    /// the other. Equal indexes fall back to displayIndex ascending, and comparing with any other
    /// type throws.
    /// </summary>
    public int CompareTo(object obj)
    {
        if (obj == null)
        {
            return 1;
        }

        AchievementEntyItem otherAchievementEntryItem = obj as AchievementEntyItem;

        if (otherAchievementEntryItem != null)
        {
            if(activeTierAchievementDef == null && otherAchievementEntryItem.activeTierAchievementDef == null)
            {
                return displayIndex.CompareTo(otherAchievementEntryItem.displayIndex);
            }
            else if (activeTierAchievementDef == null && otherAchievementEntryItem.activeTierAchievementDef != null)
            {
                return -1;
            }
            else if(activeTierAchievementDef != null && otherAchievementEntryItem.activeTierAchievementDef == null)
            {
                return 1;
            }

            int thisActiveIndex = groupDef.AchievementDefs.IndexOf(this.activeTierAchievementDef);
            int otherIndex = otherAchievementEntryItem.groupDef.AchievementDefs.IndexOf(otherAchievementEntryItem.activeTierAchievementDef);

            if (thisActiveIndex == otherIndex)
            {
                return displayIndex.CompareTo(otherAchievementEntryItem.displayIndex);
            }
            else
            {
                return otherIndex.CompareTo(thisActiveIndex);
            }
        }
        else
        {
            throw new ArgumentException("Attempting to compare an acheievment entry item against another type");
        }
    }
}
