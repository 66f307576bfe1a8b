/*
 * Turns this object toward the object tagged towerCamera on each frame while that object is
 * active; all instances share one static lookup.
 */
using UnityEngine;

public class OrientToCamera : MonoBehaviour
{
    static GameObject towerCamera;

    void Awake()
    {
        if (towerCamera == null)
        {
            towerCamera = GameObject.FindGameObjectWithTag("towerCamera");
        }
    }

    void Update()
    {
        if (towerCamera.activeInHierarchy)
        {
            transform.LookAt(towerCamera.transform);
        }
    }
}
