/*
 * Scene component holding a terrain's effects component, its list of battle sections, an id and a
 * map prefab.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zaltanix.Rings.Battle
{
    public class BattleTerrain : MonoBehaviour
    {
        public BattleTerrainEffects effects;
        public List<SectionBattleTerrain> sections = new List<SectionBattleTerrain>();

        public string id;

        public GameObject mapPrefab;

    }
}
