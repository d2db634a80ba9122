using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Kitty.DataModel.Terrain;

namespace Kitty.GameStates.World.Terrain
{
    /// <summary>
    /// Asset holding every terrain set plus per-state override sets and the doodad config; ToJson
    /// flattens it for export.
    /// </summary>
    [CreateAssetMenu(fileName = "TerrainSetManifest", menuName = "Terrain/Terrain Set Manifest")]
    public class TerrainSetManifest : ScriptableObject
    {
        // Keys for JSON serialization
        public const string TERRAIN_SETS_KEY = "terrainsets";
        public const string SPECIAL_TERRAIN_SETS_KEY = "specialterrainsets";
        public const string DOODADS_CONFIG_KEY = "doodads";

        [Serializable]
        public class SpecialTerrainSet
        {
            public const string STATE_KEY = "state";
            public const string SET_KEY = "set";
            
            [SerializeField]
            private TerrainState state;
            [SerializeField]
            private TerrainSet set;
            
            /// <summary>
            /// Emits the state as its enum index, so reordering TerrainState changes the exported
            /// numbers.
            /// </summary>
            public object ToJson(Func<TerrainSet, string> terrainSetAssetIdSelector)
            {
                Dictionary<string, object> jsonDict = new Dictionary<string, object>();
                jsonDict.Add(STATE_KEY, (int)state);
                jsonDict.Add(SET_KEY, terrainSetAssetIdSelector(set));                
                return jsonDict;
            }
        }
    
        // Core data
        [SerializeField]
        private TerrainSet[] sets;
        [SerializeField]
        private SpecialTerrainSet[] specialSets;
        [SerializeField]
        private DoodadConfig doodads;
        
        // Generated accessors
        public TerrainSet[] Sets 
        {
            get { return sets; }
        }
        public SpecialTerrainSet[] SpecialSets
        {
            get { return specialSets; }
        }
        
        public DoodadConfig Doodads
        {
            get { return doodads; }
        }
        
        /// <summary>
        /// <para>
        /// Generates JSON object for Terrain data. Generated JSON will have
        /// the following structure:
        /// </para>
        /// <code>
        /// {
        ///     "terrainsets": [asset_ids...],
        ///     "specialterrainsets": [{ "state": terrain state enum index, "set": terrainset_id }...],
        ///     "doodads": doodad config JSON
        /// }
        /// </code>
        /// </summary>
        /// <param name="terrainSetAssetIdSelector">
        /// Used to retrieve the corresponding JSON value for a given terrain set
        /// </param>
        public object ToJson(Func<TerrainSet, string> terrainSetAssetIdSelector)
        {
            Dictionary<string, object> jsonDict = new Dictionary<string, object>();
            // Sets whose selector returns null are dropped, so exported indices can shift against
            // the serialized array; a null sets array throws here.
            jsonDict.Add(TERRAIN_SETS_KEY, Enumerable.Select(sets, (set) => { return terrainSetAssetIdSelector(set); }).Where((assetId) => { return (assetId != null); }).ToArray() );
            // Special sets are not filtered, so a null id from the selector is written as is.
            jsonDict.Add(SPECIAL_TERRAIN_SETS_KEY, Enumerable.Select(specialSets, (set) => { return set.ToJson(terrainSetAssetIdSelector); }).ToArray());
            // A missing doodads config throws here rather than emitting an empty entry.
            jsonDict.Add(DOODADS_CONFIG_KEY, doodads.ToJson());
            return jsonDict;
        }
    }
}
