/*
 * JSON-mapped manifest of downloadable bundle files, held in two lists, DLC and Bak. Each entry
 * gives a bundle's name, URL name, checksum, dependencies and load rules. Dispose cascades from
 * the manifest to each list and then to each file record.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Core.AssetManager
{
    public class RemoteManifestVO
    {
        /// <summary>
        /// AssetManifestVO.UpdateBundleMap reads only DLC.Files when it builds its bundle map.
        /// </summary>
        public DLCFileListVO DLC { get; set; }
        public DLCFileListVO Bak { get; set; }

        public void Dispose()
        {
            if (DLC != null)
            {
                DLC.Dispose();
                DLC = null;
            }

            if (Bak != null)
            {
                Bak.Dispose();
                Bak = null;
            }

        }

        public static RemoteManifestVO Deserialize(string json)
        {
            try {
                // Parse failures are swallowed and return null, the same as for the embedded
                // manifest.
                return JsonConvert.DeserializeObject<RemoteManifestVO>(json);
            }
            catch
            {
                return null;
            }
        }

        public static string Serialize(RemoteManifestVO remoteManifestVO)
        {
            try
            {
                return JsonConvert.SerializeObject(remoteManifestVO, Formatting.None);
            }
            catch
            {
                return null;
            }
        }
    }

    public class DLCFileListVO
    {
        public List<DLCFileVO> Files { get; set; }

        public void Dispose()
        {
            if (Files != null)
            {
                for (int i = 0; i < Files.Count; i++)
                {
                    // Each record is disposed before the list is cleared and set to null.
                    Files[i].Dispose();
                }
                Files.Clear();
                Files = null;

            }
        }

    }

    public class DLCFileVO
    {
        public string Name { get; set; }
        public string UrlName { get; set; }
        public string Checksum { get; set; }
        public List<string> Dependencies { get; set; }
        public string LoadCriteria { get; set; }
        public string BlockingCriteria { get; set; }
        /// <summary>
        /// A flag read from the JSON. AssetManifestVO takes embedded records from the embedded
        /// manifest's dictionary, not from this flag.
        /// </summary>
        public bool Embedded { get; set; }

        public void Dispose()
        {
            // Only Dependencies is released; the other fields keep their values after Dispose.
            if (Dependencies != null)
            {
                Dependencies.Clear();
                Dependencies = null;
            }

        }
    }
}
