/*
 * Keeps a GameObject's scale drifting. Each cycle picks a random duration between minTime and
 * maxTime and a random per-axis target between minSize and maxSize. It then interpolates from the
 * current scale toward that target every frame, and enabling the component restarts the loop.
 */
using UnityEngine;
using System.Collections;

public class AnimatedBuild : MonoBehaviour {
	public Vector3 minSize;
	public Vector3 maxSize;
	public float minTime = 1;
	public float maxTime = 3;

	void OnEnable(){
		StopAllCoroutines ();
		StartCoroutine ("Animate");
	}

	void OnDisable(){
		StopCoroutine ("Animate");
	}

	private IEnumerator Animate(){
		while (gameObject.activeInHierarchy) {
			float         scaleDuration	= Random.Range(this.minTime, this.maxTime);
			Vector3       actualScale	= transform.localScale;
			Vector3       newSize			= new Vector3 (Random.Range(this.minSize.x, this.maxSize.x), Random.Range(this.minSize.y, this.maxSize.y), Random.Range(this.minSize.z, this.maxSize.z));
			// t advances by deltaTime/scaleDuration each frame; with a 2-second duration and 0.02
			// s frames that is 0.01, so about 100 frames.
			for (float t = 0; t < 1; t += Time.deltaTime / scaleDuration) {
				transform.localScale = Vector3.Lerp (actualScale, newSize, t);
				yield return null;
			}
		}
	}
}
