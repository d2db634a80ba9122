/*
 * JSON-mapped manifest shipped with the build. It holds the game's asset map and the embedded
 * bundle records, with static helpers that read and write it through Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace Core.AssetManager
{
    using System.Collections.Generic;

    public class EmbeddedManifestVO
    {
        public AssetMapVO Game { get; set;}
        public Dictionary<string, DLCFileVO> Embedded { get; set;}

        public void Dispose()
        {
            if (Game != null)
            {
                // Game is cleared before the embedded records, and each part is set to null so
                // Dispose can be called again without error.
                Game.Dispose();
                Game = null;
            }

            if (Embedded != null)
            {
                foreach (var fileVO in Embedded.Values)
                {
                    fileVO.Dispose();
                }

                Embedded.Clear();
                Embedded = null;
            }
        }

        public static EmbeddedManifestVO Deserialize(string json)
        {
            try {
                // Any exception is swallowed and null is returned, so callers cannot tell
                // malformed JSON from any other failure.
                return JsonConvert.DeserializeObject<EmbeddedManifestVO>(json);
            }
            catch
            {
                return null;
            }
        }

        public static string Serialize(EmbeddedManifestVO embeddedManifestVO)
        {
            try
            {
                // Formatting.None writes compact single-line JSON. A failure here also returns
                // null.
                return JsonConvert.SerializeObject(embeddedManifestVO, Formatting.None);
            }
            catch
            {
                return null;
            }
        }
    }
}
