/*
 * Shows one skill on a battle button and tracks whether it is the chosen skill. ShowSkill fills
 * the cooldown text, icon, passive tint and cooldown fill from the skill model. A click marks the
 * skill as chosen, reports it to UIBattleController._instance and plays the selection particles.
 * UnSelect and Disable clear the choice, while StopParticles and RestartParticles hide and restore
 * the particles without clearing it.
 */
using System.Collections.Generic;
using Zaltanix.Core.Game.AssetsProviders;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.Gameplay.Skill;
using Zenject;

namespace Zaltanix.Rings.UI
{
    public class SkillBattleButton : MonoBehaviour
    {
        #region PROPERTIES
        RingsSkillModel skill;
        RingsBattleCharacterController owner;
        [SerializeField] TextMeshProUGUI cooldown;
        List<ArrowButtonWidget> arrows;
        Image image;
        [SerializeField] Image cooldownSprite;
        /// <summary>
        /// Stays true through StopParticles, so RestartParticles knows whether to replay.
        /// </summary>
        bool skillChosen;
        /// <summary>
        /// The slot index passed back to UIBattleController when the skill is selected.
        /// </summary>
        int pos;
        [SerializeField] ParticleSystem selectedParticles; //Used to show what skill will be uses next
        #endregion

        #region PUBLIC
        public void ShowSkill(RingsBattleCharacterController owner, RingsSkillModel skill, int _pos, IAssetProvider assetManager,bool selected=false) {
            gameObject.SetActive(true);
            image = this.gameObject.GetComponent<Image>();
            image.enabled = true;
            pos = _pos;

            this.skill = skill;
            this.owner = owner;

            // A zero or negative cooldown shows no number.
            if (skill.Cooldown <= 0) {
                cooldown.text = string.Empty;
            }
            else {
                cooldown.text = skill.Cooldown.ToString();
            }

            Sprite portrait = assetManager.ProvideResourceByName<Sprite>(ConfigResources.GetIconDefault(skill.Id));
            this.image.sprite = portrait;
            if (skill.IsPassiveSkill) {
                image.color = new Color(0.5f, 0.5f, 0.5f, 0.9f);
            }
            else {
                image.color = Color.white;
            }

            // A zero base cooldown would make the ratio a division by zero, so the fill is just 0.
            // Otherwise a cooldown of 2 with a base of 4 fills 0.5.
            if (skill.BaseCooldown() == 0) {
                cooldownSprite.fillAmount = 0;
            }
            else {
                cooldownSprite.fillAmount = skill.Cooldown / (float)skill.BaseCooldown();
            }

            // Invisible skills end up hidden even though the button was activated at the start.
            if (skill.Visible) {
                gameObject.SetActive(true);
            }
            else {
                gameObject.SetActive(false);
            }

            // This takes effect only when skillChosen is false, and ShowSkill doesn't reset it.
            if (selected) {
                OnButtonClick();
            }
        }

        public void Disable() {
            skillChosen = false;
            selectedParticles.Stop();
            selectedParticles.gameObject.SetActive(false);
            gameObject.SetActive(false);
        }

        public void UnSelect() {
            skillChosen = false;
            selectedParticles.Stop();
            selectedParticles.gameObject.SetActive(false);
        }

        public void OnButtonClick() {
            // Clicks on a skill that is already chosen do nothing.
            if (!skillChosen) {                
                skillChosen = true;
                UIBattleController._instance.SkillButtonSelected(this, skill, owner, pos);
                selectedParticles.gameObject.SetActive(true);
                selectedParticles.Play();
            }
            
            
        }

        public void StopParticles() {               //This is used to hide the particles when we open another window
            selectedParticles.Stop();
            selectedParticles.gameObject.SetActive(false);
        }

        public void RestartParticles() {            //Used to show the particles when the window is hide
            if (skillChosen) {
                selectedParticles.gameObject.SetActive(true);
                selectedParticles.Play();
            }
        }

        #endregion

    }
}
