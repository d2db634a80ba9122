using System;
using UnityEngine;

namespace Kitty.Social.Chat
{
    /// <summary>
    /// The clan chat window ("ClanChatUI"): the message rows and the send box. Hide closes it and
    /// calls the callback given to Show.
    /// </summary>
    public class ClanChatMenu : MonoBehaviour
    {
        private Action closeCallback;

        public void Init()
        {
            gameObject.SetActive(false);
        }

        public void Show(Action closeCallback)
        {
            this.closeCallback = closeCallback;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            Action callback = closeCallback;
            closeCallback = null;
            if (callback != null)
            {
                callback();
            }
        }

        public void OnClosePressed()
        {
            Hide();
        }

        public void Dispose()
        {
            closeCallback = null;
        }
    }
}
