/*
 * Immutable event payload that carries a data string with an error code and message, all fixed
 * when it is constructed.
 */
using UnityEngine;
using System;

namespace Core.AssetManager
{
    public sealed class RemoteAssetLoaderEventArgs : EventArgs
    {
        private string data;
        private string errorMessage;
        private int errorCode;

        /// <summary>
        /// The error code comes before the message here, while the fields and properties list the
        /// message first.
        /// </summary>
        public RemoteAssetLoaderEventArgs(string data, int errorCode, string errorMessage)
        {
            this.data = data;
            this.errorCode = errorCode;
            this.errorMessage = errorMessage;
        }

        public string Data
        {
            get { return data; }
        }
        public string ErrorMessage
        {
            get { return errorMessage; }
        }

        public int ErrorCode
        {
            get { return errorCode; }
        }
    }
}
