/*
 * Reveals a TextMeshPro label's text one character at a time over a set duration, and a tap or
 * click can show the rest at once. DoAnimateText stores the settings and restarts the AnimateText
 * coroutine by name, so a new call cancels any reveal already running.
 */
using System.Collections;
using System.Text;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TextMeshProUGUI))]
public class CharByCharTextAnimation : MonoBehaviour
{
	private string textToShow;

    private TextMeshProUGUI text;

	private bool stopOnClick;

    private float duration;

    void Awake()
    {
        text = GetComponent<TextMeshProUGUI>();
    }

	public void DoAnimateText(string newText, bool stopOnClick = true, float duration = 1, System.Action OnBegin = null, System.Action OnEnd = null)
	{
		textToShow = newText;
		this.text.text = newText;

        this.duration = duration;

		this.stopOnClick = stopOnClick;

		StopCoroutine("AnimateText");
		StartCoroutine("AnimateText");
	}

	IEnumerator AnimateText()
	{
        text.maxVisibleCharacters = 0;
		var chars = textToShow.ToCharArray();

        var builderText = new StringBuilder();

        // The duration is split evenly across the characters: 1 second over 20 characters waits
        // 0.05 s after each one.
        WaitForSeconds wait = new WaitForSeconds(duration / chars.Length);

		for (int i = 0; i < chars.Length; i++)
		{
			builderText.Append(chars[i]);
			text.maxVisibleCharacters++;

			if (stopOnClick)
				if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
				{
					text.maxVisibleCharacters = chars.Length;
					break;
				}

			yield return wait;
		}
	}

}
