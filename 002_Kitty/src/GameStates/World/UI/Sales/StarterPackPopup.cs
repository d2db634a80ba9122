/*
 * Starter-pack offer popup whose show waits for the platform store. show keeps the object hidden,
 * shows the loading panel, subscribes to the IAP initialization events and starts store
 * initialization. On success, it reads the sku from the CRM event data and looks up its IAP
 * definition. It then picks the first bonus item that is a kitten character before filling the
 * labels, countdown and character and transitioning in. A missing sku, definition or kitten, or an
 * initialization failure, dismisses the offer and shows the IAP confirmation menu with the reason.
 * hide releases the character, countdown and panel before transitioning out.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using gs;
using gs.popup;
using gs.data;
using gs.system;
using gs.analytics;
using Core;
using Kitty;
using Kitty.Characters;
using Kitty.GameEvents;
using Kitty.Managers;
using Kitty.Businesses;
using Kitty.Business;
using Kitty.DataModel;
using Kitty.Utils;
using Kitty.UI;
using TMPro;
using UnityEngine.Purchasing;

namespace Kitty.GameStates.World.UI.Sales
{
    public class StarterPackPopup: CustomCRMPopup
    {
        public const string ASSET_ID = "StarterPack";
        public const string SKU_KEY = "package";
        
        [SerializeField] private Transform countdownContainer = null;
        [SerializeField] private TextMeshPro countdownLabel = null;
        [SerializeField] private TextMeshPro costLabel = null;
        [SerializeField] private TextMeshPro gemCountLabel = null;
        [SerializeField] private MenuTransition menuTransition = null;
        [SerializeField] private Vector3 cameraOffset = new Vector3(0, -0.01f, 1.2f);
        
        [SerializeField] private UITexture characterTexture = null;
        /// <summary>
        /// The first name plays first; every later animation is picked at random from all three.
        /// </summary>
        private string[] animationNames = new string[] {"starterpack", "starterpack-1", "starterpack-2"};

        private static gs.log.Logger logger = gs.LoggerFactory.GetLogger<StarterPackPopup>();

        private IAPDef iapDef;
        private UICharacter displayCharacter;
        private string kittenCharacterId;

        /// <summary>
        /// Does not call base.show here; the base show runs only after a successful initialization
        /// and the transition in.
        /// </summary>
        public override void show()
        {
            gameObject.SetActive(false);
            
            WorldViewerUI.Instance.ShowLoadingPanel();
            this.AddIAPInitializationListeners();
            IAPManager.Instance.InitializePlatformStore();
        }

        public override void UpdateView()
        {
        }

        private void OnIAPInitializationSuccessful()
        {
            // Listeners are removed first so that exactly one initialization result is handled per
            // show.
            this.RemoveIAPInitializationListeners();
            WorldViewerUI.Instance.HideLoadingPanel();
            
            string sku = gs.data.Data.Opt<string>(this.crmEvent.data, SKU_KEY, null);

            if (string.IsNullOrEmpty(sku))
            {
                logger.Error("StarterPack data is missing a sku.");
                // Bad or missing offer data is reported with the same reason as an empty store.
                this.OnIAPInitializationFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }

            this.iapDef = IAPManager.Instance.GetIAPDefByBundleId(sku);

            if (this.iapDef == null)
            {
                logger.Error("Missing def for starter pack with sku {0}.", sku);
                this.OnIAPInitializationFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }

            if (this.iapDef.BonusItems != null)
            {
                // The first key in the dictionary's enumeration order that names a kitten
                // definition wins; other bonus items are ignored.
                foreach (string key in this.iapDef.BonusItems.Keys)
                {
                    if (KittenManager.GetCharacterDef(key) != null)
                    {
                        this.kittenCharacterId = key;
                        break;
                    }
                }
            }

            if (string.IsNullOrEmpty(this.kittenCharacterId))
            {
                logger.Error("Starter pack with sku {0} is missing kitten id.", sku);
                this.OnIAPInitializationFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }

            // Init needs iapDef and kittenCharacterId, so it can run only at this point of the
            // success path.
            gameObject.SetActive(true);
            this.Init();
            PanelManager.AddPanel(GetComponent<UIPanel>(), true, true);
            // base.show is passed as the completion, so the CRM shown notification and the loaded
            // and shown events fire after the transition ends.
            menuTransition.TransitionIn(base.show); 
        }

        private void OnIAPInitializationFailed(InitializationFailureReason failureReason)
        {
            this.RemoveIAPInitializationListeners();
            WorldViewerUI.Instance.HideLoadingPanel();
            // Loaded and shown events are still raised on failure so listeners waiting on them get
            // them before the dismissal.
            this.DispatchLoadedEvent();
            this.DispatchShownEvent();
            // Sends "dismiss" through the CRM event, as if the player had closed the offer.
            this.OnDismiss();
            IAPConfirmationMenu.Show(new IAPConfirmationMenu.InitializationVO(failureReason));
        }

        private void AddIAPInitializationListeners()
        {
            IAPManager.Instance.InitializationSuccessEvent += this.OnIAPInitializationSuccessful;
            IAPManager.Instance.InitializationFailureEvent += this.OnIAPInitializationFailed;
        }

        private void RemoveIAPInitializationListeners()
        {
            IAPManager.Instance.InitializationSuccessEvent -= this.OnIAPInitializationSuccessful;
            IAPManager.Instance.InitializationFailureEvent -= this.OnIAPInitializationFailed;
        }

        public override void hide()
        {
            // The texture is cleared before the character that renders into it is destroyed.
            this.characterTexture.mainTexture = null;

            if (this.displayCharacter != null)
            {
                this.displayCharacter.Dispose();
                Destroy(this.displayCharacter.gameObject);
                this.displayCharacter = null;
            }
            
            // The countdown is keyed by this popup, matching the key passed to CreateCountdown in
            // Init.
            CountdownController.DestroyCountdown(this);
            PanelManager.RemovePanel(GetComponent<UIPanel>());
            // The base hide, which deactivates the object, runs only after the transition out.
            menuTransition.TransitionOut(base.hide);
        }

        public void Init()
        {
            if(HasCountdown)
            {
                // expireAt is a millisecond timestamp; each tick updates the label, and the end of
                // the countdown dismisses the offer.
                CountdownController.CreateCountdown(
                    this,
                    DateUtils.FromTimestampMS(crmEvent.expireAt),
                    OnTimerUpdate,
                    OnTimerComplete);
                countdownContainer.gameObject.SetActive(true);
            }
            else
            {
                countdownContainer.gameObject.SetActive(false);
            }
            // The store's localized price replaces {PRICE}, and the gem amount replaces {QUANTITY}
            // on the next line.
            costLabel.text = LocalizationUtils.Get("StarterPack-Purchase", new Dictionary<string, string>() { { "{PRICE}", this.iapDef.CostString } });
            gemCountLabel.text = LocalizationUtils.Get("quantity-required", new Dictionary<string, string>() { { "{QUANTITY}", this.iapDef.PremiumCurrencyValue.ToString() } });

            // The character loads asynchronously; the texture and animations are set up in
            // OnDisplayCharacterLoaded once it is ready.
            this.displayCharacter = CharacterManager.CreateUICharacter(this.kittenCharacterId, OnDisplayCharacterLoaded);
        }

        private void OnDisplayCharacterLoaded()
        {
            this.characterTexture.mainTexture = this.displayCharacter.CharacterRenderTexture;
            this.characterTexture.gameObject.SetActive(true);
            
            this.displayCharacter.CharacterCameraOffset = this.cameraOffset;
            this.displayCharacter.SetCharacterState("Idle");
            // Each completion starts the next animation, giving an endless idle loop.
            this.displayCharacter.PlayAnimation(this.animationNames[0], this.OnAnimationComplete);
        }

        private void OnAnimationComplete(string animationId)
        {
            // displayCharacter is null after hide, which ends the animation chain.
            if(this.displayCharacter != null)
            {
                this.displayCharacter.CharacterCameraOffset = this.cameraOffset;
                // Random.Range with int bounds excludes the maximum, so the index is 0, 1 or 2.
                this.displayCharacter.PlayAnimation(this.animationNames[UnityEngine.Random.Range(0, this.animationNames.Length)], this.OnAnimationComplete);
            }
        }

        protected void OnTimerUpdate(object key, TimeSpan timeRemaining)
        {
            countdownLabel.text = RichTextUtils.TimerString(timeRemaining);
        }

        protected void OnTimerComplete(object key)
        {
            // An expired offer is dismissed the same way as a player dismissal.
            OnDismiss();
        }
    }
}
