/*
 * Plays the startup logo splash. A DOTween sequence fades a CanvasGroup once per LogsData entry
 * and swaps the background and logo between steps. When the sequence ends it shows the bar, loads
 * Start_Rings asynchronously and then unloads build index 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[Serializable]
public class LogsData
{
    public Sprite bg;
    public bool activateLogo;
    public float delay;
    public float fadeTime;
    public float fadeTarget;
}

public class LogosManager : MonoBehaviour
{
    public LogsData[] data;
    public Image bg;
    public Image logo;
    public CanvasGroup group;
    public GameObject bar;

    private int currentIndex;

    void Start()
    {
        bar.SetActive(false);
        Sequence fadeSequence = DOTween.Sequence();
        currentIndex = 0;
        // data[0] is read before any tween runs, so data must be non-empty.
        bg.sprite = data[currentIndex].bg;
        SetLogo();
        fadeSequence.PrependInterval(1);
        for (int i = 0; i < data.Length; i++)
        {
            // Each fade's OnComplete advances to the next entry. The sequence-level OnComplete is
            // reassigned on each pass, always with the same handler.
            fadeSequence.Append(group.DOFade(data[i].fadeTarget, data[i].fadeTime).OnComplete(OnComplete).SetDelay(data[i].delay)).OnComplete(OnCompleteSequence);
        }
        fadeSequence.Play();
    }

    private void SetLogo()
    {
        Color baseColor = logo.color;
        if (data[currentIndex].activateLogo)
        {
            baseColor.a = 1;
        }
        else
        {
            baseColor.a = 0;
        }

        logo.color = baseColor;
    }

    private void OnCompleteSequence()
    {
        bar.SetActive(true);
        StartCoroutine(LoadScene());
    }

    private IEnumerator LoadScene()
    {
        AsyncOperation loader = SceneManager.LoadSceneAsync("Start_Rings");
        yield return loader;

        SceneManager.UnloadSceneAsync(0);
    }

    private void OnComplete()
    {
        // After fade i finishes the index becomes i+1. With three entries, the third fade makes it
        // 3, so the method returns without reading past the array.
        currentIndex++;
        if (currentIndex >= data.Length)
            return;

        SetLogo();
        bg.sprite = data[currentIndex].bg;
    }
}
