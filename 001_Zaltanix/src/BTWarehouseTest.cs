/*
 * Holds the behavior-tree assets for enemy classes as inspector arrays, and exposes the most
 * recently awakened instance through the static _instance field. GetBT returns hardCodedBehavior
 * whatever class and element type it is given.
 */
using Zaltanix.Rings.RingsCharacter;
using UnityEngine;
using BehaviorDesigner.Runtime;

public class BTWarehouseTest : MonoBehaviour 
{
	public static BTWarehouseTest _instance;

	public ExternalBehavior[] slimeBehaviors;
	public ExternalBehavior[] golemBehaviors;
	public ExternalBehavior[] valkyriaBehaviors;
	public ExternalBehavior[] beholderBehaviors;
	public ExternalBehavior hardCodedBehavior;

	void Awake(){
		_instance = this;
	}

	public ExternalBehavior GetBT(CLASS_TYPE _class, ELEMENT_TYPE _type){
		return hardCodedBehavior;
	}

	/// <summary>
	/// Each per-class getter indexes its array by the ELEMENT_TYPE value cast to int, so the array
	/// needs an entry at that index.
	/// </summary>
	private ExternalBehavior GetSlimeBT(ELEMENT_TYPE _type){
		return slimeBehaviors[(int)_type];
	}

	private ExternalBehavior GetGolemBT(ELEMENT_TYPE _type){
		return golemBehaviors[(int)_type];
	}

	private ExternalBehavior GetBeholderBT(ELEMENT_TYPE _type){
		return beholderBehaviors[(int)_type];
	}

	private ExternalBehavior GetValkyriaBT(ELEMENT_TYPE _type){
		return valkyriaBehaviors[(int)_type];
	}

}
