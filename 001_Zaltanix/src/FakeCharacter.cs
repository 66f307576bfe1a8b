/*
 * Registers a battle participant with BattleController._instance.tm under its GameObject name
 * while it is enabled and removes it on disable. Every frame it pushes its agility to that object
 * and to a text label. A slider is set at once or eased over half a second.
 */
using UnityEngine;
using System.Collections;
using Zaltanix.Rings;
using UnityEngine.UI;

public class FakeCharacter : MonoBehaviour
{
    public Slider ProgressBar;
    public Color originColor;
    public Text agilityUI;
    public int agility;

    public void OnEnable()
    {
        BattleController._instance.tm.AddCharacter(name, agility);
        GetComponent<MeshRenderer>().material.color = originColor;
    }

    public void Update()
    {
        agilityUI.text = agility.ToString();
        BattleController._instance.tm.SetCharacterAgility(name, agility);
    }
    public void OnDisable()
    {
        BattleController._instance.tm.RemoveCharacter(name);
    }

    public void UpdateProgressBar(int progress, bool fast = false)
    {
        if (fast)
            ProgressBar.value = progress;
        else
            StartCoroutine(UpdateProgressBar(progress));
    }

    /// <summary>
    /// Lerps from the slider's value at start toward progress over 0.5 seconds; for example, going
    /// from 20 to 80 reads 50 after 0.25 s.
    /// </summary>
    IEnumerator UpdateProgressBar(int progress)
    {
        const float maxTimeT = 0.5f;
        float t = 0;
        float startProgress = ProgressBar.value;
        while (t < maxTimeT)
        {
            ProgressBar.value = Mathf.Lerp(startProgress, progress, t / maxTimeT);
            t += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }
}
