/*
 * Shows a localized standings heading picked by Index from a serialized list of localization ids.
 * The setter stores any value but updates the text only for a valid array index, so an
 * out-of-range value keeps the previous title.
 */
using UnityEngine;
using Kitty.Utils;

namespace Kitty.Social {
    public class StandingsHeaderVH : MonoBehaviour
    {
        [SerializeField]
        TMPro.TextMeshPro headerTitle;

        [SerializeField]
        string[] standingsLocIds;

        int index;
        public int Index {
            get {
                return index;
            }

            set {
                index = value;

                if(index > -1 && index < standingsLocIds.Length) {
                    headerTitle.text = LocalizationUtils.Get(standingsLocIds[index]);
                }
            }
        }
    }
}
