/*
 * Points the tutorial at a named scene object with either a 2D arrow placed at an offset from that
 * object or a 3D arrow widget that tracks it on the canvas, and showing one kind hides the other.
 * Targets are looked up by name with GameObject.Find, and a name that matches no object leaves
 * everything unchanged. While the 3D arrow is active, Update refreshes its screen position every
 * frame.
 */
using UnityEngine;

namespace Zaltanix.Rings.UI.Tutorial
{
    public class ArrowController : BaseMenuUI {

        [SerializeField]
        private GameObject arrowHolder;

        [SerializeField]
        private UIWidget arrow3DHolder;

        [SerializeField]
        private Canvas canvas;

        public Vector2 offsetPosition;
        public Vector3 rotation;
        public string targetNamee;
        public bool recalculate;


        public void Setup(string targetName, Vector2 position, Quaternion rotation)
        {
            GameObject parentTarget = GameObject.Find(targetName);
            if(parentTarget != null)
            {
                arrowHolder.gameObject.SetActive(true);
                arrow3DHolder.gameObject.SetActive(false);
                // Parenting to the target first makes the local position an offset in the target's
                // space. Reparenting to this transform keeps that world position, so the arrow
                // ends up beside the target but is owned by the controller.
                arrowHolder.transform.parent = parentTarget.transform;
                arrowHolder.transform.localPosition = position;
                arrowHolder.transform.parent = this.transform;

                // The rotation is applied after reparenting, so it is relative to this controller
                // and not to the target.
                arrowHolder.transform.localRotation = rotation;
            }
        }

        public void Update()
        {
            // When recalculate is set, the inspector offset and rotation are reapplied every
            // frame, using the same parent swap as Setup.
            if (recalculate)
            {
                GameObject parentTarget = GameObject.Find(targetNamee);
                if (parentTarget != null)
                {
                    arrowHolder.transform.parent = parentTarget.transform;
                    arrowHolder.transform.localPosition = offsetPosition;
                    arrowHolder.transform.parent = this.transform;

                    arrowHolder.transform.localRotation = Quaternion.Euler(rotation);
                }    
            }

            if (arrow3DHolder.gameObject.activeInHierarchy)
            {
                arrow3DHolder.ExternaSetPosition();
            }

            
        }

        public void Show3DArrow(string targetName)
        {
            
            GameObject parentTarget = GameObject.Find(targetName);
            if (parentTarget != null)
            {
                arrow3DHolder.gameObject.SetActive(true);
                arrowHolder.gameObject.SetActive(false);
                arrow3DHolder.canvas = canvas;
                arrow3DHolder.deviationPosition = new Vector2(0f, 100f);
                arrow3DHolder.SetPositionByGameObject(parentTarget, false);
            }
        }

        public void HideArrows()
        {
            arrow3DHolder.gameObject.SetActive(false);
            arrowHolder.gameObject.SetActive(false);
        }

        public override void FreeResources()
        {
            HideArrows();
            base.FreeResources();
        }

        protected override void BlockingMenu()
        {
           
        }

        protected override void UnBlockingMenu()
        {
         
        }
    }
}
