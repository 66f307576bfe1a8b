/*
 * Plays a hop on one team's character pivot in the current battle section. The pivot's local y is
 * eased to maxSize.y over maxTime, then to minSize.y over minTime, then snapped back to where it
 * started. The jumping flag rejects new requests until the whole hop ends, and the BattleManager
 * passed in supplies the section.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.Utils;
using Zaltanix.RPG.Stats;

namespace Zaltanix.Rings.Battle
{
	public class BattleTerrainEffects : MonoBehaviour
    {
        private BattleManager battleManager;

        private Vector3 initPos;
        private bool jumping = false;
        public Vector3 minSize;
        public Vector3 maxSize;
        public float minTime = 0.6f;
        public float maxTime = 0.3f;


        private SectionBattleTerrain currentSection
        {
            get { return battleManager.currentSection; }
        }

        public void DoJumpTeam(bool isLocal, BattleManager _battleManager)
        {
            if(jumping) return;
            // This must be stored before currentSection is read on the next line, because that
            // property reads through it.
            battleManager = _battleManager;

            Transform targetPivot = isLocal ? currentSection.localCharsPivot : currentSection.enemyCharsPivot;
            initPos = targetPivot.localPosition;

            jumping = true;
            StartCoroutine(Animate(targetPivot, true));
        }

        IEnumerator Animate(Transform _transform, bool maxPos)
        {
            Vector3 pos = maxPos ? maxSize : minSize;
            float scaleDuration = maxPos ? maxTime : minTime;

            // Only y changes; x and z keep their values from when the phase begins. With maxTime
            // 0.3 at 60 fps, t grows by about 0.056 a frame, so the phase lasts about 18 frames.
            Vector3 actualPos = _transform.localPosition;
            Vector3 newPos = 
                new UnityEngine.Vector3(_transform.localPosition.x, pos.y, _transform.localPosition.z);

            float t = 0;
            while (t < 1)
            {
                _transform.localPosition = Vector3.Lerp(actualPos, newPos, t);
                yield return null;
                t += Time.deltaTime / scaleDuration;
            }

            if (maxPos)
            {
                StartCoroutine(Animate(_transform, false));
            }
            else
            {
                _transform.localPosition = initPos;
                jumping = false;
            }

        }

    }
}
