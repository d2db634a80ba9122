/*
 * Base for CRM-driven popups that implement the gs Popup interface on a Unity object. Assigning
 * CrmEvent stores the event and refreshes the view. OnClick and OnDismiss send "ok" or "dismiss"
 * through click, which notifies the CRM event and then any onButtonClick subscribers. show
 * activates the object, tells the CRM event it was shown, refreshes the view, and raises
 * PopupLoaded followed by onPopupShown. Dispose drops the event and every subscriber.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using gs;
using gs.popup;
using gs.data;
using gs.system;
using gs.analytics;
using gs.crm;
using gs.shared.gameConstants;
using Core;
using Kitty;
using Kitty.GameEvents;
using Kitty.Managers;
using Kitty.Businesses;
using Kitty.Business;
using Kitty.DataModel;
using Kitty.Utils;
using TMPro;

namespace Kitty.GameStates.World.UI.Sales
{
    public abstract class CustomCRMPopup: MonoBehaviour, Popup
    {
        
        protected gs.crm.CustomerRelationshipEvent crmEvent;

        public abstract void UpdateView();

        public CustomerRelationshipEvent CrmEvent
        {
            set
            {
                // UpdateView runs on every assignment, so subclasses must handle being refreshed
                // before they are shown.
                crmEvent = value;
                UpdateView();
            }
        }

        /// <summary>
        /// Clicks made with no CRM event assigned are ignored entirely, and onButtonClick
        /// subscribers are not notified.
        /// </summary>
        public void OnClick()
        {
            if (crmEvent != null)
            {
                click("ok");
            }
        }

        public void OnDismiss()
        {
            if (crmEvent != null)
            {
                click("dismiss");
            }
        }

        protected bool HasCountdown
        {
            get
            {
                // An expireAt of 0 or less means the offer has no countdown.
                return crmEvent != null && crmEvent.expireAt > 0;
            }
        }

        public double scale { get; set; }
        public int x { get; set; }
        public int y { get; set; }
        public int height { get; set; }
        public int width { get; set; }
        public IDictionary<string, object> data { get; set; }
        public IDictionary<string, object> assets { get; set; }

        public event EventHandler onPopupShown;
        public event EventHandler<ButtonClickArgs> onButtonClick;
        public event EventHandler<PopupEventArgs> PopupLoaded;
        public event EventHandler<PopupEventArgs> PopupLoadFailed;

        /// <summary>
        /// Keeps only the data dictionary from the factory call.
        /// </summary>
        public void init(PopupFactory factory, IDictionary<string, object> _data, List<string> files, SystemServices sys)
        {
            this.data = _data;
        }

        public void click(string id)
        {
            ButtonClickArgs args = new ButtonClickArgs(id);

            if (crmEvent != null)
            {
                // The cast requires the event to be a UnityCustomerRelationshipEvent; any other
                // type throws InvalidCastException.
                UnityCustomerRelationshipEvent uiCrmEvent = (UnityCustomerRelationshipEvent)crmEvent;

                if (uiCrmEvent != null)
                {
                    uiCrmEvent.OnButtonClick(this, args);
                }   
            }

            // Popup-level subscribers hear the click only after the CRM event has handled it.
            if (onButtonClick != null)
            {
                onButtonClick(this, args);
            }
        }

        public virtual void show()
        {
            this.gameObject.SetActive(true);

            if (crmEvent != null)
            {
                UnityCustomerRelationshipEvent uiCrmEvent = (UnityCustomerRelationshipEvent)crmEvent;

                if (uiCrmEvent != null)
                {
                    uiCrmEvent.OnPopupShown(this, new EventArgs());
                }
            }

            // The view is refreshed before the loaded and shown events, so listeners see
            // up-to-date content.
            UpdateView();
            DispatchLoadedEvent();
            DispatchShownEvent();
        }

        public virtual void hide()
        {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Content is built in, so the popup always reports itself as loaded and as having no
        /// separate display object.
        /// </summary>
        public bool isLoaded()
        {
            return true;
        }

        public bool hasDisplayObject()
        {
            return false;
        }

        /// <summary>
        /// With crmEvent cleared, later OnClick and OnDismiss calls do nothing.
        /// </summary>
        public void Dispose()
        {
            crmEvent = null;
            onButtonClick = null;
            PopupLoaded = null;
            PopupLoadFailed = null;
            onPopupShown = null;
        }

        protected void DispatchLoadedEvent()
        {
            if (PopupLoaded != null)
            {
                PopupLoaded(this, new PopupEventArgs(null));
            }
        }

        protected void DispatchShownEvent()
        {
            if (onPopupShown != null)
            {
                onPopupShown(this, new System.EventArgs());
            }
        }
    }
}
