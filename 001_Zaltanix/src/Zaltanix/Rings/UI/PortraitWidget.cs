/*
 * Shows the player's portrait card: icon, name, clan name, level, ELO and an experience bar.
 * Refresh copies the card values from the PortraitWidgetData given to Initialize. It then fills
 * the bar by dividing the data's experience by the XP needed for the next level. That XP comes
 * from the main player template's ExperienceRequired limits and its leveling curve.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TMPro;


namespace Zaltanix.Rings.UI
{
    public class PortraitWidget : BaseWidget
    {
        [Inject]
        private zaltanix.corebase.IGameDynamicModel gameDynamicModel;

        [Inject]
        private zaltanix.corebase.IGameStaticModel gameStaticModel;

        private PortraitWidgetData data { get { return (PortraitWidgetData)baseData; } set { baseData = value; } }

        public Image playerIcon;
        public Text nameLabel;
        public TMP_Text clanNameLabel;
        public TMP_Text levelLabel;

        public Image experience;
        public TextMeshProUGUI elo;

        public override void Initialize(BaseWidgetData _data)
        {
            base.Initialize(_data);
            Refresh();
        }

        public override void FreeResources()
        {
            base.FreeResources();
        }

        public override void Refresh()
        {
            playerIcon.sprite = data.icon;
            nameLabel.text = data.name;
            clanNameLabel.text = data.clanName;
            levelLabel.text = data.level.ToString();

            var character = gameDynamicModel.GetMainCharacter();
            var template = gameStaticModel.GetCharacter("MAIN_PLAYER");
            // The next level, data.level + 1, chooses the curve sample used for the XP
            // requirement.
            var requiredXP = CalculateStatValue(template.ExperienceRequired, gameStaticModel.GetLeveling()[template.exp_curve].Curve,
                   data.level + 1, template);
            // The fill is the stored experience divided by the required XP for the next level.
            experience.fillAmount = data.experience / requiredXP;

            elo.text = data.elo.ToString();
        }

        /// <summary>
        /// Interpolates between statLimits[0] and statLimits[1] by the curve sample at the level's
        /// share of max_level. For example, limits 100 and 1000, a 10-entry curve, max_level 50 and
        /// level 25 give index floor(250/50)=5 and a value of 100+900*curve[5]. The clamp makes
        /// level 50 read index 9 instead of 10.
        /// </summary>
        protected float CalculateStatValue(int[] statLimits, float[] curve, int level, zaltanix.core.model.character.CharacterStaticModel template)
        {
            float a = (float)statLimits[0];
            float b = (float)statLimits[1];
            int num = (int)Mathf.Floor((float)(level * curve.Length) / (float)template.max_level);
            num = Mathf.Clamp(num, 0, curve.Length - 1);
            float value = a + (b - a) * curve[num];
            return value;
        }

        protected override void BlockingWidget()
        {

        }

        protected override void UnBlockingWidget()
        {

        }
    }
}
