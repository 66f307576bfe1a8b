/*
 * Holds a TurnManager reference and, on Awake, stores the most recently awakened instance in the
 * static _instance field.
 */
using UnityEngine;
using Zaltanix.Rings.RPG.TurnManager;

public class BattleController : MonoBehaviour {
    public TurnManager tm;
    public static BattleController _instance;
    public const float UPDATE_BAR_TIME = 0.5f;
    private void Awake()
    {
        _instance = this;
    }

    
}
