/*
 * Town hall menu listing every in-game achievement group. Init shows the city name, clones one
 * AchievementEntyItem per group from a template, sorts them, fills in the claimed count, shows the
 * menu and subscribes to the static claim event, which Dispose removes again. Entries are grouped
 * ready-to-collect, then in-progress, then complete, and each group is sorted with the entry's
 * CompareTo; the sibling order is then rewritten so the grid lays them out in that order. Editing
 * the name opens ChangeCityNameUI and dispatches CITY_NAME_CHANGED only when the result differs
 * from the current name.
 */
using Core;
using Kitty.DataModel;
using Kitty.GameStates.World.UI.Settings;
using Kitty.Managers;
using Kitty.UI;
using Kitty.Utils;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Kitty.GameStates.World
{
    public class TownHallBuildingMenu : BaseMenu
    {
        public const string ASSET_ID = "townhallbuildingmenu";

        [Header("UI Variables")]
        [Tooltip("Label for player's city name")]
        [SerializeField] private TextMeshPro cityNameHeaderLabel;
        [Tooltip("UI layout to position name and achievement count")]
        [SerializeField] private UILayout headerLayout;
        [Tooltip("Label for count of achievements")]
        [SerializeField] private TextMeshPro achievementsCountLabel;
        [Tooltip("Parent for new entires once spawned")]
        [SerializeField] private Transform scrollListContentsTransform;
        [Tooltip("Grid to call excecute on once all entires have been spawned")]
        [SerializeField] private UIGrid scrollListGrid;
        [Tooltip("Template to create entry from")]
        [SerializeField] private GameObject achievementTemplateObject;

        private const string COUNT_LOC_TAG = "Achievements_Header_Complete";
        /// <summary>
        /// The denominator assumes three tiers per group: 5 groups gives 15. The numerator counts
        /// the tiers that are actually claimed.
        /// </summary>
        private const int ACHIEVEMENT_COUNT_MULTIPLIER = 3;


        /// <summary>
        /// Replaced in PopulateAchievementsScrollView by a new list in display order.
        /// </summary>
        private List<AchievementEntyItem> achievementEntries = new List<AchievementEntyItem>();

        public override void Init(System.Action closeCallback)
        {
            base.Init(closeCallback);

            RefreshCityName();
            PopulateAchievementsScrollView();
            RefreshCompletedCount();

            Show();

            // The event is static, so it outlives this menu; the removal in Dispose keeps a
            // disposed menu from receiving claims.
            AchievementEntyItem.AchievementRewardClaimedEvent += HandleAchievementRewardCollected;
        }

        public override void Dispose()
        {
            AchievementEntyItem.AchievementRewardClaimedEvent -= HandleAchievementRewardCollected;

            base.Dispose();
        }

        public void OnEditNameButtonPressed()
        {
            CityNameParams cityNameParams = new CityNameParams()
            {
                CityName = CityPropertiesManager.CityName,
                MinCityNameLength = CityPropertiesManager.MinCityNameLength,
                MaxCityNameLength = CityPropertiesManager.MaxCityNameLength,
            };
           
            ChangeCityNameUI changeCityNameUI = ChangeCityNameUI.CreateInstance(transform);
            changeCityNameUI.Show(cityNameParams, false, () =>
            {
                // Compared with the name captured before the dialog opened, so an unchanged name
                // dispatches nothing.
                if(changeCityNameUI.ResultCityName != cityNameParams.CityName)
                {
                    GlobalEventDispatcher.DispatchEvent("CITY_NAME_CHANGED", changeCityNameUI.ResultCityName);
                }

                // Passes the menu's closeOnVeilClick setting back to EnableCloseOnVeilClick, then
                // reshows the name in case it changed.
                EnableCloseOnVeilClick(closeOnVeilClick);
                RefreshCityName();
            });
        }

        private void RefreshCityName()
        {
            cityNameHeaderLabel.text = CityPropertiesManager.CityName;
            // The label is sized to its text before the layout repositions, so the achievement
            // count is placed against the new width.
            cityNameHeaderLabel.GetComponent<TextWidgetSizeSetter>().SetWidgetToTextSize();

            headerLayout.Reposition();
        }

        private void PopulateAchievementsScrollView()
        {
            foreach (AchievementGroupDef def in AchievementsManager.InGameAchievementGroups)
            {
                GameObject entryObject = Instantiate(achievementTemplateObject);
                // Passing false keeps the clone's local position, rotation and scale rather than
                // its world transform.
                entryObject.transform.SetParent(scrollListContentsTransform, false);

                AchievementEntyItem achievEntry = entryObject.GetComponent<AchievementEntyItem>();
                achievEntry.Init(def);

                achievementEntries.Add(achievEntry);
            }

            // Hidden only after all entries are cloned, so the clones keep the template's active
            // state while the template itself no longer shows.
            achievementTemplateObject.SetActive(false);

            List<AchievementEntyItem> readyToCompleteAchievements = new List<AchievementEntyItem>();
            List<AchievementEntyItem> inProgressAchievements = new List<AchievementEntyItem>();
            List<AchievementEntyItem> completeAchievements = new List<AchievementEntyItem>();

            // The state is already valid here because Init ran UpdateDisplay synchronously.
            foreach (AchievementEntyItem achEntry in achievementEntries)
            {
                switch(achEntry.state)
                {
                    case AchievementEntyItem.State.ReadyToCollect:
                        readyToCompleteAchievements.Add(achEntry);
                        break;

                    case AchievementEntyItem.State.InProgress:
                        inProgressAchievements.Add(achEntry);
                        break;

                    case AchievementEntyItem.State.Complete:
                        completeAchievements.Add(achEntry);
                        break;
                }
            }

            readyToCompleteAchievements.Sort();
            inProgressAchievements.Sort();
            completeAchievements.Sort();

            achievementEntries = new List<AchievementEntyItem>();
            achievementEntries.AddRange(readyToCompleteAchievements);
            achievementEntries.AddRange(inProgressAchievements);
            achievementEntries.AddRange(completeAchievements);

            // Moving each entry to last in list order makes the transform order match the sorted
            // list, which the grid then lays out.
            foreach (AchievementEntyItem achEntry in achievementEntries)
            {
                achEntry.transform.SetAsLastSibling();
            }

            scrollListGrid.Reposition();
        }

        private void HandleAchievementRewardCollected(AchievementDef achievDef, AchievementGroupDef groupDef)
        {
            // Only the count refreshes; each entry updates its own display after its animation,
            // and the list is not re-sorted.
            RefreshCompletedCount();
        }

        private void RefreshCompletedCount()
        {
            int maxCount = AchievementsManager.InGameAchievementGroups.Count * ACHIEVEMENT_COUNT_MULTIPLIER;
            int completeCount = 0;

            foreach(AchievementGroupDef groupDef in AchievementsManager.InGameAchievementGroups)
            {
                foreach(AchievementDef achievDef in groupDef.AchievementDefs)
                {
                    // Only RewardClaimed counts, so a tier that is ready to claim but not yet
                    // collected is not included.
                    if(KittyQuestManager.GetQuestState(achievDef.Id) == (int)BaseQuestDef.State.RewardClaimed)
                    {
                        completeCount++;
                    }
                }
            }

            achievementsCountLabel.text = LocalizationUtils.Get(COUNT_LOC_TAG, new Dictionary<string, string> { { "{NUMERATOR}", completeCount.ToString() }, { "{DENOMINATOR}", maxCount.ToString() } });
        }
    }
}
