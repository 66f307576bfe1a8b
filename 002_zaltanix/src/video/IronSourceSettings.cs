/*
 * Asset holding one game id per platform; gameId returns the Android id on Android and the iOS id
 * on every other platform, the editor included.
 */
using UnityEngine;

namespace zaltanix.video {
    [CreateAssetMenu(fileName = "IronSourceSettings", menuName = "Zaltanix/IronSource Settings")]
    public class IronSourceSettings : ScriptableObject {
        #region serializable fields

        [SerializeField] private string androidGameId;
        [SerializeField] private string iosGameId;

        #endregion

        #region public fields

        public string gameId {
            get {
                if (Application.platform == RuntimePlatform.Android) {
                    return androidGameId;
                }
                
                return iosGameId;
            }
        }

        #endregion
    }
}
