/*
 * Controls one particle effect: PlayParticle activates and plays it, then runs the callback stored
 * by SetCallback if one is set; Disable hides both the particle and this object.
 */
using System;
using UnityEngine;

public class OrbInvocation : MonoBehaviour
{
  public ParticleSystem particle;

  private Action particleCallback;
  
  public void SetCallback(Action _particleCallback)
  {
    this.particleCallback = _particleCallback;
  }

  public void Disable()
  {
    this.particle.gameObject.SetActive(false);
    this.gameObject.SetActive(false);
  }

  public void PlayParticle()
  {
    this.particle.gameObject.SetActive(true);
    this.particle.Play();

    if(particleCallback != null)
    {
      particleCallback();
    }
  }
}
