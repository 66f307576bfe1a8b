/*
 * Toggle buttons for the skill animation test menu. Each ButtonStatus flips its active flag on
 * click, swaps its sprite between the controller's enabled and disabled sprites, and shows or
 * hides its optional panel. The character and skill buttons close each other, so at most one of
 * those two panels is open.
 */
using DoozyUI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace zaltanix.game.test { 
    public class SkillsAnimationTestUI : MonoBehaviour
    {

        public UIElement uiElement;

        public ButtonStatus buttonPlay;
        public ButtonStatus buttonTrail;
        public ButtonStatus buttonParticles;
        public ButtonStatus buttonProjectiles;
        public ButtonStatus buttonChars;
        public ButtonStatus buttonSkills;
        public ButtonStatus buttonStart;

        /// <summary>
        /// Serializable so each button's fields can be set in the Inspector. Sprite lookups go
        /// through SkillsAnimationTestController._instance, so that controller must have woken
        /// first.
        /// </summary>
        [Serializable]
        public   class ButtonStatus {
            public Button button;
            public bool active;

            public UIElement uiElement;

            public void ButtonOnClick()
            {
                active = !active;
                SetImage();
                SetMenu();
            }

            public void SetImage()
            {
                button.image.sprite = GetButtonImage(active);
            }

            /// <summary>
            /// Activates the panel's GameObject before showing it; hiding leaves the object active.
            /// Without a panel, this does nothing.
            /// </summary>
            public void SetMenu(){
                if(uiElement != null){
                    if(active){
                        uiElement.gameObject.SetActive(true);
                        uiElement.Show();
                    }else{
                    uiElement.Hide();
                }
                }
            }
            
            private Sprite GetButtonImage(bool _active)
            {
                return  _active ? SkillsAnimationTestController._instance.ENABLED_BUTTON_SPRITE : SkillsAnimationTestController._instance.DISABLED_BUTTON_SPRITE;
            }
        }

        public SkillsAnimationTestController TestController
        {
            get { return SkillsAnimationTestController._instance; }
        }

        public void Initialize()
        {
            if (uiElement){
                uiElement.Show();
            }
        }

        /// <summary>
        /// Sets the projectile button to the opposite of the trail button and redraws only that
        /// sprite, then shows the root panel.
        /// </summary>
        public void OnButtonClickStart()
        {

            buttonProjectiles.active = !buttonTrail.active;
            buttonProjectiles.SetImage();

            Initialize();
        }

        /// <summary>
        /// Play turns off, and trail and particles turn on. The projectile, character and skill
        /// buttons keep their flags but get their sprites redrawn; the start button is not touched.
        /// </summary>
        public void ResetMenu(){
            buttonPlay.active = false;
            buttonTrail.active = true;
            buttonParticles.active = true;

            buttonPlay.SetImage();
            buttonTrail.SetImage();
            buttonParticles.SetImage();
            buttonProjectiles.SetImage();
            buttonChars.SetImage();
            buttonSkills.SetImage();

       
        }

        /// <summary>
        /// Closing an open skill panel before toggling the character panel keeps the two exclusive;
        /// OnButtonSkills mirrors this.
        /// </summary>
        public void OnButtonCharacters()
        {
            if(buttonSkills.active){

                buttonSkills.ButtonOnClick();
            }
            buttonChars.ButtonOnClick();
        }

        public void OnButtonSkills()
        {
            if (buttonChars.active) {

                buttonChars.ButtonOnClick();
            }
            buttonSkills.ButtonOnClick();
        }
    }
}
