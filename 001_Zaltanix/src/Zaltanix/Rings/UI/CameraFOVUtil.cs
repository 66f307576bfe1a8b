/*
 * Sets the GUI camera's field of view once, on Awake, from the screen aspect.
 */
using UnityEngine;

namespace Zaltanix.Rings.UI {
    public class CameraFOVUtil : MonoBehaviour {
        [SerializeField]
        private UnityEngine.Camera guiCamera;
        [SerializeField]
        private float iPadFOV = 46f;
        [SerializeField]
        private float iPhoneXFOV = 35f;

        private void Awake() {
            const float IPAD_ASPECT = 1.3333334f;
            const float IPHONE_X_ASPECT = 2.0555556f;
            
            float aspectDifference = IPHONE_X_ASPECT - IPAD_ASPECT;
            float currentDifference = guiCamera.aspect - IPAD_ASPECT;
            // This is 0 at aspect 1.3333334 and 1 at 2.0555556; at 1.7777778 it is about 0.615,
            // giving about 39.2 with the defaults. Mathf.Lerp clamps, so aspects outside that
            // range keep the end values.
            float percentage = currentDifference / aspectDifference;

            guiCamera.fieldOfView = Mathf.Lerp(iPadFOV, iPhoneXFOV, percentage);
        }
    }
}
