/*
 * Spins the object every frame by rotationVector degrees per second in the chosen space, in edit
 * mode too.
 */
using UnityEngine;

namespace Zaltanix.Rings.Utils
{
    [ExecuteInEditMode]
    public class ObjectRotate : MonoBehaviour
    {
        [SerializeField]private Vector3 rotationVector;
        [SerializeField]private Space scope;

        void Update()
        {
            transform.Rotate(rotationVector * Time.deltaTime, scope);
        }
    }
}		
