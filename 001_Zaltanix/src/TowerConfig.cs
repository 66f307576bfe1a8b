/*
 * Holds the tower's tunable data as a ScriptableObject asset: the entry threshold, the tower and
 * camera geometry, the level counts and two tutorial step lists.
 */
using System;
using UnityEngine;

[Serializable]
public class TowerTutorialData
{
    public string[] steps;
    public string[] data;
    public string GetStringByStep(int step)
    {
        // Step -1 gives the first entry and a step past the end gives the last.
        int s = Mathf.Clamp(step, 0, this.steps.Length - 1);
        return this.steps[s];
    }

    internal object GetData(int step)
    {
        int s = Mathf.Clamp(step, 0, this.steps.Length - 1);
        return data[s];
    }

    internal Action Callback;
}

[CreateAssetMenu(fileName = "ConfigTower", menuName = "Zaltanix/CreateTowerConfig", order = 1)]
public class TowerConfig : ScriptableObject
{
    public int minCharsToEnterTower;

    public float radius = 3;
    public float levelUpY = 3.4f;
    /// <summary>
    /// Used as the divisor that turns levels into camera degrees: 8 levels make one full turn of 45
    /// degrees each.
    /// </summary>
    public int levelsPerCircle = 8;
    public int levelsToCreate = 100;
    public float radiusCamera = 3.1f;//the camera radius

    public TowerTutorialData notCharsSteps;
    public TowerTutorialData tutorialSteps;
}
