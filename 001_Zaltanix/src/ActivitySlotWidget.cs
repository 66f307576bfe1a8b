/*
 * Shows one activity reward slot. Init fills the icon and both labels and sets the look from one
 * of three states: NORMAL is plain, READY is white with the looping particles started, and
 * COLLECTED is dimmed. Play, PlayExplosion and Stop drive the two particle systems so the owning
 * widget can flash a claim.
 */
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.Rings.UI.Tweens;
using TMPro;

public class ActivitySlotWidget : MonoBehaviour, IPlayable
{
    public enum SLOT_SATE
    {
        NORMAL,
        READY,
        COLLECTED
    }

    private SLOT_SATE slotState = SLOT_SATE.NORMAL;

    [SerializeField]
    private Image icon = null;

    [SerializeField]
    private TextMeshProUGUI rewardTitle = null;

    [SerializeField]
    private TextMeshProUGUI targetTitle = null;

    [SerializeField]
    private ParticleSystem particles = null;

    [SerializeField]
    private ParticleSystem particlesExplosion = null;

    public void Init(string title, string subtitle, Sprite icon, SLOT_SATE slotState)
    {
        this.icon.sprite = icon;
        this.rewardTitle.text = title;
        this.targetTitle.text = subtitle;
        this.slotState = slotState;

        if (slotState == SLOT_SATE.NORMAL)
        {
            this.icon.color = Color.white;
        }
        else if (slotState == SLOT_SATE.READY)
        {
            this.icon.color = Color.white;
            Play();
        }
        else
        {
            // Alpha 0.4 dims the icon to mark a reward already taken, while NORMAL and READY use
            // full opacity.
            this.icon.color = new Color(1f, 1f, 1f, .4f);
        }
    }

    public void PlayExplosion()
    {
        particlesExplosion.Play();
    }

    public void Play()
    {
        particles.Play();
    }

    public void Stop()
    {
        particles.Stop();
        particlesExplosion.Stop();
    }
}
