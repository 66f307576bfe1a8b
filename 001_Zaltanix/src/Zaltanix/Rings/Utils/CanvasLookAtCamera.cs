/*
 * Turns this object toward the main camera at start, and afterwards only when the camera's
 * position changes, so camera rotation alone does not re-aim it.
 */
using UnityEngine;

namespace Zaltanix.Rings.Utils
{
    public class CanvasLookAtCamera : MonoBehaviour 
    {
        GameObject targetCamera;
        Vector3 lastCameraPosition;

        private void Start()
        {
            targetCamera = UnityEngine.Camera.main.gameObject;

            if (targetCamera != null)
            {
                transform.LookAt(targetCamera.transform.position);
                lastCameraPosition = targetCamera.transform.position;
            }
        }

        private void Update()
        {
            // Comparing with the cached position skips LookAt on frames where the camera stayed in
            // place.
            if (targetCamera != null && targetCamera.transform.position != lastCameraPosition)
            {
                transform.LookAt(targetCamera.transform.position);
                lastCameraPosition = targetCamera.transform.position;
            }
        }
    }
}
