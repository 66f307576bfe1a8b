/*
 * Keeps this object a fixed vertical distance below the camera each frame, changing only its y.
 */
using UnityEngine;
using UnityEngine.UI;

public class followCamera : MonoBehaviour {
    [SerializeField]
    private Camera camera;
    private float delta;
    private Vector3 position = Vector3.zero;
    
     private void Awake()
     {
         // Stored as an absolute value, so an object that starts above the camera is moved below
         // it on the first Update.
         delta = Mathf.Abs(camera.transform.position.y - transform.position.y);
     }

     void Update () {
	   
        position = transform.position;
        position.y = camera.transform.position.y - delta;
        transform.position = position;
	    
        

	}
}
