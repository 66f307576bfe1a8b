/*
 * Keeps a UI element over a 3D object on its canvas by projecting the object through the main
 * camera. SetPositionByGameObject places the element once. When follow is set and a BattleManager
 * was given, it also repositions on every camera change, until Finish removes that handler and
 * deactivates the widget.
 */
using UnityEngine;
using UnityEngine.UI;

using Zaltanix.Rings.Battle;

namespace Zaltanix.Rings.UI
{
    public class UIWidget : MonoBehaviour
    {
        private BattleManager battleManager;

        public Canvas canvas;
        public Vector2 deviationPosition = new Vector2(0, 0);

        private GameObject targetGo;
        private bool follow;

        private UnityEngine.Camera mainCamera;

        public void SetBattleManager(BattleManager battleManager)
        {
            this.battleManager = battleManager;
        }

        public void SetPositionByGameObject(GameObject go, bool follow = false)
        {
            mainCamera = UnityEngine.Camera.main;
            this.follow = follow;
            targetGo = go;
            SetPosition();
            
            if (this.follow && battleManager != null)
            {
                battleManager.onCameraChange += SetPosition;
            }
        }
        
        protected void SetPosition()
        {
            // We check the main camera
            if (mainCamera == null || !mainCamera.gameObject.activeSelf)
            {
                // Reads the main camera again when the cached one is missing or its object is
                // inactive.
                mainCamera = UnityEngine.Camera.main;
            }
            if (mainCamera != null && targetGo != null)
            {
                // we get the rectTransform
                RectTransform canvasRect = gameObject.GetComponent<RectTransform>();
                RectTransform camRect = canvas.GetComponent<RectTransform>();

                // Position of the target in 3D
                var vpPosition = mainCamera.WorldToViewportPoint(targetGo.transform.position);
                // we convert the position to the canvas grid
                var vScreenPos = new Vector2((vpPosition.x * camRect.sizeDelta.x) - camRect.sizeDelta.x * 0.5f, (vpPosition.y * camRect.sizeDelta.y) - camRect.sizeDelta.y * 0.5f);
                // we adjust the holder's position
                vScreenPos += deviationPosition;
                // Viewport coordinates run from 0 to 1 and are mapped onto the canvas size around
                // its centre, then shifted by deviationPosition. On a 1080x1920 canvas, viewport
                // (0.5, 0.75) gives (0, 480), and a deviation of (0, 100) makes it (0, 580).
                canvasRect.anchoredPosition = vScreenPos;
            }
        }

        public void ExternaSetPosition()
        {
            SetPosition();
        }

        public virtual void Finish()
        {
            if (follow && battleManager != null)
            {
                battleManager.onCameraChange -= SetPosition;
            }
            gameObject.SetActive(false);
        }
    }
}
