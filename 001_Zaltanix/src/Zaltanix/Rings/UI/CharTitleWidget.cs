/*
 * Shows a character's title block: name, subtitle, role and element icons and a row of star
 * images, all read from a CharTitleWidgetData held in the base widget's data. Initialize stores
 * the data through the base class and then calls Refresh, which copies the text and sprites and
 * calls FillStars. FillStars may also start a one-time particle effect on the last shown star.
 */
using Zaltanix.Rings;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

namespace Zaltanix.Rings.UI
{
    public class CharTitleWidget : BaseWidget
    {
        //base
        public Image iconRole;
        public Image iconElement;
        public TMP_Text nameLabel;
        public TMP_Text subtitleLabel;

        //stars
        public List<Image> stars;
        public List<ParticleSystem> starParticles;
        public bool enableParticle;

        /// <summary>
        /// Typed view of baseData; the cast throws if the widget was initialized with any other
        /// BaseWidgetData type.
        /// </summary>
        private CharTitleWidgetData data
        {
            get { return (CharTitleWidgetData)baseData; }
            set { baseData = value; }
        }

        public override void Initialize(BaseWidgetData _data)
        {
            base.Initialize(_data);
            Refresh();
        }

        public override void Refresh()
        {
            nameLabel.text = data.name;
            subtitleLabel.text = data.subTitle;
            iconRole.sprite = data.iconRole;
            iconElement.sprite = data.iconElement;

            FillStars();
        }

        void FillStars()
        {
            // Index of the last star turned on; stays -1 when nStars is zero or negative.
            int index = -1;
            for (int i = 0; i < stars.Count; i++)
            {
                if (i < data.nStars)
                {
                    stars[i].sprite = data.iconStar;
                    stars[i].gameObject.SetActive(true);
                    index = i;
                }
                else
                {
                    stars[i].gameObject.SetActive(false);
                }
            }

            // Plays only when the last shown index is at least 1 and has a particle entry, e.g.
            // nStars 3 with three particles plays starParticles[2], while nStars 1 gives index 0
            // and plays nothing.
            if (enableParticle && index > 0 && index < starParticles.Count)
            {
                // Clearing the flag makes the effect play once; later refreshes skip it until
                // enableParticle is set again.
                enableParticle = false;
                starParticles[index].gameObject.SetActive(true);
                starParticles[index].Play();
            }
        }

        public override void FreeResources()
        {
            base.FreeResources();
        }

        protected override void BlockingWidget()
        {
        }

        protected override void UnBlockingWidget()
        {
        }
    }
}
