/*
 * Popup that shows a background sprite, starts an arrow tween and types its text through a
 * character-by-character animation. Start must have cached the UI element and the text animation
 * before SetText is called.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[RequireComponent(typeof(DoozyUI.UIElement))]
public class IntroPopup : MonoBehaviour
{
    [SerializeField]
    private Image background;
    [SerializeField]
    private TextMeshProUGUI text;

    private CharByCharTextAnimation textAnimation;

    public DoozyUI.UIElement uiElement;

    public Animate arrow;


    private void Start()
    {
        uiElement = GetComponent<DoozyUI.UIElement>();
        textAnimation = text.GetComponent<CharByCharTextAnimation>();
    }

    public void Init(Sprite sprite)
    {
        background.sprite = sprite;
        arrow.StartTween();
    }

    public void SetText(string text)
    {
        textAnimation.DoAnimateText(text,true);
    }
}
