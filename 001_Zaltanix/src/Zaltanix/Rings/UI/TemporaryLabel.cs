/*
 * Shows floating combat text over a character. Show picks the number field for damage and health
 * or the text field for skill and miss, applies a two-color gradient for the type, and starts
 * WaitAndShow. WaitAndShow staggers labels per character using the view's lastTemporaryLabel time,
 * then raises, grows and fades the label over the given time. WaitAndUnload then resets the scale
 * and the critical background and hands the label to BattleCanvas._instance.
 */
using TMPro;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Battle;
using Zenject;
using Zaltanix.Messaging;
using Zaltanix.Rings.RingsCharacter;

namespace Zaltanix.Rings.UI
{
    public class TemporaryLabel :  UIWidget
    {
        #region PUBLIC
        public enum LABEL_TYPES
        {
            DAMAGE,
            HEALTH,
            SKILL,
            MISS,            
        }
        [SerializeField] TextMeshProUGUI textF;
        [SerializeField] TextMeshProUGUI numberF;
        TextMeshProUGUI txt;
        [SerializeField] Image criticalBackground;

        RectTransform UI_Element;

        [Header("Damage Gradient")]
        [SerializeField] Color damageTop = Color.yellow;
        [SerializeField] Color damageBot = Color.red;
        [Header("Health Gradient")]
        [SerializeField] Color healthTop = Color.yellow;
        [SerializeField] Color healthBot = Color.green;
        [Header("Skill Gradient")]
        [SerializeField] Color skillTop = Color.yellow;
        [SerializeField] Color skillBot = Color.white;
        [Header("Miss Gradient")]
        [SerializeField] Color missTop = Color.yellow;
        [SerializeField] Color missBot = Color.grey;



        /// <summary>
        /// The minimum spacing in seconds between labels on the same character.
        /// </summary>
        private float delta = 0.6f;

        void Awake()
        {
            UI_Element = GetComponent<RectTransform>();
        }
        #endregion

        #region PRIVATE

        IEnumerator WaitAndUnload(float time)
        {
            yield return new WaitForSeconds(time);

            Vector3 currentScale = UI_Element.transform.localScale;
            // Resets the scale grown in WaitAndShow, so the next Show starts from a scale of 1.
            UI_Element.transform.localScale=Vector3.one;
            Color colorBackground = criticalBackground.color;
            // Alpha is restored after the fade, so the critical background is opaque the next time
            // it is shown.
            colorBackground.a = 1;
            criticalBackground.color = colorBackground;
            criticalBackground.gameObject.SetActive(false);
            BattleCanvas._instance.Unload(this);
        }

        TMP_ColorGradient GetColorByType(LABEL_TYPES labelType) {

            // Each call creates a new gradient asset. Top colors go to both top corners and bottom
            // colors to both bottom corners.
            TMP_ColorGradient gradient = ScriptableObject.CreateInstance<TMP_ColorGradient>();
            switch (labelType)
            {                
                case LABEL_TYPES.DAMAGE:
                    gradient.topLeft = damageTop;
                    gradient.topRight = damageTop;
                    gradient.bottomLeft = damageBot;
                    gradient.bottomRight = damageBot;
                    return gradient;                    
                case LABEL_TYPES.HEALTH:
                    gradient.topLeft = healthTop;
                    gradient.topRight = healthTop;
                    gradient.bottomLeft = healthBot;
                    gradient.bottomRight = healthBot;
                    return gradient;                    
                case LABEL_TYPES.SKILL:
                    gradient.topLeft = skillTop;
                    gradient.topRight = skillTop;
                    gradient.bottomLeft = skillBot;
                    gradient.bottomRight = skillBot;
                    return gradient;                    
                case LABEL_TYPES.MISS:
                    gradient.topLeft = missTop;
                    gradient.topRight = missTop;
                    gradient.bottomLeft = missBot;
                    gradient.bottomRight = missBot;
                    return gradient;                    
            }
            // Values outside the enum get the new gradient with no colors set.
            return gradient;
        }

        IEnumerator WaitAndShow(GameObject go, LABEL_TYPES labelType, string text, bool critical,float time = 1.5f)
        {
            // lastTemporaryLabel on the view acts as the next free slot. With delta 0.6, a label
            // at t=10 with an older slot waits 0 and moves the slot to 10.6. Another label at
            // t=10.1 then waits 0.6 - (10.1 - 10.6) = 1.1 s and moves the slot to 11.2.
            float waitTime = delta - (Time.time - go.GetComponent<RingsBattleCharacterView>().lastTemporaryLabel);

            if (waitTime<0) waitTime = 0;
            if (go.GetComponent<RingsBattleCharacterView>().lastTemporaryLabel < Time.time) go.GetComponent<RingsBattleCharacterView>().lastTemporaryLabel = Time.time;
            go.GetComponent<RingsBattleCharacterView>().lastTemporaryLabel += delta;            

            SetPositionByGameObject(go, false);
            Vector2 temp = UI_Element.anchoredPosition;                 //Add an offset to beguin the animation below
            temp.y -= 20;
            UI_Element.anchoredPosition = temp;

            // Instantly finishes any tween still running on this RectTransform before the new
            // animation.
            UI_Element.DOComplete();

            yield return new WaitForSeconds(waitTime);
            if (critical) criticalBackground.gameObject.SetActive(true);             //show a red light if the damage is critical

            UI_Element.DOAnchorPos(new Vector2(UI_Element.anchoredPosition.x, UI_Element.anchoredPosition.y + 50), time).SetEase(Ease.InOutQuad);

            txt.text = text;

            Vector3 currentScale = UI_Element.transform.localScale;
            // Adds a quarter of the current scale, so a scale of 1 grows to 1.25 over the given
            // time.
            UI_Element.DOBlendableScaleBy(currentScale * 0.25f, time).SetEase(Ease.InOutQuad);

            Color colorAlpha = txt.color;
            colorAlpha.a = 0;
            txt.DOColor(colorAlpha, time).SetEase(Ease.InOutQuad);

            colorAlpha = criticalBackground.color;
            colorAlpha.a = 0;
            criticalBackground.DOColor(colorAlpha, time).SetEase(Ease.InOutQuad);

            // Unload waits the same time as the tweens, so it runs once they have played out.
            StartCoroutine(WaitAndUnload(time));
        }

        #endregion

        #region PUBLIC
        public void Show(int siblingIndex, GameObject go,string text,TemporaryLabel.LABEL_TYPES labelType,float time=1.5f,bool critical=false) {   //Smaller siblingIndex=higher in the hierarchy
            
            // Both fields are cleared first, so the one this type doesn't use stays invisible.
            textF.color = Color.clear;
            textF.text = string.Empty;
            numberF.color = Color.clear;
            numberF.text = string.Empty;

            if (labelType == TemporaryLabel.LABEL_TYPES.DAMAGE || labelType== TemporaryLabel.LABEL_TYPES.HEALTH)
            {
                txt = numberF;
            }
            else
            {
                txt = textF;
            }

            UI_Element.SetSiblingIndex(siblingIndex);

            txt.colorGradientPreset = GetColorByType(labelType);
            // A white vertex color leaves the gradient's colors as they were set.
            txt.color = Color.white;
            criticalBackground.gameObject.SetActive(false);
            StartCoroutine(WaitAndShow(go, labelType, text, critical, time));
        }
        #endregion

    }
}
