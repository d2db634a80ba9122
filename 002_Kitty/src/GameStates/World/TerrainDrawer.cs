using System;
using System.Collections.Generic;
using Core;
using Kitty.DataModel;
using Kitty.Managers;
using Kitty.Utils;
using UnityEngine;

namespace Kitty.GameStates.World
{
    /// <summary>
    /// Tabbed list of terrain items; items are rebuilt on open and tab change and refreshed in
    /// place on currency or level changes.
    /// </summary>
    public class TerrainDrawer : MonoBehaviour
    {   
        public event Action<TerrainDrawerItem> ItemSelectedEvent = delegate { };

        [Header("UI Variables")]
        [Tooltip("Container that shows unlock requirements")]
        [SerializeField]
        private Transform itemContainerTransform;

        [Tooltip("Terrain item template prefab")]
        [SerializeField]
        private GameObject itemPrefab;

        [Tooltip("Container for the different terrain categories")]
        [SerializeField]
        private Transform tabContainer;

        [Tooltip("Scroll view containing the items")]
        [SerializeField]
        private UIScrollView scrollView;

        [Tooltip("Grid containing the items")]
        [SerializeField]
        private UIGrid grid;

        private List<UIToggle> tabToggles = new List<UIToggle>();

        private bool initialized = false;
        private Action openCloseCompleteCallback;

        public void Init()
        {
            grid.onCustomSort = ItemSort;
            // Detached and hidden so the template is never part of the grid and clones start from
            // it.
            itemPrefab.transform.parent = null;
            itemPrefab.gameObject.SetActive(false);

            // Setup tab section
            List<TerrainCategoryDef> categories = TerrainManager.Categories;
            foreach (Transform tab in tabContainer)
            {
                var toggle = tab.GetComponent<UIToggle>();
                if (toggle == null)
                {
                    continue;
                }
                var index = tabToggles.Count;
                // Tabs map to categories by position among toggles; extra tabs beyond the category
                // count are hidden.
                if(index >= categories.Count)
                {
                    // Over-arching category count is defined in content, deactivate any unused tabs.
                    toggle.gameObject.SetActive(false);
                    continue;
                }
                
                tab.FindChildComponent<UILabel>("Label").text = LocalizationUtils.Get(categories[index].DisplayNameId);
                tabToggles.Add(toggle);
            }

            initialized = true;
            // Reset only builds once initialized is true, so it must follow the flag.
            Reset();
            // Closing also unsubscribes player events, which is harmless before any Open.
            Close();
        }

        public void Dispose()
        {
            if (itemPrefab != null)
            {
                UnityEngine.Object.Destroy(itemPrefab);
            }

            // Clear runs after the sort is detached so destroying items does not trigger sorting
            // through this drawer.
            grid.onCustomSort = null;
            Clear();
            PlayerModel.Instance.CurrencyChangedEvent -= OnCurrencyChanged;
            PlayerModel.Instance.XpChangedEvent -= OnAccountXpChanged;
        }

        /// <summary>
        /// Returns the id of the category whose tab is active, or the first category
        /// </summary>
        private string GetActiveCategory()
        {
            for (int i = 0; i < tabToggles.Count; i++)
            {
                if (tabToggles[i].value)
                {
                    // Tab order must match TerrainManager.Categories order.
                    return TerrainManager.Categories[i].Id;
                }
            }

            // Throws when there are no categories.
            return TerrainManager.Categories[0].Id;
        }

        /// <summary>
        /// Handles sorting for drawer items
        /// </summary>
        /// <param name="a">GameObject a</param>
        /// <param name="b">GameObject b</param>
        /// <returns>Sorted index postion of a</returns>
        private int ItemSort(Transform a, Transform b)
        {
            // Null or missing defs sort before everything; this includes the none item, keeping it
            // first.
            if (a == null || b == null)
            {
                return -1;
            }

            var itemA = a.GetComponent<TerrainDrawerItem>().TerrainItemDef;
            var itemB = b.GetComponent<TerrainDrawerItem>().TerrainItemDef;
            if (itemA == null || itemB == null)
            {
                return itemA == itemB ? 0 : itemA == null ? -1 : 1;
            }

            if (itemA.DisplayIndex < itemB.DisplayIndex)
            {
                return -1;
            }
            else if (itemA.DisplayIndex == itemB.DisplayIndex)
            {
                return 0;
            }
            
            return 1;
        }

        public void Reset()
        {
            if (!initialized)
            {
                return;
            }

            Clear();
            CreateItems();
        }

        public void Open(Action openCompleteCallback = null)
        {
            // Rebuilding on each open resets selection disabling from the last pick.
            Reset();
            openCloseCompleteCallback = openCompleteCallback;
            gameObject.SetActive(true);
            // Subscriptions last only while open; Close and Dispose remove them.
            PlayerModel.Instance.CurrencyChangedEvent += OnCurrencyChanged;
            PlayerModel.Instance.XpChangedEvent += OnAccountXpChanged;
        }

        public void Close(Action closeCompleteCallback = null)
        {
            // Callback fires later from OnTweenComplete; a new open or close replaces any pending
            // one.
            openCloseCompleteCallback = closeCompleteCallback;
            gameObject.SetActive(false);
            PlayerModel.Instance.CurrencyChangedEvent -= OnCurrencyChanged;
            PlayerModel.Instance.XpChangedEvent -= OnAccountXpChanged;
        }

        public void Clear()
        {
            // Destroy is deferred, so DestroyItem unparents each child first or this loop would
            // never end.
            while (itemContainerTransform.childCount > 0)
            {
                DestroyItem(itemContainerTransform.GetChild(0).gameObject);
            }
        }

        public void CreateItems()
        {
            string tabName = GetActiveCategory();

            // Always add None Item at the start
            AddItem(null, null);

            // Add Cell Selection Items
            var terrainItemDefs = TerrainManager.GetTerrainItemDefsByCategory(tabName); 
            for(int i = 0; i < terrainItemDefs.Count; i++)
            {
                var terrainItemDef = terrainItemDefs[i];
                var cellTypePrefabDef = CellTypeManager.GetCellTypePrefabDefFromShopId(tabName, terrainItemDef.Id);
                // Items without a matching cell type prefab are skipped rather than shown broken.
                if (cellTypePrefabDef == null)
                {
                    continue;
                }
                AddItem(terrainItemDef, cellTypePrefabDef);
            }

            grid.enabled = true;
            grid.Reposition();
            scrollView.ResetPosition();
        }

        /// <summary>
        /// Adds an item to the selection
        /// </summary>
        /// <param name="terrainItemDef">Terrain item definition, null for the none item</param>
        /// <param name="cellTypePrefabDef">Cell type prefab definition, null for the none item</param>
        private void AddItem(TerrainItemDef terrainItemDef, CellTypePrefabDef cellTypePrefabDef)
        {
            var item = GameObjectUtils.Instantiate(itemPrefab);
            item.SetActive(true);
            var drawerItem = item.GetComponent<TerrainDrawerItem>();
            drawerItem.Init(terrainItemDef, cellTypePrefabDef);
            drawerItem.ItemSelectedEvent += OnDrawerItemSelected;
            // World-space parenting is kept; the grid reposition in CreateItems sets the final
            // layout.
            item.transform.SetParent(itemContainerTransform, true);
        }

        /// <summary>
        /// Calls item's dispose before destroying it
        /// </summary>
        /// <param name="itemGO">Item's GameObject</param>
        private void DestroyItem(GameObject itemGO)
        {
            TerrainDrawerItem drawerItem = itemGO.GetComponent<TerrainDrawerItem>();
            drawerItem.ItemSelectedEvent -= OnDrawerItemSelected;
            drawerItem.Dispose();
            itemGO.transform.SetParent(null);
            UnityEngine.Object.Destroy(itemGO);
        }

        /// <summary>
        /// Updates item views based on data changes
        /// </summary>
        private void UpdateDrawerItems()
        {
            TerrainDrawerItem drawerItem = null;
            for (int i = 0; i < itemContainerTransform.childCount; i++)
            {
                drawerItem = itemContainerTransform.GetChild(i).GetComponent<TerrainDrawerItem>();
                drawerItem.UpdateView();
            }
        }

        /// <summary>
        /// Disable drawer item selection
        /// </summary>
        /// <param name="drawerItem">Used to prevent lockout of items</param>
        private void DisableDrawerItemSelection(TerrainDrawerItem drawerItem) 
        {
            if (drawerItem == null) 
            {
                return;
            }
            
            TerrainDrawerItem item = null;
            for (int i = 0; i < itemContainerTransform.childCount; i++)
            {
                item = itemContainerTransform.GetChild(i).GetComponent<TerrainDrawerItem>();
                // The clicked item is disabled until the next rebuild; the others stay open, so
                // another item can still be picked.
                item.EnableSelection(item != drawerItem);
            }
        }

        /// <summary>
        /// Notification from TweenPanel that the animation has completed
        /// </summary>
        public void OnTweenComplete()
        {
            if (openCloseCompleteCallback != null)
            {
                openCloseCompleteCallback();
            }
        }
        
        public void OnTabChanged()
        {
            Reset();
        }


        /// <summary>
        /// Handles drawer selection based on the item's state
        /// </summary>
        private void OnDrawerItemSelected(TerrainDrawerItem drawerItem)
        {
            if (drawerItem == null)
            {
                return;
            }

            // Clicked item is locked
            if (drawerItem.TerrainItemDef != null && PlayerModel.Instance.Level < drawerItem.TerrainItemDef.AccountLevelRequired)
            {
                Managers.PopupManager.Queue.Push(
                    "generic",
                    null,
                    null,
                    new Core.PropertyContainer(new object[] {
                        "numButtons", 1,
                        "titleText", LocalizationUtils.Get("oh-no"),
                        "bodyText", LocalizationUtils.Get("terrain-account-level-too-low", new Dictionary<string, string> {{"{ACCOUNT_LEVEL}", drawerItem.TerrainItemDef.AccountLevelRequired.ToString()}}),
                        "button1Text", LocalizationUtils.Get("ok")
                    }),
                    string.Empty
                );
                return;
            }
            
            // Make sure one cannot create more item states while one is waiting for rewards
            DisableDrawerItemSelection(drawerItem);
            ItemSelectedEvent(drawerItem);
        }

        /// <summary>
        /// Handles notification for currency changed
        /// </summary>
        /// <param name="context"></param>
        private void OnCurrencyChanged(CurrencyDeltaContext context)
        {
            UpdateDrawerItems();
        }

        /// <summary>
        /// Handles notification for Account XP changed
        /// </summary>
        /// <param name="context"></param>
        private void OnAccountXpChanged(XpDeltaContext context)
        {
            // Only level changes matter, since XP alone cannot unlock an item.
            if (context.DeltaLevel != 0)
            {
                UpdateDrawerItems();
            }
        }
    }
}
