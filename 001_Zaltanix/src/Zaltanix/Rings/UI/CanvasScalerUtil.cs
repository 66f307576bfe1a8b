/*
 * Sets the canvas scaler's width/height match once, on Awake, from the GUI camera's aspect, with
 * 1.7777778 as the pivot.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI {
    public class CanvasScalerUtil : MonoBehaviour {
        [SerializeField]
        private UnityEngine.Camera guiCamera;
        [SerializeField]
        private CanvasScaler canvasScaler;

        private void Awake() {
            const float IPAD_ASPECT_RATIO = 1.7777778f;
            const float IPHONE_X_MAX = 2.0555556f;
            const float IPAD_MIN = 1.3333334f;
            
            // Wider than the pivot, the match rises from 0 toward 1 at 2.0555556, e.g. 0.5 at
            // 1.9166667. At exactly the pivot neither branch runs and the serialized value stays.
            if (guiCamera.aspect > IPAD_ASPECT_RATIO) {
                float aspectDifference = IPHONE_X_MAX - IPAD_ASPECT_RATIO;
                float currentDifference = guiCamera.aspect - IPAD_ASPECT_RATIO;
                canvasScaler.matchWidthOrHeight = currentDifference / aspectDifference;
            }
            if (guiCamera.aspect < IPAD_ASPECT_RATIO) {
                float aspectDifference = IPAD_ASPECT_RATIO - IPAD_MIN;
                float currentDifference = IPAD_ASPECT_RATIO - guiCamera.aspect;
                // Narrower than the pivot, the match is scaled to at most 0.15, reached at
                // 1.3333334; an aspect of 1.5555556 gives 0.075.
                canvasScaler.matchWidthOrHeight = (currentDifference / aspectDifference) * .15f;
            }
        }
    }
}
