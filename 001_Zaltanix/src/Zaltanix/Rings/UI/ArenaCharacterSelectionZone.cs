/*
 * Holds the team placeholder objects set in the Inspector and hands out that same list through
 * GetPlaceHolders.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zaltanix.Rings.UI
{
    /// <summary>
    /// Character Selection Area
    /// </summary>
    public class ArenaCharacterSelectionZone : MonoBehaviour
    {
        [SerializeField] private List<GameObject> teamPlaceholders = new List<GameObject>();

        public List<GameObject> GetPlaceHolders() { return teamPlaceholders; }
    }
}
