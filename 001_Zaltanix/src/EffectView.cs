/*
 * Destroys its own game object lifeTime seconds after Start runs.
 */
using UnityEngine;



public class EffectView : MonoBehaviour {

	public float lifeTime;
	
	
	// Use this for initialization
	void Start () {
		
		Invoke("EffectFinished",lifeTime);
	}
	
	
	
	
	void EffectFinished()
	{
		Destroy(this.gameObject);	
	}
	
	
}
