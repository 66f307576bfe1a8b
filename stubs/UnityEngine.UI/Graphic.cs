// Stand-in for the graphics of UnityEngine.UI (Unity UI): Graphic, MaskableGraphic, Image and Text keep their colour,
// sprite, fill and text (nothing is drawn); CrossFadeAlpha fades the renderer alpha over frames. Written for this project.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public bool raycastTarget = true;
        float rendererAlpha = 1f;
        [NonSerialized] float fadeFrom, fadeTo, fadeDuration, fadeElapsed;
        [NonSerialized] bool fadeUnscaled, fading;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            fadeFrom = rendererAlpha;
            fadeTo = alpha;
            fadeDuration = duration;
            fadeElapsed = 0f;
            fadeUnscaled = ignoreTimeScale;
            if (duration <= 0f || !isActiveAndEnabled)
            {
                rendererAlpha = alpha;
                StopFade();
                return;
            }
            if (!fading)
            {
                fading = true;
                EngineLoop.onFrame += StepFade;
            }
        }

        void StepFade()
        {
            if (this == null || !isActiveAndEnabled)
            {
                StopFade();
                return;
            }
            fadeElapsed += fadeUnscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            float t = Mathf.Clamp01(fadeElapsed / fadeDuration);
            rendererAlpha = Mathf.Lerp(fadeFrom, fadeTo, t);
            if (t >= 1f) StopFade();
        }

        void StopFade()
        {
            if (fading) EngineLoop.onFrame -= StepFade;
            fading = false;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        public void SetNativeSize()
        {
            if (m_Sprite != null) rectTransform.sizeDelta = m_Sprite.rect.size;
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }
}
