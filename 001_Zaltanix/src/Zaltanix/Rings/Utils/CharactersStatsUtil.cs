/*
 * Starts hidden and forwards InitChar to the per-character stat panel at the given list index.
 */
using Zaltanix.Rings.RPG;
using Zaltanix.Rings.RingsCharacter;
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using Zaltanix.RPG.Stats;
using Zenject;
using TMPro;
using UnityEngine.UI;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.UI;

namespace Zaltanix.Rings.Utils
{
    public class CharactersStatsUtil : MonoBehaviour
    {
        [SerializeField]
        private List<CharacterStatsUtil> characters = new List<CharacterStatsUtil>();

        void Awake()
        {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// The index must be within the inspector-filled list, or ArgumentOutOfRangeException is
        /// thrown.
        /// </summary>
        public void InitChar(int index, RingsBattleCharacterController owner)
        {
            characters[index].Initialize(owner);
        }
    }
}
