/*
 * Draws one terrain tile as a base sprite, a shuffled row of doodad sprites and at most one
 * sub-object. Each property setter stores a changed value and calls Refresh. Refresh picks a
 * terrain set, looks up the entry for the neighbor flags, chooses a random base sprite, then hands
 * the entry to RefreshDoodads and the set to RefreshSubObjects. Setting several properties in a
 * row rebuilds the tile once per changed value. The base sprite is drawn again on every rebuild,
 * so it can change even when the set and neighbors stay the same.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using gs;
using Kitty.DataModel.Terrain;
using Kitty.Events;
using Kitty.Managers;
using UnityEngine;

namespace Kitty.GameStates.World.Terrain
{
    public class TerrainTile : MonoBehaviour
    {
        // Logger
        private static gs.log.Logger logger = LoggerFactory.GetLogger<TerrainTile>();
        
        // Public Unity configuration
        [SerializeField]
        private SpriteRenderer baseSpriteRenderer;
        [SerializeField]
        private SpriteRenderer floodSpriteRenderer;
        [SerializeField]
        private Transform doodadRoot;
        
        // Doodad 'backing' objects
        private List<SpriteRenderer> doodadSprites = new List<SpriteRenderer>();
        
        // Terrain set index
        private int terrainIndex = -1;
        
        // Core data
        private NeighborFlags matchingNeighbors;
        /// <summary>
        /// Normalized positions, used as the Lerp t inside the shrunken tile bounds; the doodad
        /// count is the smaller of this array's length and the entry's doodad sprite count.
        /// </summary>
        private Vector2[] doodadOffsets;
        /// <summary>
        /// Seed for the per-tile shuffle, so the same seed and sprite array always give the same
        /// doodad order.
        /// </summary>
        private int doodadOrderSeed;
        private TerrainState state;
        private bool showSubObjects;
        /// <summary>
        /// Keyed by terrain set; RefreshSubObjects clears it before adding, so it never holds more
        /// than one entry.
        /// </summary>
        private Dictionary<TerrainSet, TerrainTileSubObject> subObjects = new Dictionary<TerrainSet, TerrainTileSubObject>();
        
        // ==================
        // Accessors - Core Data
        public int TerrainIndex
        {
            get 
            { 
                return terrainIndex; 
            }
            set
            {
                // -1 means no regular set; Refresh then hides the tile unless a nonzero State
                // selects a special set.
                if(terrainIndex != value)
                {
                    terrainIndex = value;
                    Refresh();
                }
            }
        }
        
        public NeighborFlags MatchingNeighbors
        {
            get
            {
                return matchingNeighbors;
            }
            set
            {
                if(matchingNeighbors != value)
                {
                    matchingNeighbors = value;
                    Refresh();
                }
            }
        }
        
        public Vector2[] DoodadOffsets
        {
            get
            {
                return doodadOffsets;
            }
            set
            {
                // This compares array references, so editing the current array in place and
                // assigning it again does not trigger Refresh.
                if(doodadOffsets != value)
                {
                    doodadOffsets = value;
                    Refresh();
                }
            }
        }
        
        public int DoodadOrderSeed
        {
            get
            {
                return doodadOrderSeed;
            }
            set
            {
                if(doodadOrderSeed != value)
                {
                    doodadOrderSeed = value;
                    Refresh();
                }
            }
        }
        
        public TerrainState State
        {
            get
            {
                return state;
            }
            set
            {
                if(state != value)
                {
                    state = value;
                    Refresh();
                }
            }
        }
        
        public bool ShowSubObjects
        {
            get
            { 
                return showSubObjects; 
            }
            set
            {
                if(showSubObjects != value)
                {
                    showSubObjects = value;
                    Refresh();
                }
            }
        }

        public void Refresh()
        {
            TerrainSet set;
            // just use the special state's set if specified
            if (matchingNeighbors != 0 && state != 0)
            {
                set = TerrainManager.GetSpecialTerrainSet(state);
            }
            else if(matchingNeighbors != 0 && terrainIndex >= 0)
            {
                set = TerrainManager.TerrainSets[terrainIndex];
            }
            else
            {
                // Just pass back out the transparent tile.
                baseSpriteRenderer.gameObject.SetActive(false);
                // Null arguments make numDoodads zero, so every pooled doodad is destroyed, and
                // every sub-object is removed.
                RefreshDoodads(null, null);
                RefreshSubObjects(null);
                return;
            }
            
            TerrainSet.Entry entry = set.GetEntryByNeighbors(matchingNeighbors);
            if(entry == null)
            {
                // Returning here leaves the previous sprite, doodads and sub-objects on screen.
                logger.Error("No terrain entry in set {0} for neighbors {1} ({2})", set.name, matchingNeighbors, (int)matchingNeighbors);
                return;
            }
            
            // Set base sprite
            Sprite[] baseSprites = entry.BaseSprites;
            // The integer Range excludes its max, so any index from 0 to Length-1 can be picked.
            Sprite baseSprite = baseSprites[UnityEngine.Random.Range(0, baseSprites.Length)];
            baseSpriteRenderer.sprite = baseSprite;
            baseSpriteRenderer.gameObject.SetActive(true);
            
            // Set doodads
            RefreshDoodads(entry, baseSprite);
            
            // Set sub-objects
            RefreshSubObjects(set);
        }
        
        private void RefreshDoodads(TerrainSet.Entry terrainEntry, Sprite tileSprite)
        {
            // Zero when any input is missing; e.g. 5 doodad sprites and 3 offsets give 3 doodads.
            int numDoodads = (
                terrainEntry != null
                && terrainEntry.DoodadSprites != null 
                && doodadOffsets != null 
                && doodadRoot != null
            ) ? Math.Min(terrainEntry.DoodadSprites.Length, doodadOffsets.Length) : 0;
            
            if (numDoodads > 0)
            {
                // Shuffle the doodads per-tile for better variety
                var random = new System.Random(doodadOrderSeed);
                // The sprites are copied first so the shared entry array is not reordered.
                var shuffledSprites = new Sprite[terrainEntry.DoodadSprites.Length];
                Array.Copy(terrainEntry.DoodadSprites, shuffledSprites, shuffledSprites.Length);
                for (int i = 0; i < shuffledSprites.Length; ++i)
                {
                    // Each slot is swapped with a slot drawn from the whole array by the seeded
                    // generator.
                    int next = random.Next(shuffledSprites.Length);
                    Sprite temp = shuffledSprites[i];
                    shuffledSprites[i] = shuffledSprites[next];
                    shuffledSprites[next] = temp;
                }
                
                // Ensure we have the right number of doodad sprites
                for (int i = doodadSprites.Count; i < numDoodads; ++i)
                {
                    // Renderers are only created when the pool is too small and are otherwise
                    // reused; each new one takes the root's layer and sorts at -2, behind
                    // sortingOrder 0.
                    var go = new GameObject("doodad");
                    go.layer = doodadRoot.gameObject.layer;
                    go.transform.SetParent(doodadRoot, false);
                    var rend = go.AddComponent<SpriteRenderer>();
                    rend.sortingOrder = -2;
                    doodadSprites.Add(rend);
                }
                
                // Set up specified doodads at their offsets
                for(int i = 0; i < numDoodads; ++i)
                {
                    doodadSprites[i].sprite = shuffledSprites[i];
                    Bounds baseBounds = tileSprite.bounds;
                    Bounds doodadSpriteBounds = shuffledSprites[i].bounds;
                    // Shrinks the tile bounds by the doodad's full size, half on each side, so
                    // offsets 0 and 1 keep the doodad inside the tile; e.g. tile x -1..1 with
                    // doodad extents 0.25 becomes -0.75..0.75, and offset 0.5 gives x 0.
                    baseBounds.Expand(-2 * doodadSpriteBounds.extents);
                    doodadSprites[i].transform.localPosition = new Vector3(Mathf.Lerp(baseBounds.min.x, baseBounds.max.x, doodadOffsets[i].x), Mathf.Lerp(baseBounds.min.y, baseBounds.max.y, doodadOffsets[i].y), 0);
                }
            }
            
            // Remove unused doodad sprites
            if(this.doodadSprites.Count > numDoodads)
            {
                for(int i = numDoodads; i < this.doodadSprites.Count; ++i)
                {
                    Destroy(doodadSprites[i].gameObject);
                }
                // Destroy takes effect later in the frame, so the entries are also removed from
                // the list at once to keep the pool size equal to numDoodads.
                doodadSprites.RemoveRange(numDoodads, doodadSprites.Count - numDoodads);
            }
        }
        
        private void RefreshSubObjects(TerrainSet terrainSet)
        {
            // An existing sub-object for the same set is kept, so its animation is not restarted.
            if (showSubObjects && terrainSet != null && subObjects.ContainsKey(terrainSet))
            {
                // shortcut to avoid destroying and recreating sub object
                return;
            }
            
            // someday we may support more complex logic... for now just show the one
            foreach (var subObject in subObjects.Values)
            {
                // The non-immediate Destroy plays the exit animation. The dictionary is cleared
                // right away, so a new sub-object can be added while the old one is still leaving.
                subObject.Destroy();
            }
            subObjects.Clear();
            
            if (showSubObjects && terrainSet != null)
            {
                // A null result leaves the tile with no sub-object.
                var tileSubObject = terrainSet.InstantiateSubObject();
                if (tileSubObject != null)
                {
                    tileSubObject.transform.SetParent(transform, false);
                    GameObjectUtils.ResetTransform(tileSubObject.gameObject);
                    subObjects[terrainSet] = tileSubObject;
                }
            }
        }

        void Awake()
        {
            // The flood renderer starts hidden, and nothing in this class turns it back on.
            floodSpriteRenderer.gameObject.SetActive(false);
        }
    }
}
