/*
 * Sets up one difficulty button of the chapter menu, whose look depends on its state and whose
 * click sends its set difficulty to that menu.
 */
using UnityEngine;
using TMPro;

namespace Zaltanix.Rings.UI
{
    public class DifficultyButtonWidget : MonoBehaviour
    {
        [SerializeField]
        private GameObject arrow;
        [SerializeField]
        private TextMeshProUGUI text;
        [SerializeField]
        private ChapterMenuUI chapterMenuUI;
        [SerializeField]
        private Base.RingsGameStaticModel.DIFFICULT_TYPE difficulty;

        /// <summary>
        /// Locked shows grey text and no arrow, unlocked shows white text and no arrow, and
        /// selected shows the arrow with dark grey text at 45/255 per channel.
        /// </summary>
        public void SetState(DIFFICULTY_BUTTON_STATE buttonState)
        {
            if (buttonState == DIFFICULTY_BUTTON_STATE.LOCKED)
            {
                arrow.SetActive(false);
                text.color = Color.grey;
            }

            if (buttonState == DIFFICULTY_BUTTON_STATE.UNLOCKED)
            {
                arrow.SetActive(false);
                text.color = Color.white;
            }

            if (buttonState == DIFFICULTY_BUTTON_STATE.SELECTED)
            {
                arrow.SetActive(true);
                text.color = new Color(45f / 255f, 45f / 255f, 45f / 255f);
            }
        }

        public void OnButtonClick()
        {
            AudioCollection._instance.Play("ui_click");
            chapterMenuUI.SetDifficulty(difficulty);
        }

        public enum DIFFICULTY_BUTTON_STATE
        {
            LOCKED,
            UNLOCKED,
            SELECTED
        }
    }
}
