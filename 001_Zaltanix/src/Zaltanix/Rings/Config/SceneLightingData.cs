/*
 * A scene component that pairs a lighting config with a skybox and sun, and applies all of them to
 * the global render settings when Apply is called.
 */
using UnityEngine;

namespace Zaltanix.Rings.Config {
    public class SceneLightingData : MonoBehaviour {
        public SceneLightingConfig lightData;

        public Material skybox;
        public Light sun;
        public void Apply() {
            lightData.ApplyLigthingSettings(skybox, sun);
        }

    }
}
