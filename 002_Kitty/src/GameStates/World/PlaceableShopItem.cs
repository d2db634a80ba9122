/*
 * Drives one shop entry for a placeable building. Init binds it to a ShopItemVO, caches the badge
 * colour, badge alpha and icon position, and hooks the tooltip; Refresh then derives the UI state,
 * badge and requirement text from the item's lock, ownership and cost. Init clears the icon
 * texture, and Update loads it once the entry is visible, unless Refresh(true) sets it sooner.
 * Press and drag handlers forward NGUI events to the drag-drop child, so a vertical drag pulls the
 * item out and a horizontal one is left to the scroll view. Unlock by purchase runs
 * TryPurchaseToUnlock, which gates on UIUtil resource checks, and then ConfirmPurchaseToUnlock,
 * which marks the item purchased and consumes currency.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Kitty.DataModel.Buildings;
using Kitty.Managers;
using Kitty.UI.Tooltips;
using Kitty.Analytics;
using Kitty.DataModel;
using Kitty.NGUI;
using Kitty.UI;
using Kitty.UI.State;
using Kitty.Utils;
using TMPro;

namespace Kitty.GameStates.World
{
	public class PlaceableShopItem : MonoBehaviour
	{
		// keeps the badge background sufficiently transparent while it is still rendered
		const float LOWEST_RENDERABLE_ALPHA = 0.003922f;
		
		/// <summary>
		/// Formatted with the building definition id into a localization key; the locked tooltip
		/// appears only when that key exists.
		/// </summary>
		const string BARK_TECH_SHOP_ITEM_LOCKED = "bark-tech-shop-locked-{0}";
		
		const string ANIMATION_DRAG_START_UP = "UI_Anim_Shop_DragStartUp";
		const string ANIMATION_DRAG_CANCEL = "UI_Anim_Shop_DragCancel";
		
		/// <summary>
		/// State names for uiStateController. Each Refresh selects exactly one of them.
		/// </summary>
		const string STATE_ACTIVE = "Active";
		const string STATE_INACTIVE = "Inactive";
		const string STATE_LEVELLOCKED = "LevelLocked";
		const string STATE_CURRENCYLOCKED = "CurrencyLocked";
		const string STATE_QUESTLOCKED = "QuestLocked";

		[Header("UI Variables")]
		[SerializeField] UIStateController uiStateController;
		[SerializeField] UIStateController badgeUIStateController;
		[SerializeField] TextMeshPro badgeText;
		
		[SerializeField] UIAsyncTexture itemUIAsyncTexture;
		[SerializeField] Animation itemAnimation;
		[Tooltip("The rich text field representing the current requirement of the shop item.")]
		[SerializeField] TextMeshPro requirementText;
		[SerializeField] TooltipReceiver tooltipReceiver;
		[SerializeField] SGNUIDragDropItem dragDropItem;

		[SerializeField] TextMeshPro itemNameLabel;
		[SerializeField] UI2DSprite badgeBackgroundSprite;
		[SerializeField] TextMeshPro purchaseToUnlockLabel;

		/// <summary>
		/// Captured in Init. ResetIcon restores the icon position, and ShowBadge restores the
		/// colour and alpha after Refresh has faded the badge.
		/// </summary>
		Vector3 originalIconPosition;
		Color badgeTextColor;
		float badgeBackgroundAlpha;

		public event Action<PlaceableShopItem> UnlockedItemClickedEvent;

		Transform cachedTransform;

		ShopItemVO shopItemVO;
		string displayName;
		string popupDescription = string.Empty;
		/// <summary>
		/// Tracks an ongoing press. Pressed plays the start-up animation only on the first press,
		/// and Released plays the cancel animation only if a press was recorded.
		/// </summary>
		bool selected;
		/// <summary>
		/// Mirrors !Unlocked as of the last Refresh. OnShowTooltip reads it to pick the locked
		/// tooltip, so it lags any unlock that happens without a Refresh.
		/// </summary>
		bool locked;

		public void Init(ShopItemVO shopItemVO)
		{
			cachedTransform = transform;
			
			this.shopItemVO = shopItemVO;
			// Appends the placeable definition id to the object name. For example, "ShopItem" with
			// id "bench" becomes "ShopItem_bench".
			cachedTransform.name = transform.name + "_" + shopItemVO.PlaceableDef.Id;
			// These must be read before Refresh, which can recolour badgeText and fade the badge
			// sprite. ShowBadge later restores these cached originals.
			badgeTextColor = badgeText.color;
			badgeBackgroundAlpha = badgeBackgroundSprite.alpha;

			if (tooltipReceiver != null)
			{
				tooltipReceiver.Init();
				tooltipReceiver.ShowTooltipEvent += OnShowTooltip;
				
				tooltipReceiver.HideOnDragOut = true;
				
				if (!shopItemVO.Unlocked)
				{
					// Locked items show their tooltip without the long-press wait.
					tooltipReceiver.UseLongPressDelay = false;
				}
			}
			
			// Runs without the icon. The texture id is cleared right after, so Update fetches the
			// icon only once the entry is visible.
			Refresh();

			itemUIAsyncTexture.TextureAssetId = null;

			itemUIAsyncTexture.MaxTweenAlpha = itemUIAsyncTexture.alpha;
			
			// Stored so ResetIcon can move the icon back after drag animations have displaced it.
			originalIconPosition = itemUIAsyncTexture.transform.localPosition;
		}

		/// <summary>
		/// Recomputes the entry's state, name, badge and requirement text from shopItemVO, which
		/// Init must already have set. With includingIcon, the icon texture is assigned at once
		/// instead of waiting for Update.
		/// </summary>
		public void Refresh(bool includingIcon = false)
		{
			// An unavailable purchase-to-unlock item reports the first failing gate, checked in
			// the order quest, level, currency. Available equals Unlocked here, so CurrencyLocked
			// means quests and level are met but the item is not yet purchased.
			if (shopItemVO.ShopItemDef.PurchaseToUnlock)
			{
				if (shopItemVO.Available)
				{
					uiStateController.ChangeState(STATE_ACTIVE);
				}
				else
				{
					if (!shopItemVO.MeetsQuestsToComplete(shopItemVO.ShopItemDef))
					{
						uiStateController.ChangeState(STATE_QUESTLOCKED);	
					}
					else if (!shopItemVO.MeetsAccountLevelToUnlock(shopItemVO.ShopItemDef))
					{
						uiStateController.ChangeState(STATE_LEVELLOCKED);
					}
					else
					{
						uiStateController.ChangeState(STATE_CURRENCYLOCKED);	
					}
				}
			}
			else
			{
				// Items that need no purchase have only two states.
				uiStateController.ChangeState(shopItemVO.Available ? STATE_ACTIVE : STATE_INACTIVE);
			}

			displayName = LocalizationUtils.Get(shopItemVO.BuildingDef.DisplayNameId);
			itemNameLabel.text = displayName;

			// For a locked item the badge is hidden and the generic locked text is shown.
			// Purchase-to-unlock items may then overwrite this text with a price label or a level
			// requirement.
			if (!shopItemVO.Unlocked)
			{
				badgeBackgroundSprite.gameObject.SetActive(false);
				badgeText.gameObject.SetActive(false);
				requirementText.text = LocalizationUtils.Get("locked-icon-text");

				if (shopItemVO.ShopItemDef.PurchaseToUnlock)
				{
					// The coin price wins. Gems are shown only when the modified coin cost is 0 or
					// less.
					if (uiStateController.CurrentStateName == STATE_CURRENCYLOCKED)
					{
						var totalCoins = ShopManager.GetModifiedCost(shopItemVO.ShopItemDef.CoinCost, shopItemVO.ShopItemDef);
						var totalGems = ShopManager.GetModifiedCost(shopItemVO.ShopItemDef.PremiumCurrencyCost, shopItemVO.ShopItemDef);
						if (totalCoins > 0)
						{
							var coinItem = ItemManager.GetItemDef("soft");
							purchaseToUnlockLabel.text = LocalizationUtils.Get("unlock-with-currency",  new Dictionary<string, string>
							{
								{ "{VALUE}", totalCoins.ToString() },
								{ "{ICON}", coinItem.IconAssetId}
							});
						}
						else if (totalGems > 0)
						{
							var gemItem = ItemManager.GetItemDef("premium");
							purchaseToUnlockLabel.text = LocalizationUtils.Get("unlock-with-currency",  new Dictionary<string, string>
							{
								{ "{VALUE}", totalGems.ToString() },
								{ "{ICON}", gemItem.IconAssetId}
							});
						}
					}
					else if (uiStateController.CurrentStateName == STATE_LEVELLOCKED)
					{
						// A quest-locked item keeps the generic locked text.
						requirementText.text = LocalizationUtils.Get("requires-level", new Dictionary<string, string>
						{
							{  "{LEVEL}", shopItemVO.ShopItemDef.AccountLevelToUnlock.ToString() },
						});
					}
				}

				locked = true;
			}
			else
			{
				locked = false;
				// An unlimited item shows a "new" badge only while none is owned.
				if (shopItemVO.CanOwnInfinite)
				{
					if (shopItemVO.TotalOwned == 0)
					{
						ShowBadge();
						badgeText.text = LocalizationUtils.Get("new");
					}
					else
					{
						badgeBackgroundSprite.gameObject.SetActive(false);
						badgeText.gameObject.SetActive(false);
					}
				}
				else if (shopItemVO.OwnMax && shopItemVO.TotalStoredNotPlaced <= 0)
				{
					badgeBackgroundSprite.gameObject.SetActive(false);
					badgeText.gameObject.SetActive(false);
				}
				else
				{
					// Otherwise the badge shows a count against the cap. When the badging
					// contribution is 0, the text takes the background's colour and the background
					// is faded, so the badge stays active without drawing attention.
					ShowBadge();
					if (GetBadgingContribution() == 0)
					{
						badgeText.color = badgeBackgroundSprite.color;
						badgeBackgroundSprite.alpha = LOWEST_RENDERABLE_ALPHA;
					}
					
					badgeText.text = GetBadgeText();
				}

				// In a stack group, storage is summed across the group's unlocked items. For
				// example, two unlocked items with 2 and 1 stored give NUM_ITEMS 3.
				int totalInInventory = 0;
				if (!string.IsNullOrEmpty(shopItemVO.ShopItemDef.StackGroup))
				{
					var stackGroupItemVOs = GetUnlockedStackGroupItems();

					for (var i = 0; i < stackGroupItemVOs.Count; i++)
					{
						var stackGroupItem = stackGroupItemVOs[i];

						totalInInventory += stackGroupItem.TotalStoredNotPlaced;
					}
				}
				else
				{
					totalInInventory = shopItemVO.TotalStoredNotPlaced;
				}

				var totalCoins = ShopManager.GetModifiedCost(shopItemVO.ShopItemDef.CoinCost, shopItemVO.ShopItemDef);
				var totalGems = ShopManager.GetModifiedCost(shopItemVO.ShopItemDef.PremiumCurrencyCost, shopItemVO.ShopItemDef);
				
				// The requirement text takes the first match in this order: purchase-to-unlock
				// shows drag-to-place, then own-max, then storage count, then coin price, then gem
				// price, then free.
				if (shopItemVO.ShopItemDef.PurchaseToUnlock)
				{
					requirementText.text = LocalizationUtils.Get("drag-to-place");
				}
				else if (shopItemVO.OwnMax && shopItemVO.TotalStoredNotPlaced <= 0)
				{
					requirementText.text = LocalizationUtils.Get("shop-own-max");
				}
				else if (totalInInventory > 0)
				{
					requirementText.text = LocalizationUtils.Get("shop-item-in-storage", new Dictionary<string, string>
					{
						{ "{NUM_ITEMS}", totalInInventory.ToString() }
					});
				}
				else if (totalCoins > 0)
				{
					var coinItem = ItemManager.GetItemDef("soft");
					requirementText.text = LocalizationUtils.Get("value_icon",  new Dictionary<string, string>
					{
						{ "{VALUE}", totalCoins.ToString() },
						{ "{ICON}", coinItem.IconAssetId}
					});
				}
				else if (totalGems > 0)
				{
					var gemItem = ItemManager.GetItemDef("premium");
					requirementText.text = LocalizationUtils.Get("value_icon",  new Dictionary<string, string>
					{
						{ "{VALUE}", totalGems.ToString() },
						{ "{ICON}", gemItem.IconAssetId}
					});
				}
				else
				{
					requirementText.text = LocalizationUtils.Get("free");
				}
			}

			// Only an explicit request sets the texture here; otherwise Update does it lazily.
			if (includingIcon)
			{
				itemUIAsyncTexture.TextureAssetId = shopItemVO.PlaceableDef.IconAssetId;
			}
		}

		// Undoes the hiding and fading of earlier refreshes.
		void ShowBadge()
		{
			badgeBackgroundSprite.gameObject.SetActive(true);
			badgeText.gameObject.SetActive(true);
			badgeText.color = badgeTextColor;
			badgeBackgroundSprite.alpha = badgeBackgroundAlpha;
		}

		public void Dispose()
		{
			// The handler is removed before Dispose, and the field is nulled so a second Dispose
			// does nothing to the receiver.
			if (tooltipReceiver != null)
			{
				tooltipReceiver.ShowTooltipEvent -= OnShowTooltip;
				tooltipReceiver.Dispose();
				tooltipReceiver = null;
			}
			
			itemUIAsyncTexture.TextureAssetId = null;
		}

		/// <summary>
		/// Polls every frame. Once a texture id is assigned the check fails, so it loads the icon
		/// once after each clear, and only when the texture is visible.
		/// </summary>
		public void Update()
		{
			if (itemUIAsyncTexture.TextureAssetId == null && itemUIAsyncTexture.isVisible)
			{
				itemUIAsyncTexture.TextureAssetId = shopItemVO.PlaceableDef.IconAssetId;
			}
		}

		/// <summary>
		/// Builds a fresh ShopItemVO for each definition in the stack group and keeps the unlocked
		/// ones. The list is empty when the item has no stack group, and each call queries again
		/// without caching.
		/// </summary>
		List<ShopItemVO> GetUnlockedStackGroupItems()
		{
			var stackGroupShopItemVOs = new List<ShopItemVO>();
			
			if (!string.IsNullOrEmpty(shopItemVO.ShopItemDef.StackGroup))
			{
				List<ShopItemDef> stackedShopItemDefs = ShopManager.GetShopItemDefsByStackGroup(shopItemVO.ShopItemDef.StackGroup);
				for (int i = 0; i < stackedShopItemDefs.Count; i++)
				{
					var shopItemDef = stackedShopItemDefs[i];
					var stackGroupShopItemVO = new ShopItemVO(shopItemDef);
					if (stackGroupShopItemVO.Unlocked)
					{
						stackGroupShopItemVOs.Add(stackGroupShopItemVO);
					}
				}
			}

			return stackGroupShopItemVOs;
		}

		/// <summary>
		/// Puts the icon back at the position captured in Init, at unit scale.
		/// </summary>
		public void ResetIcon()
		{
			itemUIAsyncTexture.transform.localPosition = originalIconPosition;
			itemUIAsyncTexture.transform.localScale = Vector3.one;
		}

		/// <summary>
		/// A stack-group item badges with the group's combined contribution; any other item uses
		/// its own.
		/// </summary>
		int GetBadgingContribution()
		{
			if (!string.IsNullOrEmpty(shopItemVO.ShopItemDef.StackGroup))
			{
				return ShopManager.GetBadgingContributionByStackGroup(shopItemVO.ShopItemDef.StackGroup);
			}
			
			return ShopManager.GetBadgingContribution(shopItemVO);
		}

		/// <summary>
		/// The numerator is owned minus stored-not-placed, which is the placed count; the
		/// denominator sums MaxCap. For example, owning 3 with 1 in storage and a cap of 5 gives
		/// NUMERATOR 2 and DENOMINATOR 5.
		/// </summary>
		string GetBadgeText()
		{
			int totalOwned = 0;
			int totalPlaced = 0;
			int totalMax = 0;

			if (!string.IsNullOrEmpty(shopItemVO.ShopItemDef.StackGroup))
			{
				var stackGroupShopItemVOs = GetUnlockedStackGroupItems();

				for (var i = 0; i < stackGroupShopItemVOs.Count; i++)
				{
					var stackGroupItem = stackGroupShopItemVOs[i];

					totalOwned += stackGroupItem.TotalOwned;
					totalPlaced += stackGroupItem.TotalStoredNotPlaced;
					totalMax += stackGroupItem.ShopItemDef.MaxCap;
				}
			}
			else
			{
				totalOwned += shopItemVO.TotalOwned;
				totalPlaced += shopItemVO.TotalStoredNotPlaced;
				totalMax += shopItemVO.ShopItemDef.MaxCap;
			}

			return LocalizationUtils.Get("n-of-m", new Dictionary<string, string>
			{
				{ "{NUMERATOR}", (totalOwned - totalPlaced).ToString() },
				{ "{DENOMINATOR}", totalMax.ToString() },
			});
		}

		/// <summary>
		/// The event is raised only when the item is Available.
		/// </summary>
		void OnClick()
		{
			if (shopItemVO.Available)
			{
				if (UnlockedItemClickedEvent != null)
				{
					UnlockedItemClickedEvent(this);
				}
			}
		}

		void OnPress(bool isDown)
		{
			// The press goes to the drag-drop child first, so it sees the same press as this
			// entry.
			UICamera.Notify(dragDropItem.gameObject, "OnPress", isDown);
			
			if (isDown)
			{
				Pressed();
			}
			else
			{
				Released();
			}
		}

		void Pressed()
		{
			if (!selected && shopItemVO.Available)
			{
				if (itemAnimation != null)
				{
					itemAnimation.Play(ANIMATION_DRAG_START_UP);
				}
			}
			
			selected = true;
		}

		void Released()
		{
			if (selected && shopItemVO.Available)
			{
				if (itemAnimation != null)
				{
					itemAnimation.Play(ANIMATION_DRAG_CANCEL);
				}
			}
			
			selected = false;
		}

		void OnDragStart()
		{
			// Cancels the press animation before deciding who owns the drag.
			Released();

			//check for dragging the parent scroll view instead of the child button - ignore if they're dragging that way
			var totalDelta = UICamera.currentTouch.totalDelta;
			// A mainly horizontal drag returns early and is left to the scroll view. For example,
			// a totalDelta of (30, 10) is ignored, while (5, 40) is handed over.
			if (Mathf.Abs(totalDelta.x) > Mathf.Abs(totalDelta.y))
			{
				return;
			}

			// Moves the current touch's pressed and current targets to the drag-drop child and
			// notifies it, so the child takes over the drag. The one-shot handler is subscribed
			// before the notify so it catches the start.
			dragDropItem.DragDropStartedEvent += OnIconDragStarted;
			UICamera.currentTouch.pressed = dragDropItem.gameObject;
			UICamera.currentTouch.current = dragDropItem.gameObject;
			UICamera.Notify(dragDropItem.gameObject, "OnDragStart", false);
		}

		/// <summary>
		/// One-shot handler: it unsubscribes itself on first use and resets the dragged object to
		/// unit scale.
		/// </summary>
		void OnIconDragStarted(GameObject go)
		{
			dragDropItem.DragDropStartedEvent -= OnIconDragStarted;
			go.transform.localScale = Vector3.one;
		}

		void OnShowTooltip(GameObject tooltipTarget)
		{
			// If the building has no locked-tooltip key, a locked item shows no tooltip at all.
			if (locked)
			{
				var lockedLocalizationKey = string.Format(BARK_TECH_SHOP_ITEM_LOCKED, shopItemVO.BuildingDef.Id);
				if (LocalizationUtils.Has(lockedLocalizationKey))
				{
					var props2 = new Core.PropertyContainer(
						"loc_id", lockedLocalizationKey
					);
					TooltipManager.ShowTooltip(TooltipManager.TooltipType.BODY, TooltipManager.TooltipShowSide.TOP, transform, props2);
				}
			}
			else
			{
				// Buildings with a build time use the shop-item tooltip, which also carries the
				// definition and construction time. All others get a plain header and body; the
				// body key is the display-name id plus "-description".
				if (shopItemVO.BuildingDef.BuildTimeRequirement > 0)
				{
					var props = new Core.PropertyContainer(
						"shopItemDef", shopItemVO.ShopItemDef,
						"constructionTime", shopItemVO.BuildingDef.BuildTimeRequirement,
						"header_loc_id", LocalizationUtils.Get(shopItemVO.BuildingDef.DisplayNameId),
						"body_loc_id", LocalizationUtils.Get(shopItemVO.BuildingDef.DisplayNameId + "-description")
						);
					TooltipManager.ShowTooltip(TooltipManager.TooltipType.BUILDING_SHOP_ITEM, TooltipManager.TooltipShowSide.TOP, transform, props);
				}
				else
				{
					var props = new Core.PropertyContainer(
						"header_loc_id", LocalizationUtils.Get(shopItemVO.BuildingDef.DisplayNameId),
						"body_loc_id", LocalizationUtils.Get(shopItemVO.BuildingDef.DisplayNameId + "-description")
						);
					TooltipManager.ShowTooltip(TooltipManager.TooltipType.HEADER_BODY, TooltipManager.TooltipShowSide.TOP, transform, props);
				}
			}
		}
		
		public ShopItemVO ShopItemVO
		{
			get { return shopItemVO; }
		}

		public string DisplayName
		{
			get { return displayName; }
		}

		public string PopupDescription
		{
			get { return popupDescription; }
		}

		public SGNUIDragDropItem DragDropItem
		{
			get { return dragDropItem; }
		}
		
		/// <summary>
		/// Entry point for the unlock button. It is also passed as the retry callback to
		/// UIUtil.TrySpendResources.
		/// </summary>
		public void OnUnlockButtonClicked()
		{
			TryPurchaseToUnlock();	
		}
		
		void TryPurchaseToUnlock()
		{
			// When the coin cost is positive, both costs go to TrySpendResources. Gems alone are
			// checked only when coins cost 0 or less. With no cost at all, the purchase is
			// confirmed directly.
			var totalCoins = ShopManager.GetModifiedCost(shopItemVO.ShopItemDef.CoinCost, shopItemVO.ShopItemDef);
			var totalGems = ShopManager.GetModifiedCost(shopItemVO.ShopItemDef.PremiumCurrencyCost, shopItemVO.ShopItemDef);
			if (totalCoins > 0)
			{
				if (!UIUtil.TrySpendResources(totalCoins, totalGems, null,
					    UIUtil.MissingResourceIntention.BUY_MISSING, shopItemVO.ShopItemDef.Category, "Purchase", shopItemVO.BuildingDef.Id, null, OnUnlockButtonClicked))
				{
					return;
				}
			}
			else if (totalGems > 0)
			{
				if (!UIUtil.PremiumCurrencyAvailable(totalGems))
				{
					return;
				}
			}
			
			ConfirmPurchaseToUnlock();
		}

		/// <summary>
		/// Sets Purchased first, which persists the flag, tracks it and runs quest checks. It then
		/// consumes coins, or gems only if there is no coin cost, so at most one currency is
		/// charged. It does not call Refresh.
		/// </summary>
		public void ConfirmPurchaseToUnlock()
		{
			var totalCoins = ShopManager.GetModifiedCost(shopItemVO.ShopItemDef.CoinCost, shopItemVO.ShopItemDef);
			var totalGems = ShopManager.GetModifiedCost(shopItemVO.ShopItemDef.PremiumCurrencyCost, shopItemVO.ShopItemDef);

			shopItemVO.Purchased = true;

			PurchaseShopItemTracking vars;

			if (totalCoins > 0)
			{
				vars = new PurchaseShopItemTracking(shopItemVO.BuildingDef.Id, 1, "Coins", totalCoins, shopItemVO.ShopItemDef.Category);
				PlayerModel.Instance.CurrencyConsume("soft", totalCoins, vars).Apply();
			}
			else if (totalGems > 0)
			{
				vars = new PurchaseShopItemTracking(shopItemVO.BuildingDef.Id, 1, "Gems", totalGems, shopItemVO.ShopItemDef.Category);
				PlayerModel.Instance.CurrencyConsume("premium", totalGems, vars).Apply();
			}
		}
	}
}
