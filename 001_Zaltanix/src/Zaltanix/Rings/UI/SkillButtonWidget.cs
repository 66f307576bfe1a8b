/*
 * Shows a skill button whose icon is tinted by whether the skill is blocked and which reports the
 * integer function it was built with as its position. It also drives an optional particle effect
 * that is shown on demand and hidden again when resources are freed. Its data type extends the
 * active-color button data with a single blocked flag, with one constructor for integer function
 * ids and one for string ids.
 */
using UnityEngine;


namespace Zaltanix.Rings.UI
{
    public class SkillButtonWidget : ActiveColorButtonWidget
    {
        public ParticleSystem effectParticle;

        /// <summary>
        /// Typed view over baseData; the cast throws InvalidCastException if the widget was
        /// initialized with data of another type.
        /// </summary>
        private SkillButtonWidgetData data
        {
            get { return (SkillButtonWidgetData)baseData; }
            set { baseData = value; }
        }


        public void PlayParticles()
        {
            if (effectParticle != null)
            {
                // The particle object is activated first because FreeResources deactivates it, and
                // a particle system on an inactive object does not emit.
                effectParticle.gameObject.SetActive(true);
                effectParticle.Play();
                effectParticle.Stop();
            }
        }



        public override void Refresh()
        {
            base.Refresh();
            // Runs after base.Refresh so the color chosen here is the one left on the icon; e.g.
            // skillBlocked true gives desactiveColor even when the button is active.
            icon.color = data.skillBlocked ? data.desactiveColor : data.activeColor;
        }

        public int GetWidgetPos()
        {
            // The position is the function value stored in the data, so two buttons built with the
            // same function report the same position.
            return data.function;
        }

        public override void FreeResources()
        {
            base.FreeResources();

            if (effectParticle != null)
            {
                effectParticle.gameObject.SetActive(false);
            }
        }
    }

    public class SkillButtonWidgetData : ActiveColorButtonWidgetData
    {
        public bool skillBlocked;

        public SkillButtonWidgetData(bool _skillBlocked, bool _isActive, Color _activeColor, Color _desactiveColor, string _nameText, int _function, Sprite _spriteIcon, System.Action<int> _clickCallback, string _blockedText = null, System.Action<string> _blockedCallback = null)
            : base(_isActive, _activeColor, _desactiveColor, _nameText, _function, _spriteIcon, _clickCallback, _blockedText, _blockedCallback)
        {
            skillBlocked = _skillBlocked;
        }

        public SkillButtonWidgetData(bool _skillBlocked, bool _isActive, Color _activeColor, Color _desactiveColor, string _nameText, string _function, Sprite _spriteIcon, System.Action<string> _clickCallback, string _blockedText = null, System.Action<string> _blockedCallback = null)
            : base(_isActive, _activeColor, _desactiveColor, _nameText, _function, _spriteIcon, _clickCallback, _blockedText, _blockedCallback)
        {
            skillBlocked = _skillBlocked;
        }
    }
}
