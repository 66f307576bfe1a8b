/*
 * Drives a scene for previewing character skill animations. Awake publishes this instance through
 * the static _instance, which the test UI and both test menus read. Start collects the
 * actorsParent children that have a RingsBattleCharacterView, logs configuration problems, hides
 * every character and shows the one at currentCharacterIndex. The menus then call
 * SetCurrentCharacter to switch characters and OnClickSkill to play an animation. Both pass row
 * indexes that line up with the lists the menus were built from.
 */
using Zaltanix.Rings.RingsCharacter;
using System.Collections.Generic;
using UnityEngine;





namespace zaltanix.game.test { 
    public class SkillsAnimationTestController : MonoBehaviour
    {
        public RingsBattleCharacterView target;
        /// <summary>
        /// Assigned in Awake, so readers see null before then. If several controllers exist, the
        /// last one to wake wins.
        /// </summary>
        public static SkillsAnimationTestController _instance;

        public SkillsAnimationTestUI menu;

        /// <summary>
        /// The test UI buttons read these sprites to show their enabled or disabled state.
        /// </summary>
        public Sprite DISABLED_BUTTON_SPRITE;
        public Sprite ENABLED_BUTTON_SPRITE;

        public GameObject actorsParent;

        public GameObject projectilesParent;

        private int currentProjectileIndex;
        private int currentCharacterIndex;

        private int currentSkillIndex;

        /// <summary>
        /// Allocated in Awake, so AddCharacter works only after Awake. Start appends the
        /// actorsParent children after anything already added.
        /// </summary>
        public List<RingsBattleCharacterView> characters;

        void Awake()
        {
            _instance = this;
            characters = new List<RingsBattleCharacterView>();
        }

        // Use this for initialization
        void Start()
        {
            // Children without a RingsBattleCharacterView are skipped, so list positions follow
            // child order among those that have one.
            for (int i = 0; i < actorsParent.transform.childCount; i++) {
                var actor = actorsParent.transform.GetChild(i).GetComponent<RingsBattleCharacterView>();
                if (actor != null) {
                    characters.Add(actor);
                }
            }
            TestCharacters();
            ResetCharacters();
            // currentCharacterIndex starts at 0, so the first collected character is the one
            // shown.
            currentCharacter.gameObject.SetActive(true);
        }

        /// <summary>
        /// Null when the index is past the end of the list, for example before any character is
        /// collected.
        /// </summary>
        public RingsBattleCharacterView currentCharacter {
            get {
                if (characters.Count > currentCharacterIndex)
                {
                    return characters[currentCharacterIndex];
                }
                return null;
            }
        }

        /// <summary>
        /// Validation pass over each character's animStates configurations. For any visual other
        /// than BUFF, RECEIVE_ATTACK, RECEIVE_HEAL and LAUNCH_PROJECTILE, it logs an error when the
        /// event list lacks a FINISH or a HIT event.
        /// </summary>
        private void TestCharacters() {
            foreach (RingsBattleCharacterView character  in characters)
            {
                foreach (var config in character.animationEvent.animStates.animationConfig)
                {
                    bool hasFinish = false;
                    bool hasHit = false;
                    bool hasProjectile = true;
                    foreach (var ev in config.eventsList)
                    {
                        if (ev.typeEvent == ConfigAnimation.TYPE_EVENT.FINISH) {
                            hasFinish = true;
                        }
                        if (ev.typeEvent == ConfigAnimation.TYPE_EVENT.HIT) {
                            hasHit = true;
                        }
                        if (ev.typeEvent == ConfigAnimation.TYPE_EVENT.HIT)
                        {
                            hasProjectile = true;
                        }
                    }

                    if (config.visual != ConfigAnimation.ANIMATION_TYPE.BUFF && config.visual != ConfigAnimation.ANIMATION_TYPE.RECEIVE_ATTACK && config.visual != ConfigAnimation.ANIMATION_TYPE.RECEIVE_HEAL && config.visual != ConfigAnimation.ANIMATION_TYPE.LAUNCH_PROJECTILE)
                    {
                        if (!hasFinish)
                        {
                            Debug.LogError("DONT HAVE FINISH EVENT: VISUAL: " + config.visual + " CHAR: " + character.name);
                        }

                        if (!hasHit)
                        {
                            Debug.LogError("DONT HAVE HIT EVENT: VISUAL: " + config.visual + " CHAR: " + character.name);
                        }

                        if (hasProjectile)
                        {
                            Debug.LogError("HAVE PROJECTILE: VISUAL: " + config.visual + " CHAR: " + character.name);
                        }
                    }
                    
                }
            }
        }

        /// <summary>
        /// Hides every character and resets the menu buttons; callers enable the character they
        /// want afterwards.
        /// </summary>
        public void ResetCharacters() {
            foreach (RingsBattleCharacterView character in characters)
            {
                character.gameObject.SetActive(false);
            }

            menu.ResetMenu();
        }

        public void AddCharacter(RingsBattleCharacterView _char) {
            characters.Add(_char);
        }


        /// <summary>
        /// _pos is a row index from ProjectilesTestMenu, whose rows were built from characters in
        /// order, so it names the same character.
        /// </summary>
        public void SetCurrentCharacter(int _pos) {
            currentCharacterIndex = _pos;
            ResetCharacters();
            currentCharacter.gameObject.SetActive(true);
        }

        public void OnClickSkill(int _pos)
        {
            currentSkillIndex = _pos;
            ExecuteSkill();
        }

        /// <summary>
        /// Plays the configuration at currentSkillIndex from animationEvent.animationConfig, the
        /// same list SkillsTestMenu shows. FinishAnim, which is empty, is passed as the completion
        /// callback.
        /// </summary>
        private void ExecuteSkill()
        {
            var anim = currentCharacter.animationEvent.animationConfig[currentSkillIndex].visual;
            currentCharacter.animationEvent.PlayAnim(anim, null, false, FinishAnim);
        }

        private void FinishAnim() {

        }


    }




  
}
