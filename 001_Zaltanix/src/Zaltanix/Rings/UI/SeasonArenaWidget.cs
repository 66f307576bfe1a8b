/*
 * Shows a countdown to the end of the weekly arena season with a progress bar, plus an info button
 * that opens the arena info popup. When the countdown ends it restarts for the next week.
 */
using Zaltanix.ExtensionMethods;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI
{
    public class SeasonArenaWidget : BaseWidget
    {
        public Button infoButton;
        public TMP_Text title;
        public Image slider;
        public Image sliderParent;
        public TMP_Text countDownLabel;

        public CountDown countDown;

        /// <summary>
        /// Only wires the info button and starts the countdown; the data argument is not stored.
        /// </summary>
        public override void Initialize(BaseWidgetData _data)
        {            
            infoButton.onClick.RemoveAllListeners();
            infoButton.onClick.AddListener(GoInfo);
            InitCountDown();
        }

        public override void FreeResources()
        {
            base.FreeResources();
            infoButton.onClick.RemoveAllListeners();
        }

        void GoInfo()
        {
            var menu = MenuProvider.GetMenu<BasePopupUI>(TYPE_MENU.InfoArenaPopup);
            MenuProvider.GoNextMenu(menu);
        }

        /// <summary>
        /// The target is 23:59:59 UTC on the day returned by Next(DayOfWeek.Sunday). The running
        /// countdown is stopped before being started again so that two never run at once.
        /// </summary>
        public void InitCountDown()
        {
            DateTime now = DateTime.UtcNow;
            DateTime nextTime = now.Next(DayOfWeek.Sunday);
            DateTime returnTime = new DateTime(nextTime.Year, nextTime.Month,
                                nextTime.Day, 23, 59, 59);
            TimeSpan timeEnd = returnTime.Subtract(now);

            countDown.Stop();

            countDown.Init(timeEnd, UpdateLabel, Restart);
            countDown.StartCountDown();
        }

        void Restart()
        {
            InitCountDown();
        }

        /// <summary>
        /// The bar width is the remaining time as a share of seven days, clamped to 0..1: 3.5 days
        /// left gives 0.5, half the parent's width.
        /// </summary>
        void UpdateLabel(TimeSpan time)
        {
            var daySpan = new TimeSpan(7, 0, 0, 0);
            var progress = Mathf.Clamp((float)time.TotalSeconds / (float)daySpan.TotalSeconds, 0, 1);
            countDownLabel.text = time.ToUnits(-1, RingsMiscExtensions.TIME_UNIT.SECOND, RingsMiscExtensions.TIME_UNIT.DAY, true);
            slider.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, progress * sliderParent.rectTransform.rect.width);
        }

        protected override void BlockingWidget()
        {
        }

        protected override void UnBlockingWidget()
        {
        }

        public override void Refresh()
        {
        }
    }
}
