/*
 * Sets battle speed. A multiplier taken from ringsGameConfig.GameSpeed picks a Time.timeScale from
 * timeScaleValues, the button cycles the multiplier from 1 up to MaxGameSpeed, and each change is
 * saved to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zenject;
using Zaltanix.Rings.Config;

namespace Zaltanix.Rings.UI
{
    public class TimeButton : MonoBehaviour
    {
        #region INJECT
        [Inject]
        RingsGameConfig ringsGameConfig;
        #endregion

        #region PRIVATE
        /// <summary>
        /// The multiplier must stay in 0..6, this table's index range, and index 0 would freeze
        /// time.
        /// </summary>
        float[] timeScaleValues = new float[] { 0.0f, 1.211f, 1.894f, 2.6107f, 4.0f, 5.0f, 6.0f };//Correspond to the value of timeMultiplier
        int timeMultiplier = 1;
        const string timeMultiplierString = "TIMEMULTIPLERVALUE";
        #endregion

        #region SERIALIZEFIELDS
        [SerializeField] TextMeshProUGUI timeText;
        #endregion

        #region PUBLIC
        void Start()
        {
            if (ringsGameConfig.GameSpeed > 3) ringsGameConfig.GameSpeed = 1;

            int playerStoreTimeMultiplier= PlayerPrefs.GetInt(timeMultiplierString, 0);

            // With no stored value the key reads 0 and the speed falls back to 1; any stored value
            // keeps the config speed.
            if (playerStoreTimeMultiplier == 0) ringsGameConfig.GameSpeed = 1;

            timeText.text = string.Empty + ringsGameConfig.GameSpeed;
            // Truncates the speed to an index, so a GameSpeed of 2 gives a timeScale of 1.894.
            timeMultiplier = (int)(ringsGameConfig.GameSpeed);
            Time.timeScale = timeScaleValues[timeMultiplier];

            PlayerPrefs.SetInt(timeMultiplierString, timeMultiplier);
            PlayerPrefs.Save();
        }

        public void OnTimeButton() {
            timeMultiplier++;
            // With a MaxGameSpeed of 3, the cycle is 1, 2, 3, 1.
            if (timeMultiplier > ringsGameConfig.MaxGameSpeed) timeMultiplier = 1;
            timeText.text = string.Empty + timeMultiplier;

            Time.timeScale = timeScaleValues[timeMultiplier];
            ringsGameConfig.GameSpeed = timeMultiplier;
            PlayerPrefs.SetInt(timeMultiplierString, timeMultiplier);
            PlayerPrefs.Save();
        }
        #endregion
    }
}
