/*
 * Drives one character card: portrait, background color, level, upper-cased name, fragment count,
 * role icon, stars, a locked overlay and a particle that marks available upgrades, all taken from
 * CharacterWidgetData. Initialize stores the data, rewires the button listeners and calls Refresh;
 * FreeResources removes the listeners and hides the particle. A click runs the data's
 * onClickCallback with the static and dynamic ids, and when a DoozyUI button is assigned it also
 * plays a click sound and triggers that button's own click.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI
{
    public class CharacterWidget : BaseWidget
    {
        //outlet references
        public GameObject lockedRoot;
        public Image iconCharacter;
        public Image backGround;
        public TMP_Text levelLabel;
        public TMP_Text nameLabel;
        public TMP_Text fragmentsLabel;
        public Image iconRole;
        public GameObject starsParent;
        public System.Collections.Generic.List<Image> stars;

        //Click button
        public Button button;

        //Particles
        public ParticleSystem showMoreParticle;

        //grid icons
        public GameObject gridRightIcons;
        
        //Doozy button
        public DoozyUI.UIButton uiButton;

        private CharacterWidgetData data
        {
            get { return (CharacterWidgetData) baseData; }
            set { baseData = value; }
        }

        public override void FreeResources()
        {
            base.FreeResources();

            button.onClick.RemoveAllListeners();

            showMoreParticle.gameObject.SetActive(false);
        }

        public override void Initialize(BaseWidgetData _data)
        {
            base.Initialize(_data);

            if (data.idStatic.Equals("GOLEM_W"))
            {
                button.gameObject.name = "GOLEM_TUTORIAL";
            }
            
            // Clearing first keeps listeners from piling up when a reused card is initialized
            // again, which would fire the callback once per earlier Initialize.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(OnClickWidget);

            if (uiButton != null)
            {
                // Listeners run in the order added, so OnClickWidget runs before the sound and
                // ExecuteButtonClick.
                button.onClick.AddListener(ExecuteClickB);
            }

            Refresh();
        }

        void ExecuteClickB()
        {
            // The sound is skipped when no AudioCollection instance exists.
            if (AudioCollection._instance != null)
            {
                AudioCollection._instance.Play("ui_click");
            }
            uiButton.ExecuteButtonClick();
        }

        void ExecuteClick()
        {
            if (data != null)
            {
                if (data.onClickCallback != null)
                {
                    data.onClickCallback(data.idStatic, data.idDynamic);
                }
            }
        }

        void OnClickWidget()
        {
            float punchTotalTime = 0f;
            // With punch scale on, ExecuteClick is handed to LaunchFunction together with the
            // punch duration instead of being called here; without uiButton or punch scale the
            // callback runs at once.
            if (uiButton != null && uiButton.onClickAnimationSettings.punchScaleEnabled)
            {
                punchTotalTime = uiButton.onClickAnimationSettings.punchScaleDuration;
                LaunchFunction(punchTotalTime, ExecuteClick);
            }
            else
            {
                ExecuteClick();
            }
        }

        public override void Refresh()
        {
            if (data.showMore)
            {
                showMoreParticle.gameObject.SetActive(true);
                // Passing true also plays the particle system's children.
                showMoreParticle.Play(true);
            }
            else
            {
                showMoreParticle.gameObject.SetActive(false);
            }

            // A blocked card shows the locked overlay and hides the stars and the right-side
            // icons.
            gridRightIcons.gameObject.SetActive(!data.blocked);

            lockedRoot.SetActive(data.blocked);
            starsParent.SetActive(!data.blocked);
            iconCharacter.sprite = data.iconChar;
            backGround.color = data.backgroundColor;
            levelLabel.text = data.levelLabel;
            nameLabel.text = data.name.ToUpper();
            // Shows current over maximum, e.g. fragments 3 and maxFragments 10 give "3 / 10".
            fragmentsLabel.text = data.fragments + " / " + data.maxFragments;
            iconRole.sprite = data.iconRole;

            FillStars();
        }

        void FillStars()
        {
            // Stars below nStars get the rarity sprite and are shown, the rest are hidden; an
            // nStars above stars.Count fills every star.
            for (int i = 0; i < stars.Count; i++)
            {
                if (i < data.nStars)
                {
                    stars[i].sprite = data.iconStar;
                    stars[i].gameObject.SetActive(true);
                }
                else
                {
                    stars[i].gameObject.SetActive(false);
                }
            }
        }

        protected override void BlockingWidget()
        {
        }

        protected override void UnBlockingWidget()
        {
        }
    }
}
