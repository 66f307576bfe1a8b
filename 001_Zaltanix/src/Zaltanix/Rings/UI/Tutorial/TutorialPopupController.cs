/*
 * Tutorial popup that slides its picture in, fades in its message images and types the message
 * text while a looping sound plays, and can optionally hide on a click. Init stores the title and
 * text and hides all characters, and Show then runs the animations. DoAnimateText stops any
 * previous typing coroutine, so only one runs at a time. For explorer tutorials, the click that
 * hides the popup also posts OnExplorerTutorialClosed on the message bus, once.
 */
using Zaltanix.Messaging;
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.Rings.UI.Tutorial
{
    public class TutorialPopupController : BasePopupUI
    {
        [Inject]
        private IMessageBus messageBus;

        [SerializeField]
        private RectTransform picture;
        private Vector2 pictureInitialPosition;

        [SerializeField]
        private RectTransform textZone;

        [SerializeField]
        private GameObject messageZoneParent;

        private Image[] images;

        [SerializeField]
        private TextMeshProUGUI titleLabel;

        [SerializeField]
        private TextMeshProUGUI text;

        [SerializeField]
        private AudioSource audioSource;

        public Animate arrow;
        string textToShow;
        bool hideWhenClick;
        bool explorerTutorial;
        private Coroutine animateTextRoutine;

        private void Awake()
        {
            pictureInitialPosition = picture.rectTransform().localPosition;
            images = messageZoneParent.GetComponentsInChildren<Image>();
            // The serialized reference is replaced by the AudioSource on this same object.
            audioSource = GetComponent<AudioSource>();
        }

        public void Init(string title,string text,bool hideWhenClick = false)
        {
            titleLabel.text = title;
            textToShow = text;
            this.hideWhenClick = hideWhenClick;
            this.text.maxVisibleCharacters = 0;
        }

        void OnMouseDown()
        {
            if(hideWhenClick)
            {
                // This is cleared before hiding, so click-to-hide reacts only once per Init.
                hideWhenClick = false;
                this.uiElement.Hide(true);
                if(explorerTutorial)
                {
                    explorerTutorial = false;
                    messageBus.Notify<OnExplorerTutorialClosed>();
                }
            }
        }

        public void Show()
        {
            uiElement.Show(true);
            picture.rectTransform().localPosition = pictureInitialPosition;
            picture.DOKill();
            picture.DOLocalMoveX(picture.localPosition.x + 508f,0.5f);//508 es el tamaño de lo que hay que mover
            foreach(Image image in images)
            {
                // A zero-duration fade to transparent comes first, so each fade starts from
                // invisible even when the popup is shown again.
                image.CrossFadeAlpha(0f, 0f, true);
                image.CrossFadeAlpha(1f, 0.5f, true);
            }

            DoAnimateText(textToShow);

            arrow.StartTween();
        }

        IEnumerator AnimateText()
        {
            text.maxVisibleCharacters = 0;
            char[] chars = textToShow.ToCharArray();
            System.Text.StringBuilder builderText = new System.Text.StringBuilder();
            // Each character waits one second divided by the text length, so the whole text takes
            // about one second; for example, 50 characters wait 0.02 s each. With empty text the
            // loop never runs, and the sound starts and stops at once.
            WaitForSeconds wait = new WaitForSeconds(1f / chars.Length);

            audioSource.loop = true;
            audioSource.Play();

            for (int i = 0; i < chars.Length; i++)
            {
                builderText.Append(chars[i]);
                text.maxVisibleCharacters++;
                // A touch or a mouse press during typing reveals every character and ends the loop
                // early.
                if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
                {
                    text.maxVisibleCharacters = (chars.Length);
                    break;
                }
                yield return wait;
            }

            audioSource.Stop();
        }

        protected override void BlockingMenu()
        {        
        }

        protected override void UnBlockingMenu()
        {       
        }

        internal void DoAnimateText(string newText)
        {
            // The full string is set at once, and the coroutine reveals it only by raising
            // maxVisibleCharacters.
            text.text = newText;
            textToShow = newText;
            if (animateTextRoutine != null)
            {
                StopCoroutine(animateTextRoutine);
            }
            animateTextRoutine = StartCoroutine(AnimateText());
        }

        public void SetExplorerTutorial()
        {
            this.explorerTutorial = true;
        }
    }
}
