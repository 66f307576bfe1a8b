/*
 * Test rig for a projectile effect. Start deactivates the object so it stays hidden until
 * something else enables it. OnTrails and OnParticles switch the trail objects and the particle
 * parent on or off.
 */
using UnityEngine;

namespace zaltanix.game.test {

    public class AnimatedProjectileTest : MonoBehaviour {

        public Animator projectileAnimation;

        public ParticleSystem particleSystemParent;

        public Trails trails;

        public void OnTrails(bool _active) {
            for (int i = 0; i < trails.gameObjects.Length; i++)
            {
                trails.gameObjects[i].SetActive(_active);
            }
        }

        public void OnParticles(bool _active) {
            particleSystemParent.gameObject.SetActive(_active);
        }

        void Start () {
            gameObject.SetActive(false);
        }

        [System.Serializable]
        public class Trails {
            public GameObject[] gameObjects;
        }
    }
}
