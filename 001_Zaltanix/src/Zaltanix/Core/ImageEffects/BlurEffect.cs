/*
 * Downsamples the camera image, runs it through blurMaterial once per iteration, and writes the
 * result to the destination. Each pass blits into a new temporary texture and releases the
 * previous one. With zero iterations the result is only the downsampled copy.
 */
using UnityEngine;

namespace Zaltanix.Core.ImageEffects {
    public class BlurEffect : MonoBehaviour{

        public Material blurMaterial;

        [Range(0, 10)]
        public int iterations;

        [Range(0, 4)]
        public int downResolution;

        private void OnRenderImage(RenderTexture src, RenderTexture dst)
        {
            // Each right shift halves a dimension, so a 1920x1080 source with downResolution 2
            // becomes 480x270.
            int width = src.width >> downResolution;
            int height = src.height >> downResolution;

            RenderTexture renderTexture = RenderTexture.GetTemporary(width, height);

            Graphics.Blit(src, renderTexture);

            for (int i = 0; i < iterations; i++)
            {
                RenderTexture renderTexture2 = RenderTexture.GetTemporary(width, height);
                Graphics.Blit(renderTexture, renderTexture2, blurMaterial);

                RenderTexture.ReleaseTemporary(renderTexture);
                renderTexture = renderTexture2;
            }
            Graphics.Blit(renderTexture, dst);

            RenderTexture.ReleaseTemporary(renderTexture);
        }

    }

}
