/*
 * Shows one offer row: an icon, a title, a subtitle and a "plus" marker. Callers run Init first,
 * then SetAsLast on the final row to hide its marker. Play fires the particle effect only while
 * that effect is active in the scene.
 */
using Zaltanix.Rings.UI.Tweens;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OfferWidget : MonoBehaviour , IPlayable
{
    [SerializeField] private Image icon;
    [SerializeField] private Image plusIcon;
    [SerializeField] private TextMeshProUGUI title;
    [SerializeField] private TextMeshProUGUI subTitle;
    [SerializeField] private ParticleSystem particles;
    
    public void Init(string title, string subtitle, Sprite icon)
    {
        // Init always re-enables the marker, so a reused widget shows it again until SetAsLast is
        // called.
        plusIcon.gameObject.SetActive(true);
        this.icon.sprite = icon;
        this.title.text = title;
        this.subTitle.text = subtitle;
    }
    
    public void SetIconNativeSize()
    {
        icon.SetNativeSize();
    }

    public void SetAsLast()
    {
        plusIcon.gameObject.SetActive(false);
    }

    public void Play()
    {
        // Skipped when the particle object or any of its parents is inactive.
        if (particles.gameObject.activeInHierarchy)
        {
            particles.Play();
        }
    }
}
