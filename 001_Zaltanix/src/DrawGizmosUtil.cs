/*
 * Draws a scene-view icon at this object, loading the file named after the icon texture plus .png.
 */
using UnityEngine;

public class DrawGizmosUtil : MonoBehaviour {

    public Texture2D icon;

    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(this.transform.position, icon.name + ".png", true);
    }
}
