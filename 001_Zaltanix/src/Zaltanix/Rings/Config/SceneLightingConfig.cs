/*
 * Keeps the scene's ambient and fog render settings in a ScriptableObject asset. SaveSettings
 * copies the current global RenderSettings values into the serialized fields, and
 * ApplyLigthingSettings writes them back. This way, values captured in one scene can be replayed
 * in another.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace Zaltanix.Rings.Config {
    [CreateAssetMenu(fileName = "SceneLightingConfig", menuName = "Zaltanix/Create lighting settings for the scene")]
    public class SceneLightingConfig : ScriptableObject {
        [SerializeField] public AmbientMode ambientMode;
        [SerializeField] public Color ambientColor;
        [SerializeField] public FogMode fogMode;
        [SerializeField] public bool fogEnabled;
        [SerializeField] public Color fogColor;
        [SerializeField] public float fogStart;
        [SerializeField] public float fogDensity;
        [SerializeField] public float fogEnd;

        /// <summary>
        /// Captures only ambient and fog values. The skybox and sun are not stored here, so they
        /// must be supplied when applying.
        /// </summary>
        public void SaveSettings() {
            ambientMode = RenderSettings.ambientMode;
            ambientColor = RenderSettings.ambientLight;
            fogMode = RenderSettings.fogMode;
            fogEnabled = RenderSettings.fog;
            fogColor = RenderSettings.fogColor;
            fogStart = RenderSettings.fogStartDistance;
            fogEnd = RenderSettings.fogEndDistance;
            fogDensity = RenderSettings.fogDensity;
        }

        public void ApplyLigthingSettings(Material skybox, Light sun) {
            // A null skybox or sun leaves the current global one in place rather than clearing it.
            if (skybox!=null) {
                RenderSettings.skybox = skybox;
            }
            if (sun != null) {
                RenderSettings.sun = sun;
            }
            // Ambient and fog values are always overwritten, including fog start, end and density,
            // whichever fog mode is active.
            RenderSettings.ambientMode = ambientMode;
            RenderSettings.ambientLight = ambientColor;
            RenderSettings.fogMode = fogMode;
            RenderSettings.fog = fogEnabled;
            RenderSettings.fogColor = fogColor;
            RenderSettings.fogStartDistance = fogStart;
            RenderSettings.fogEndDistance = fogEnd;
            RenderSettings.fogDensity = fogDensity;

        }
    }
}
