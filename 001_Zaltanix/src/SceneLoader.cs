/*
 * Additively loads the scene named SceneName, keeping open scenes, when LoadScene runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour 
{
	public string SceneName;
	
	public void LoadScene()
	{
		SceneManager.LoadScene(SceneName,LoadSceneMode.Additive);
	}
}
