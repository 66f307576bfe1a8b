/*
 * Once, in Awake, multiplies the start size of each particle system on this object or below by
 * ConfigGeneral.aspectRatio times 0.5625; an aspectRatio of 2 turns size 1 into 1.125.
 */
using UnityEngine;

namespace Zaltanix.Rings.Utils
{
    public class ParticlesResizer : MonoBehaviour
    {
        void Awake()
        {
            foreach(ParticleSystem particleSystem in GetComponentsInChildren<ParticleSystem>())
            {
                particleSystem.startSize = particleSystem.startSize * ConfigGeneral.aspectRatio * 0.5625f;
            }
        }
    }
}
