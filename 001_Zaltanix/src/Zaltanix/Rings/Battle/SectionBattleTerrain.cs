/*
 * Inspector-filled layout for one battle section: character slots, effect anchors and pivots per
 * side, plus section, skill and boss cameras. BossSectionInfo adds object groups and fog flags for
 * boss and normal play.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Zaltanix.Rings.Battle
{
    public class SectionBattleTerrain : MonoBehaviour
    {
        [SerializeField]
        public List<GameObject> localCharactersPositions = new List<GameObject>();
        public List<GameObject> enemyCharactersPositions = new List<GameObject>();
        public List<Transform> localEffectsPositions = new List<Transform>();
        public List<Transform> enemyEffectsPositions = new List<Transform>();

        /// <summary>
        /// BattleTerrainEffects moves one of these two pivots, chosen by whether the local team
        /// hops, to animate a team jump.
        /// </summary>
        public Transform localCharsPivot;
        public Transform enemyCharsPivot;

        public Transform localCenterPosition;
        public Transform enemyCenterPosition;

        public UnityEngine.Camera sectionCamera;

        public UnityEngine.Camera localSkillCamera;
        public Transform localSkillPosition;

        public UnityEngine.Camera bossCamera;
        public GameObject enemyBossPosition;

        [Header("BOSS SECTION")]
        public BossSectionInfo bossInfo;
    }
    [System.Serializable]
    public class BossSectionInfo
    {
        public GameObject bossObjectsDeactivated;
        public GameObject bossObjectsActivated;
        public bool fogActiveInBoss;
        public bool fogActiveInNormal;
    }
}
