/*
 * A ScriptableObject asset, creatable from the editor's Create menu, that holds tunable settings:
 * game speed and its maximum, fixed-damage and buff overrides, the camera-switch percentage, and a
 * tutorial flag.
 */
using UnityEngine;
namespace Zaltanix.Rings.Config {
    [CreateAssetMenu(fileName = "RingsGameConfig", menuName = "Zaltanix/Game Config Settings")]
    public class RingsGameConfig : ScriptableObject {
        public float GameSpeed = 1f;
        public bool BuffAlwaysSucceed;
        public int MaxGameSpeed = 3;
        public bool SetFixedDamage;
        public float FixedDamageValue;
        public bool ChangeCameraForSKills;
        public int ChangePercentage = 60;
        public bool TutorialDisabled;


    }


}
