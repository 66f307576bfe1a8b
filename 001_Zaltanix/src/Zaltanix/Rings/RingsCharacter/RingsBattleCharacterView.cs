/*
 * Drives the scene object of one battle character: placement, clicks, health bar, heal labels,
 * progress bar entry, death animation and particles. Configure must run first, because Initialize,
 * Enable, Disable and the click handler all read the owner it sets. Initialize places the view and
 * starts tracking HP. Enable picks a boss or regular health bar and adds the character to the
 * progress bar, and Disable undoes that and returns the view to RingsCharactersPool. Die ends by
 * running the caller's callback once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Zaltanix.Rings.Gameplay.Skill;
using DG.Tweening;
using System;
using Zenject;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Inventories;
using Zaltanix.Rings.UI;
using Zaltanix.Rings.Battle;
using UniRx;
using BehaviorDesigner.Runtime;

namespace Zaltanix.Rings.RingsCharacter
{
    public class RingsBattleCharacterView : MonoBehaviour
    {
        [Inject]
        private IAssetProvider assetProvider;
        [Inject]
        private UIBattleController uiBattleController;
        [Inject]
        private BattleManager battleManager;

        public AnimationEventHandler animationEvent;
        public BehaviorTree behaviorTree;
        protected RingsBattleCharacterModel model;
        public Button3D viewButton;
        public HealthBar healthBar;
        private RingsBattleCharacterModel owner;
        private int hitEventNumber = 0;
        Vector3 originalPosition;

        #region Particles
        [SerializeField]
        ParticleSystem turnParticles;
        [SerializeField]
        ParticleSystem focusParticles;
        [SerializeField]
        GameObject healthBarPlaceholder;
        [SerializeField]
        private Dictionary<string, ParticleSystem> particlesPosition = new Dictionary<string, ParticleSystem>();
        #endregion

        #region Stats
        Dictionary<Zaltanix.RPG.Stats.StatType, float> lastStatsValue = new Dictionary<Zaltanix.RPG.Stats.StatType, float>();
        private System.Action<RingsBattleCharacterModel> clickCallback;
        public float lastTemporaryLabel;
        #endregion

        private System.Action deadCallback;
        private bool canDieCallback = false;

        public void Configure(RingsBattleCharacterModel owner)
        {
            this.owner = owner;
        }

        public void Initialize(Transform parent, Vector3 position, System.Action<RingsBattleCharacterModel> _clickCallback)
        {
            transform.parent = parent;
            transform.localPosition = position;
            transform.forward = parent.forward;
            // This is reset on each Initialize, so a pooled view starts from the new owner's HP
            // rather than from a previous character's.
            lastStatsValue = new Dictionary<Zaltanix.RPG.Stats.StatType, float>();
            lastStatsValue.Add(Zaltanix.RPG.Stats.StatType.HP, owner.GetStatValue(Zaltanix.RPG.Stats.StatType.HP));
            owner.GetStat(Zaltanix.RPG.Stats.StatType.HP).SubscribeOnValueChange().Subscribe(x =>
            {
                ShowStatLabel(Zaltanix.RPG.Stats.StatType.HP, x);
            });

            clickCallback = _clickCallback;
            // This replaces any earlier click handler on the button, so a reused view reports
            // clicks for its current owner.
            viewButton.OnClickEvent = OnViewClick;
        }

        public void OnViewClick()
        {
            if (clickCallback != null)
                clickCallback(owner);
        }

        public void SetAsFocus(bool _enabled)
        {
            if (_enabled)
                focusParticles.Play();
            else
                focusParticles.Stop();
        }

        public void Enable()
        {
            gameObject.SetActive(true);

            // A character counts as a boss if it is flagged or if its static id contains BOSS
            // (case-sensitive). Bosses use the battle UI's boss bar with a hexagon icon; others
            // get a bar loaded onto the canvas at healthBarPlaceholder with an element icon.
            if (owner.isBoss || owner.StaticId.Contains("BOSS"))
            {
                healthBar = uiBattleController.GetBossHealbar();
                healthBar.Initialize();
                string final = ConfigResources.GetIconCharacter(owner.StaticId, ConfigResources.TYPE_ICON.HEXAGON);
                Sprite avatar = assetProvider.ProvideResourceByName<Sprite>(final);
                healthBar.ShowBoss(owner.LevelUI, owner.GetStatBaseValue(Zaltanix.RPG.Stats.StatType.HP), avatar, owner.GetStatValue(Zaltanix.RPG.Stats.StatType.HP));
            } else
            {
                healthBar = BattleCanvas._instance.Load<HealthBar>();
                healthBar.Initialize();
                string final = ConfigResources.GetIconDefault(owner.ElementType.ToString());
                Sprite avatar = assetProvider.ProvideResourceByName<Sprite>(final);
                healthBar.Show(healthBarPlaceholder, owner.LevelUI, owner.GetStatBaseValue(Zaltanix.RPG.Stats.StatType.HP), owner.GetStatValue(Zaltanix.RPG.Stats.StatType.HP), battleManager.IsLocalCharacter(owner.Id), avatar);
            }

            owner.GetStat(Zaltanix.RPG.Stats.StatType.HP).SubscribeOnValueChange().Subscribe(x =>
            {
                healthBar.UpdateValue(x);
            });

            uiBattleController.GetProgressBar().AddCharacter(owner.Id);

            // Clearing the flag keeps a DeadAnim wait left over from an earlier death from
            // invoking the callback.
            if (canDieCallback)
                canDieCallback = false;
        }

        public void Disable()
        {
            // The boss bar belongs to the battle UI and is left in place. Only a canvas-loaded bar
            // is unloaded and destroyed.
            if (healthBar != null && !(owner.isBoss || owner.StaticId.Contains("BOSS")))
            {
                BattleCanvas._instance.UnloadAndDestroy<HealthBar>(healthBar);
            }

            animationEvent.FreeResources();
            uiBattleController.GetProgressBar().RemoveCharacter(owner.Id);
            RingsCharactersPool._instance.Unload(this);
        }

        public void ShowStatLabel(Zaltanix.RPG.Stats.StatType stat, float value)
        {
            if (stat == Zaltanix.RPG.Stats.StatType.HP)
            {
                float _HPDifference = UpdateLastStatsValue(Zaltanix.RPG.Stats.StatType.HP, value);

                // Only heals produce a label: HP going from 120 to 150 shows "30", while damage
                // shows nothing here.
                if (_HPDifference > 0)
                {
                    TemporaryLabel label= BattleCanvas._instance.Load<TemporaryLabel>();
                    label.Show(battleManager.GetActiveCharactersAmount(),this.gameObject, _HPDifference.ToString("#"), TemporaryLabel.LABEL_TYPES.HEALTH, 1.5f, false);
                }
            }
        }

        private float UpdateLastStatsValue(Zaltanix.RPG.Stats.StatType stat, float value)
        {
            // This always uses the HP entry, whatever stat is passed. Initialize must have added
            // that entry first, or the lookup throws KeyNotFoundException.
            float diff = value - lastStatsValue[Zaltanix.RPG.Stats.StatType.HP];
            lastStatsValue[Zaltanix.RPG.Stats.StatType.HP] = value;
            return diff;
        }

        public void AddBuff(Gameplay.Buff.Buff buff)
        {
            healthBar.AddBuff(buff, assetProvider);
            animationEvent.AddBuff(buff);
        }

        public void SendToPosition(Transform referenceTransform)
        {
            // The local position is saved so RestorePosition can return to it. A second call
            // before restoring overwrites the saved position.
            originalPosition = transform.localPosition;
            transform.localPosition = referenceTransform.position;
            transform.rotation= referenceTransform.rotation;
            transform.forward = referenceTransform.forward;
        }

        public void SendToUnderworld()
        {
            originalPosition = transform.localPosition;
            Vector3 aux = transform.localPosition;
            // Only the height changes, so x and z are kept for RestorePosition.
            aux.y = -1000;
            transform.localPosition = aux;
        }

        public void RestorePosition()
        {
            transform.localPosition = originalPosition;
            transform.localRotation = Quaternion.identity;
        }

        public void Die(System.Action _callback)
        {
            deadCallback = _callback;
            canDieCallback = true;
            // Death can finish two ways: the animation's end calls DieCallback, and a one-second
            // DeadAnim timer acts as a fallback. A coroutine cannot start on an inactive object,
            // so an inactive view runs the callback at once, and since canDieCallback was just
            // set, that branch always runs.
            animationEvent.PlayAnim(ConfigAnimation.ANIMATION_TYPE.DEAD, null, false, DieCallback);
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(DeadAnim());
            }else if (canDieCallback)
            {
                DieCallback();
            }
        }

        public void DieCallback()
        {
            canDieCallback = false;
            if (deadCallback != null)
            {
                // The callback is cleared after it runs, so when both the animation and the timer
                // finish, only the first one invokes it.
                deadCallback();
                deadCallback = null;
            }
                
        }

        IEnumerator DeadAnim()
        {
            yield return new WaitForSeconds(1);
            if (canDieCallback)
            {
                DieCallback();
            }
        }

        public void PlayTurnParticles()
        {
            // Turn particles are optional, and with none assigned this does nothing. The object is
            // activated before Play so the hidden particles can show.
            if (turnParticles != null)
            {
                turnParticles.gameObject.SetActive(true);
                turnParticles.Play();
            }
        }

        public void StopTurnParticles()
        {
            if (turnParticles != null)
            {
                turnParticles.Stop();
                turnParticles.gameObject.SetActive(false);
            }
        }

        public GameObject GetHealthBarPlaceholder()
        {
            return healthBarPlaceholder;
        }
    }
}
