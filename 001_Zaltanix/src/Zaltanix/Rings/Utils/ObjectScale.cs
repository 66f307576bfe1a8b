/*
 * Scales the object to one plus scaleVector times the seconds it has been enabled, e.g. 0.1 on
 * each axis gives 1.2 after two seconds; disabling restarts from one.
 */
using UnityEngine;

namespace Zaltanix.Rings.Utils
{
    [ExecuteInEditMode]
    public class ObjectScale : MonoBehaviour
    {
        [SerializeField]private Vector3 scaleVector;
        
        private float scaleValue = 0;
        
        void Update()
        {
            transform.localScale = Vector3.one + scaleVector * scaleValue;
            scaleValue +=Time.deltaTime;
        }

        private void OnDisable()
        {
            scaleValue = 0;
        }
    }
}	
