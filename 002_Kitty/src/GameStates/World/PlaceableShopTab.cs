/*
 * Shows one shop category tab. Init starts an async load of the category icon, and OnIconLoaded
 * applies the loaded sprite to both the icon and its shadow. UpdateView sets the tab state from
 * the toggle and refreshes the notification badge from the category's badging contribution.
 * Dispose unloads the pending or loaded icon.
 */
using Core.AssetManager;
using Kitty.DataModel;
using Kitty.Managers;
using Kitty.UI.State;
using TMPro;
using UnityEngine;

namespace Kitty.GameStates.World
{
    public class PlaceableShopTab : MonoBehaviour
    {
	    static gs.log.Logger logger = gs.LoggerFactory.GetLogger<PlaceableShopTab>();
	    
	    public const string STATE_ACTIVE		= "Active";
	    public const string STATE_INACTIVE		= "Inactive";

	    public const string STATE_TAB_ACTIVE	= "TabActive";
	    public const string STATE_TAB_INACTIVE	= "TabInactive";
	    
		[Header("UI Variables")]
        [Tooltip("State controller for entire tab.")]
        [SerializeField] UIStateController		uiStateController;
        [Tooltip("State controller for the notification badge.")]
        [SerializeField] UIStateController 		badgeUIStateController;
        [Tooltip("Shop category icon.")]
        [SerializeField] UI2DSprite				iconSprite;
        [Tooltip("Shop category shadow icon.")]
        [SerializeField] UI2DSprite				iconShadowSprite;
        [Tooltip("Notification amount for badge.")]
        [SerializeField] TextMeshPro 			badgeText;
        [Tooltip("UI Toggle component for controlling active/inactive states.")]
        [SerializeField] UIToggle 				uiToggle;
        
        ShopCategoryDef shopCategoryDef;

		Sprite loadedIconSprite;
		
		AssetLoadProxy assetLoadProxy;
		
		public void Init(ShopCategoryDef shopCategoryDef)
		{
			this.shopCategoryDef = shopCategoryDef;
			
			// The proxy is kept so OnIconLoaded can ignore stale loads and Dispose can unload this
			// one.
			assetLoadProxy = AssetManager.Instance.LoadAssetAsync(shopCategoryDef.IconAssetId, OnIconLoaded);
		}
		
		public void Dispose()
		{
			if (assetLoadProxy != null)
			{
				AssetManager.Instance.UnloadAssets(assetLoadProxy.LoadId);
				assetLoadProxy = null;
			}
		}

		public void UpdateView()
		{
			uiStateController.ChangeState(!uiToggle.value ? STATE_TAB_INACTIVE : STATE_TAB_ACTIVE);

			// Until the icon has loaded, loadedIconSprite is null, so both sprites are cleared.
			iconSprite.sprite2D = iconShadowSprite.sprite2D = loadedIconSprite;
			
			UpdateBadgeView();
		}
		
		public void UpdateBadgeView()
		{
			// A contribution of 0 hides the badge; any other value is shown as text, for example 3
			// as "3".
			var badgingContribution = ShopManager.GetBadgingContributionByCategory(shopCategoryDef.Id);
			if (badgingContribution == 0)
			{
				badgeUIStateController.ChangeState(STATE_INACTIVE);
			}
			else
			{
				badgeUIStateController.ChangeState(STATE_ACTIVE);

				badgeText.text = badgingContribution.ToString();
			}
		}

		void OnIconLoaded(AssetLoadProxy assetLoadProxy)
		{
			// Returns early after Dispose (proxy null) or when the callback belongs to a different
			// load.
			if (this.assetLoadProxy == null || this.assetLoadProxy.LoadId != assetLoadProxy.LoadId)
			{
				return;
			}
			
			// The asset is a GameObject whose SpriteRenderer supplies the sprite; both icon
			// sprites share it.
			var iconAsset = AssetManager.Instance.Get<GameObject>(shopCategoryDef.IconAssetId);
			
			if (iconAsset == null)
			{
				logger.Error("Could not load Dynamic Sprite Prefab with id '{0}'", shopCategoryDef.IconAssetId);
				return;
			}

			loadedIconSprite = iconAsset.GetComponent<SpriteRenderer>().sprite;
			
			iconSprite.sprite2D = iconShadowSprite.sprite2D = loadedIconSprite;
		}
    }
}
