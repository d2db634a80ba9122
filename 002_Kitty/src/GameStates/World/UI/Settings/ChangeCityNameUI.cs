/*
 * Menu for creating or editing the city name. CreateInstance loads the asset synchronously,
 * instantiates it under a parent and marks it to clean itself up. Show takes CityNameParams and
 * picks the create or edit state from forced. OK stores a name only if it passes the length and
 * profanity checks; Cancel closes and leaves the initial name. When hiding completes on a
 * self-cleaning instance, it disposes, destroys itself and unloads the asset. One static load
 * proxy is shared, so only the latest load is tracked.
 */
using Core;
using Core.AssetManager;
using Kitty.Managers;
using Kitty.UI.State;
using Kitty.Utils;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Kitty.GameStates.World.UI.Settings
{
    /// <summary>
    /// Update reads these limits every frame, so Show must have supplied them while the menu is
    /// active.
    /// </summary>
    public class CityNameParams
    {
        public string CityName { get; set; }
        public int MinCityNameLength { get; set; }
        public int MaxCityNameLength { get; set; }
    }

    public class ChangeCityNameUI : Kitty.UI.BaseMenu, IDisposable
    {
        public const string ASSET_ID = "ChangeCityNameUI";

        private const string CREATE_STATE = "CreateName";
        private const string EDIT_STATE = "EditName";
        
        private static AssetLoadProxy assetLoadProxy;

        [SerializeField] private UIStateController stateController = null;
        
        [SerializeField] private TMP_InputFieldNGUI nameInput = null;

        private CityNameParams cityNameParams;

        [SerializeField] private string errorTooShortLocKey = "error-city-name-too-short";
        [SerializeField] private string errorTooLongLocKey = "error-city-name-too-long";
        [SerializeField] private string errorProfaneLocKey = "error-city-name-profane";
        [SerializeField] private string[] checkedProfanityLanguages = new [] {"global", "english",};

        public bool CleanupSelf { get; set; } // Used for instantiation

        public string ResultCityName { get; private set; }

        public static ChangeCityNameUI CreateInstance(Transform parent)
        {
            // Unload asset since asset load proxies are removed on scene unload
            if (assetLoadProxy != null)
            {
                AssetManager.Instance.UnloadAssets(assetLoadProxy.LoadId);
                assetLoadProxy = null;
            }
            
            SyncAssetLoadResult loadResult = AssetManager.Instance.LoadAssetSync(ASSET_ID);
            assetLoadProxy = loadResult.AssetLoadProxy;
            
            ChangeCityNameUI menu = AssetManager.Instance.Instantiate<GameObject>(ASSET_ID).GetComponent<ChangeCityNameUI>();
            menu.transform.SetParent(parent, false);
            menu.CleanupSelf = true;

            return menu;
        }

        public void Show(CityNameParams cityNameParams, bool forced, Action onClosedCallback)
        {
            // ResultCityName starts as the current name, so cancelling returns it unchanged.
            this.ResultCityName = cityNameParams.CityName;
            this.cityNameParams = cityNameParams;

            Init(onClosedCallback);

            // A forced prompt uses the create state; otherwise the edit state.
            stateController.ChangeState(forced? CREATE_STATE : EDIT_STATE);
            
            nameInput.text = cityNameParams.CityName;
            nameInput.ResetTextField();
            Show();
        }
        
        public void OnOkClicked()
        {
            string enteredCityName = nameInput.text;
            bool validCityName = VerifyCityName(enteredCityName);

            if (validCityName)
            {
                // Stored only after validation, just before closing, so callers read it in their
                // closed callback.
                ResultCityName = nameInput.text;
                OnCloseButtonPressed();
            }
        }
        
        public void OnCancelClicked()
        {
            OnCloseButtonPressed();
        }

        protected override void OnHideComplete()
        {
            base.OnHideComplete();
            
            // Only instances made by CreateInstance destroy themselves and release the asset.
            if (CleanupSelf)
            {
                Dispose();
                UnityEngine.Object.Destroy(gameObject);
                
                // Unload asset since asset load proxies are removed on scene unload
                if (assetLoadProxy != null)
                {
                    AssetManager.Instance.UnloadAssets(assetLoadProxy.LoadId);
                    assetLoadProxy = null;
                }
            }
        }
        
        void Update()
        {
            // Clamped every frame, so typed or pasted text is cut back to the maximum length.
            nameInput.ClampToCharLimit(cityNameParams.MaxCityNameLength);
        }

        private bool VerifyCityName(string cityName)
        {
            string errorLocKey = null;
            
            // Checks run in order and only the first failure is reported. Example with min 3 and
            // max 20: "Ab" is too short, and profanity is checked only when the length is within
            // range, using the configured word lists.
            if (cityName.Length < cityNameParams.MinCityNameLength)
            {
                errorLocKey = errorTooShortLocKey;
            } 
            else if (cityName.Length > cityNameParams.MaxCityNameLength)
            {
                errorLocKey = errorTooLongLocKey;
            } 
            else if (Crosstales.BWF.Manager.BadWordManager.Contains(cityName, checkedProfanityLanguages))
            {
                errorLocKey = errorProfaneLocKey;
            }

            if (errorLocKey != null)
            {
                // A one-button popup explains the error, and returning false keeps the menu open
                // with the entered text.
                PopupManager.Queue.Push("generic", null, null, new PropertyContainer("numButtons", 1,
                    "titleText", LocalizationUtils.Get("oh-no"),
                    "bodyText", LocalizationUtils.Get(errorLocKey),
                    "button1Text", LocalizationUtils.Get("ok")), string.Empty);
                return false;
            }
            
            return true;
        }
    }
}
