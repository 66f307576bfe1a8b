/*
 * Battle panel that shows one character's live stats. It starts hidden. Initialize stores the
 * character's instance id, sets the static-id label and hexagon icon, activates the panel and
 * starts ShowStats by name. The coroutine waits one second, then refreshes every stat label once
 * per frame while the battle manager still lists the character as active, and hides the panel when
 * it does not. Finish stops the coroutine and resets the labels to bare captions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using TMPro;
using UnityEngine.UI;
using Zaltanix.RPG.Stats;
using Zaltanix.Rings.UI;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.RPG;

namespace Zaltanix.Rings.Utils
{
    public class CharacterStatsUtil : MonoBehaviour
    {

        [Inject]
        public Core.Game.AssetsProviders.IAssetProvider assetProvider;

        [SerializeField]
        private Battle.BattleManager battleManager;

        [SerializeField]
        private Image icon;

        [SerializeField]
        private TextMeshProUGUI ID;

        [SerializeField]
        private TextMeshProUGUI HP;

        [SerializeField]
        private TextMeshProUGUI ATK;

        [SerializeField]
        private TextMeshProUGUI DEF;

        [SerializeField]
        private TextMeshProUGUI INTE;

        [SerializeField]
        private TextMeshProUGUI MAG_DEF;

        [SerializeField]
        private TextMeshProUGUI AGI;

        [SerializeField]
        private TextMeshProUGUI CRIT;

        [SerializeField]
        private TextMeshProUGUI CRIT_CHANCE;

        /// <summary>
        /// Instance id used to look the character up again each frame instead of holding a
        /// reference across frames.
        /// </summary>
        private string id = string.Empty;

        void Awake()
        {
            gameObject.SetActive(false);
        }

        public void Initialize(RingsBattleCharacterController owner)
        {
            id = owner.ID;
            ID.text = owner.StaticID;
            // The icon lookup uses the static id with level suffixes stripped, so variants share
            // one icon.
            icon.sprite = assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconCharacter(GetNativeStaticId(owner.StaticID), ConfigResources.TYPE_ICON.HEXAGON));

            gameObject.SetActive(true);

            // Starting by name lets Finish stop it with StopCoroutine("ShowStats").
            StartCoroutine("ShowStats");
        }

        IEnumerator ShowStats()
        {
            yield return new WaitForSeconds(1f);
            RingsBattleCharacterController owner = battleManager.GetActiveCharacterById(id);
            
            while (owner != null)
            {
                // HP reads as current over base, e.g. "HP: 80 / 120".
                HP.text = "<color=#FF88FF>HP:  </color>" + owner.GetStatValue(StatType.HP) + " / " + owner.GetStatBaseValue(StatType.HP); 
                ATK.text = "<color=#FF88FF>ATK:  </color>" + owner.GetStatValue(RingsStatType.ATK);
                DEF.text = "<color=#FF88FF>DEF:  </color>" + owner.GetStatValue(RingsStatType.DEF);  
                INTE.text = "<color=#FF88FF>INTE:  </color>" + owner.GetStatValue(RingsStatType.INTE);
                MAG_DEF.text = "<color=#FF88FF>MAG_DEF:  </color>" + owner.GetStatValue(RingsStatType.MAG_DEF);
                AGI.text = "<color=#FF88FF>AGI:  </color>" + owner.GetStatValue(RingsStatType.AGI);
                // The CRIT caption shows CRIT_DMG, while CRIT_CHANCE below shows the CRIT stat.
                CRIT.text = "<color=#FF88FF>CRIT:  </color>" + owner.GetStatValue(RingsStatType.CRIT_DMG);
                CRIT_CHANCE.text = "<color=#FF88FF>CRIT_CHANCE:  </color>" + owner.GetStatValue(RingsStatType.CRIT);

                yield return new WaitForEndOfFrame();
                // Clearing owner before the lookup makes the loop end if battleManager is gone.
                owner = null;

                if (battleManager != null)
                {
                    owner = battleManager.GetActiveCharacterById(id);
                }
            }

            // Reached once the character is no longer found, so the panel hides itself.
            this.gameObject.SetActive(false);
        }

        public void Finish()
        {
            StopCoroutine("ShowStats");

            HP.text = "HP: ";
            ATK.text = "ATK: ";
            DEF.text = "DEF: ";
            INTE.text = "INTE: ";
            MAG_DEF.text = "MAG_DEF: ";
            AGI.text = "AGI: ";
            CRIT.text = "CRIT: ";
            CRIT_CHANCE.text = "CRIT_CHANCE: ";
        }

        /// <summary>
        /// Removes every occurrence of "_2" through "_6" anywhere in the id. For example, "MONK_3"
        /// becomes "MONK", while "_1" and "_7" are left untouched.
        /// </summary>
        string GetNativeStaticId(string id)
        {
            id = id.Replace("_2", string.Empty);
            id = id.Replace("_3", string.Empty);
            id = id.Replace("_4", string.Empty);
            id = id.Replace("_5", string.Empty);
            id = id.Replace("_6", string.Empty);

            return id;
        }
    }
}
