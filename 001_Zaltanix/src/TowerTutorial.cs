/*
 * Shows a sequence of tutorial texts, typing each one out a character at a time, and moves on when
 * the player taps or clicks. One of the two Init methods picks the step list and resets the step
 * counter. InitializeAfterEnable then shows the first text. AnimateText reveals the text, advances
 * step and sets running while it types. While running is set, Update turns a tap into a request to
 * reveal the rest of the text at once. Once running is cleared, a tap shows the next step, or,
 * after the last one, stops the arrow, runs the data's callback and closes the menu.
 */
using UnityEngine;
using System.Collections;
using Zaltanix.Rings.UI;
using TMPro;
using Zenject;

public class TowerTutorial : BaseMenuUI
{
	[SerializeField]
	private TowerConfig config;
	/// <summary>
	/// Set by one of the Init methods, which must run before the menu is enabled, because
	/// InitializeAfterEnable reads it straight away.
	/// </summary>
	private TowerTutorialData currentData;
	[SerializeField]
	private TextMeshProUGUI text;
	[SerializeField]
	private Animate arrow;
	[SerializeField]
	private float animationTextTimeSeconds = 2f;
	[SerializeField]
	private GameObject world;

	private string textToShow;
	/// <summary>
	/// Index of the next text to show; AnimateText increments it as each text starts, so it is
	/// already 1 while the first text is typing.
	/// </summary>
	private int step = 0;
	private bool isTutorial;
	private bool insufficentCharacters = false; 
	private bool jumpText = false;
	/// <summary>
	/// touched is set only for touches that begin while text is typing; released marks that all
	/// fingers have since lifted, which Update turns into a skip request.
	/// </summary>
	private bool touched,released;
	private bool running;
	
	public void InitAsInsuficientChars()
	{
		step = 0;
		insufficentCharacters = true;
		currentData = config.notCharsSteps;
		arrow.StartTween();
	}


	public void InitAsRunTutorial()
	{
		isTutorial = true;
		step = 0;
		insufficentCharacters = false;
		currentData = config.tutorialSteps;
		// Only run mode records completion; insufficient-characters mode leaves the data's
		// callback as it is.
		currentData.Callback = OnTutorialEnd;
		arrow.StartTween();
	}

	protected override void InitializeAfterEnable()
	{
		base.InitializeAfterEnable();
		textToShow = string.Format(LanguageWrapper.Get(currentData.GetStringByStep(0), LanguageSheetType.TUTORIAL), currentData.GetData(0));
		DoAnimateText(textToShow);
	}
	
	private void OnTutorialEnd()
	{
		PlayerPrefs.SetInt("TowerTutorialComplete",1);
	}

	internal void DoAnimateText(string newText)
	{
		text.text = newText;
		textToShow = newText;

		StopCoroutine(AnimateText());
		StartCoroutine(AnimateText());
	}

	private void Update()
	{
		if (Input.touchCount > 0)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Began) touched = running;
			released = false;
		}
		if (touched && Input.touchCount == 0)
		{
			touched = false;
			released = true;
		}

		if (running)
		{
			if (released)
			{
				released = false;
				jumpText = true;
			}
			else if (Input.touchCount == 0 && Input.GetMouseButtonDown(0))
			{
				released = false;
				jumpText = true;
			}
		}
		

		if (!running)
		{
			if (Input.touchCount > 0)
			{
				
				// With three steps, texts 0, 1 and 2 are shown and step reaches 3, so the next tap
				// ends the tutorial.
				if (step < currentData.steps.Length )
				{
					textToShow = string.Format(LanguageWrapper.Get(currentData.GetStringByStep(step), LanguageSheetType.TUTORIAL), currentData.GetData(step));
					DoAnimateText(textToShow);
				}
				else
				{
					arrow.StopTween();
					if (currentData.Callback != null) currentData.Callback();
					GoBackMenu();
				}
			}
			else
			{
				if (Input.GetMouseButtonDown(0))
				{
					if (step < currentData.steps.Length )
					{
						textToShow = string.Format(LanguageWrapper.Get(currentData.GetStringByStep(step), LanguageSheetType.TUTORIAL), currentData.GetData(step));
						DoAnimateText(textToShow);
					}
					else
					{
						arrow.StopTween();
						if (currentData.Callback != null) currentData.Callback();
						GoBackMenu();
					}
				}
			}
		}
	}

	private IEnumerator AnimateText()
	{
		running = true;
		step++;
		text.maxVisibleCharacters = 0;

		char[] chars = textToShow.ToCharArray();
		var builderText = new System.Text.StringBuilder();

		// Spreads the whole text over animationTextTimeSeconds: 2 seconds over 40 characters gives
		// 0.05 seconds each. An empty text skips the loop, so this delay is never used.
		WaitForSeconds wait = new WaitForSeconds(animationTextTimeSeconds / chars.Length);

		if (AudioCollection._instance != null)
			AudioCollection._instance.PlayLoop("exp_point_count");
		
		for (int i = 0; i < chars.Length; i++)
		{
			builderText.Append(chars[i]);
			text.maxVisibleCharacters++;

			// A skip shows the remaining characters at once and leaves the loop, so running clears
			// and the next tap advances.
			if (jumpText)
			{
				text.maxVisibleCharacters = chars.Length;
				jumpText = false;
				break;
			}

			yield return wait;
		}
		if (AudioCollection._instance != null)
			AudioCollection._instance.StopLoop();
		running = false;
	}
	
	public override void GoBackMenu()
	{
		if (AudioCollection._instance != null)
			AudioCollection._instance.StopLoop();
		StopCoroutine(AnimateText());
		// world stays hidden after the insufficient-characters explanation and is shown after the
		// run tutorial.
		if (insufficentCharacters)
		{
			world.SetActive(false);
		}
		else {
			world.SetActive(true);
		}
		base.GoBackMenu();
	}

	protected override void BlockingMenu()
	{
		
	}

	protected override void UnBlockingMenu()
	{
		
	}
}
