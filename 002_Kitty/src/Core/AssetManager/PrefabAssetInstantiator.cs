using System;
using UnityEngine;

namespace Core.AssetManager
{
    /// <summary>
    /// Loads an asset by id through AssetManager and parents the resulting instance under this
    /// object.
    /// </summary>
    public class PrefabAssetInstantiator : MonoBehaviour, IDisposable
    {
        [Tooltip("The ID of the asset that is loaded")]
        [SerializeField] private string assetId;

        [Tooltip("Whether or not to instantiate the asset on start")]
        [SerializeField] private bool onStart = true;

        [Tooltip("Whether or not to instantiate the asset on awake (overrides 'on start' flag)")]
        [SerializeField] private bool onAwake = false;


        private GameObject loadedInstance;

        /// <summary>
        /// -1 means no load is in flight or held; any other value is the id needed to unload.
        /// </summary>
        private int loadId = -1;

        // Events

        /// <summary>
        /// Handle to be called when the prefab is instantiated either on start or on awake (on awake overrides on start). Will be called AFTER FinalizeInstance() inside of which the client can
        /// do what they need to after the instance has been created
        /// </summary>
        public event EventHandler PrefabInstantiated = delegate { };

        // Properties

        public GameObject LoadedInstance
        {
            get { return loadedInstance; }
        }

        public string AssetId
        {
            get { return assetId; }
            set
            {
                // The id is locked once a load has begun or an instance exists, since the pending
                // callback uses assetId.
                if (loadId != -1 || loadedInstance != null)
                {
                    throw new InvalidOperationException("Cannot change AssetId after a load has already started");
                }

                assetId = value;
            }
        }

        public bool OnAwake
        {
            get { return onAwake; }
            set { onAwake = value; }
        }

        public bool OnStart
        {
            get { return onStart; }
            set { onStart = value; }
        }

        // Methods

        void OnDestroy()
        {
            // Releases the held load so the bundle is not kept alive after this object is gone.
            Dispose();
        }

        public void InstantiatePrefab()
        {
            // Repeated calls while a load is pending start nothing new; once loaded, they only
            // raise the event again.
            if (loadedInstance == null)
            {
                if (loadId == -1)
                {
                    AssetLoadProxy loadProxy = AssetManager.Instance.LoadAssetAsync(assetId, OnPrefabLoadComplete);
                    loadId = loadProxy.LoadId;
                }
            }
            else
            {
                PrefabInstantiated(this, EventArgs.Empty);
            }
        }

        public void Dispose()
        {
            if (loadId != -1)
            {
                AssetManager.Instance.UnloadAssets(loadId);
                loadId = -1;
            }
        }

        /// <summary>
        /// This method can be overridden to do what the user wants once the prefab instance has been created and parented to this object
        /// </summary>
        /// <param name="instance">The newly created prefab instance</param>
        protected virtual void FinalizeInstance(GameObject instance)
        {
            PrefabInstantiated(this, EventArgs.Empty);
        }

        private void OnPrefabLoadComplete(AssetLoadProxy loadProxy)
        {
            // Ignores callbacks from a load that was disposed or replaced, so a stale completion
            // cannot instantiate.
            if (loadProxy.LoadId == loadId)
            {
                loadedInstance = AssetManager.Instance.Instantiate<GameObject>(assetId);
                // False keeps the prefab's local position, rotation and scale relative to the new
                // parent.
                loadedInstance.transform.SetParent(transform, false);

                FinalizeInstance(loadedInstance);
            }
        }

        void Awake()
        {
            if (onAwake)
            {
                InstantiatePrefab();
            }
        }

        void Start()
        {
            // Skipped when onAwake is set, so the prefab is never requested twice from Awake and
            // Start.
            if (onStart && !onAwake)
            {
                InstantiatePrefab();
            }
        }
    }
}
