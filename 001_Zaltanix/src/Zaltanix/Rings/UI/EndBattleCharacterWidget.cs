/*
 * Post-battle widget that shows a character's level, XP bar, icons, element colour and rarity
 * stars, then animates the XP it gained. Initialize reads the character from the warehouse and
 * draws the bar from the starting XP. Refresh starts a coroutine that lerps the bar from
 * startExperience to the target. When it finishes, it updates the level and the max-level look and
 * stores the base for the next Refresh. Levels are stored zero-based and shown plus one.
 */
using System.Collections;
using System.Collections.Generic;
using Zenject;
using zaltanix.corebase;
using Zaltanix.Rings.Base;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.RingsCharacter;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zaltanix.Core.Game.Base.Warehouses;

namespace Zaltanix.Rings.UI
{
    public class EndBattleCharacterWidget : MonoBehaviour
    {
        [Inject(Id = "localplayer")] public IGameDynamicModel player;
        [Inject] public IAssetProvider assetProvider;
        [Inject] private IGameStaticModel gameStaticModel;
        [Inject] private IWarehouse<Inventory> _inventoryWarehouse;
        [Inject] private IWarehouse<RingsCharacterModel> charactersWarehouse;


        [SerializeField] Image experienceImageParent;
        [SerializeField] Image experienceImage;
        [SerializeField] Image characterIcon;
        [SerializeField] Image iconRole;
        [SerializeField] TMP_Text levelLabel;
        [SerializeField] List<Image> stars;
        [SerializeField] Color normalColor;
        [SerializeField] Color maxColor;
        [SerializeField] TMP_Text experienceValue;
        [SerializeField] TMP_Text experiencMax;

        public int level;
        public int startExperience;
        public int maxExperience;
        public int finalExperience;
        private RingsCharacterStaticModel characterStatic;
        private RingsCharacterModel characterModel;

        [SerializeField] private ParticleSystem levelUpParticles;
        [SerializeField] private GameObject alerParticles;
        [SerializeField] internal Image elementColor;

        Coroutine addExperience;

        public void Initialize(int startExperience, int startLevel, string characterId, int experienceEarned)
        {
            if (gameStaticModel == null)
            {
                // si se pone directamente gameStaticModel no funciona!?
                gameStaticModel = (RingsGameStaticModel)ProjectContext.Instance.Container.Resolve<IGameStaticModel>();
            }

            // Find must return a model for this id; its Template is then cast and read at once.
            this.characterModel = charactersWarehouse.Find(characterId);
            this.characterStatic = (RingsCharacterStaticModel)this.characterModel.Template;
            this.level = startLevel;
            levelLabel.text = (this.level + 1).ToString();
            this.startExperience = startExperience;

            this.maxExperience = ConfigGameplay.GetMaxXPForLevel(level);
            // At the last level (max_level - 1) the bar is drawn full in maxColor. Both the
            // parameter and the field are set to the cap, so the resize below and later animations
            // start full.
            if (startLevel == characterStatic.max_level - 1)
            {
                experienceValue.gameObject.SetActive(false);
                experiencMax.gameObject.SetActive(true);
                experienceImage.color = maxColor;
                startExperience = this.maxExperience;
                this.startExperience = startExperience;
            }
            else
            {
                experienceValue.text = experienceEarned.ToString();
                experienceValue.gameObject.SetActive(true);
                experiencMax.gameObject.SetActive(false);
                experienceImage.color = normalColor;
            }
            // Example: start 30 with max 100 gives 0.3 of the parent width.
            ResizeImageBar((float)startExperience / (float)maxExperience);

            // An icon is replaced only when the provider returns a sprite; otherwise the prefab's
            // sprite stays.
            Sprite aux = assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconCharacter(characterStatic.view, ConfigResources.TYPE_ICON.QUAD));
            if (aux != null)
            {
                characterIcon.sprite = aux;
            }
            aux = assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconDefault(characterStatic.ROL.ToString()));
            if(aux != null)
            {
                iconRole.sprite = aux;
            }

            elementColor.color = ConfigUI.GetElementColor(characterStatic.Element);
            FillStars(characterModel.rarity);
            SetupUpgradeParticles();
        }

        public void SetupUpgradeParticles()
        {
            if(characterStatic != null)
            {
                // The alert particles show only when WidgetHelpers reports that some inventory
                // item can be applied to this character.
                bool canAnyItem = WidgetHelpers.CanApplyAnyItem(characterModel, _inventoryWarehouse, gameStaticModel, player);
                if (canAnyItem)
                {
                    alerParticles.SetActive(true);
                }
                else
                {
                    alerParticles.SetActive(false);
                }
            }
            else
            {
                alerParticles.SetActive(false);
            }
        }
        public void DisableParticles()
        {
            alerParticles.SetActive(false);
        }

        public void Refresh(int level, int experience, float time)
        {
            finalExperience = experience;
            // The cap uses this.level, the level before the update, not the target level passed
            // in. The target is clamped to that cap.
            maxExperience = ConfigGameplay.GetMaxXPForLevel(this.level);
            if(finalExperience > maxExperience)
            {
                finalExperience = maxExperience;
            }

            if(addExperience != null)
            {
                // Stopping a running animation leaves startExperience unchanged, because it is
                // only updated when a coroutine ends. The new animation restarts from the old
                // base.
                StopCoroutine(addExperience);
            }

            // Duration is time scaled by the fraction of the bar to fill. Example: time 2, start
            // 20, final 70, max 100 gives 2 * 50 / 100 = 1 second.
            addExperience = StartCoroutine(AddExperience(time * (finalExperience - startExperience) / maxExperience, level));
        }

        private IEnumerator AddExperience(float duration, int level)
        {
            float currentTime = 0;
            float currentExperience = startExperience;

            // The extra 0.1 s keeps the loop running a little past duration; Lerp clamps t to 1,
            // so the bar holds at the final value. If duration is 0, t is forced to 1 so the bar
            // jumps straight there.
            while (currentTime < duration+0.1f)
            {
                currentExperience = Mathf.Lerp(startExperience, this.finalExperience, duration > 0 ? currentTime / duration : 1f);
                ResizeImageBar(currentExperience / this.maxExperience);
                currentTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            // On a level-up the next animation starts from an empty bar; otherwise it continues
            // from where this one stopped.
            if (level > this.level)
            {
                startExperience = 0;
                 levelUpParticles.Play();
                if (AudioCollection._instance != null)
                {
                    AudioCollection._instance.Play("summon_finish");
                }
            }
            else
            {
                startExperience = this.finalExperience;
            }
            this.level = level;
            levelLabel.text = (this.level + 1).ToString();

            if (this.level == characterStatic.max_level - 1)
            {
                experienceValue.gameObject.SetActive(false);
                experiencMax.gameObject.SetActive(true);
                experienceImage.color = maxColor;
                // At max level the base is pinned to the cap, so later refreshes keep the bar
                // full.
                startExperience = this.maxExperience;
            }
            else
            {
                experienceValue.gameObject.SetActive(true);
                experiencMax.gameObject.SetActive(false);
                experienceImage.color = normalColor;
            }
        }

        /// <summary>
        /// Shows the first amount stars and hides the rest; zero or less hides them all.
        /// </summary>
        private void FillStars(int amount)
        {
            for (int i = 0; i < stars.Count; i++)
            {
                if (i < amount)
                {
                    stars[i].gameObject.SetActive(true);
                }
                else
                {
                    stars[i].gameObject.SetActive(false);
                }
            }
        }

        private void ResizeImageBar(float size)
        {
            // Clamped to 0..1, so overshooting experience never draws past the parent width.
            size = Mathf.Clamp(size, 0, 1);
            experienceImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size * experienceImageParent.rectTransform.rect.width);
        }

        public void OnButtonClick()
        {
            // Clicks are ignored while the tutorial is running.
            if (Zaltanix.Tasks.TaskInitTutorial.TutorialRunnig)
                return;
            
            OneCharMenuUI charMenu =
                MenuProvider.GetMenu<OneCharMenuUI>(TYPE_MENU.OneCharMenuUI);

            // The character menu opens only if it is not already active. It gets the static id and
            // the instance id, which is null when no model is loaded.
            if (!charMenu.gameObject.activeSelf)
            {
                var localPlayer = (RingsGameDynamicModel)this.player;
                var idChar = characterModel != null ? this.characterModel.Id : null;
                charMenu.SetCharacterId(characterStatic.id, idChar, false);
                MenuProvider.GoNextMenu(charMenu);
            }
        }
    }
}
