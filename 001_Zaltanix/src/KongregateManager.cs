using UnityEngine;

// Holds the game's Kongregate keys and starts the Kongregate API with them.
public class KongregateManager : MonoBehaviour
{
	public long gameId;
	public string apiKey;

	public void InitializeKongregate()
	{
		KongregateAPI.Initialize(gameId, apiKey);
	}
}
