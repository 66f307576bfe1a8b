/*
 * Shows the season and daily arena reward tiers and marks the one the local player is in.
 * Initialize runs in a fixed order. It reads the player's ranking and turns it into a percentage,
 * then loads both tier lists and clears the current tier ids. It then picks the matching season
 * and daily tier and fills the two widget lists, highlighting the matching entries. GetTier
 * depends on both of the first two steps.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Player;
using zaltanix.corebase;
using zaltanix.corebase.user;
using System;
using System.Collections.Generic;
using Zenject;

namespace Zaltanix.Rings.UI
{
    public class SeasonAreaWidget : BaseWidget
    {
        [Inject(Id = "localplayer")]
        private IGameDynamicModel _gameDynamicModel;
        [Inject]
        public IAssetProvider _assetProvider { get; private set; }
        [Inject]
        public UserController _userController { get; private set; }
        [Inject]
        public IGameStaticModel _gameStaticModel { get; private set; }
        private RingsGameDynamicModel ringsDynamicModel { get { return (RingsGameDynamicModel)_gameDynamicModel; } }
        private RingsGameStaticModel ringsStaticModel { get { return (RingsGameStaticModel)_gameStaticModel; } }

        public List<SeasonRewardWidget> seasonRewards;
        public List<DailyRewardWidget> dailyRewards;
      
        private List<ArenaSeasonStaticModel> seasonData;
        private List<ArenaSeasonStaticModel> dailyData;
        private int currentPercent;
        public string currentSeason;
        public string currentDaily;
        
        private int currentPosition;
        private int currentTotal;

        public override void Initialize(BaseWidgetData _data)
        {
            base.Initialize(_data);
            GetPosition();
            GetSeasonData();
            GetTier();
            SetWidgetsDaily();
            SetWidgetsSeason();

        }

        /// <summary>
        /// The position from the model is zero-based, so it is increased by one. Totals under 100
        /// are raised to 100, so with few players each rank counts as a low percentage. The
        /// division is integer: position 9 of 400 becomes 10*100/400 = 2, and position 4 of 40
        /// becomes 5*100/100 = 5. A raw position below 0 yields -1, meaning no tier.
        /// </summary>
        void GetPosition()
        {
            currentPosition = ringsDynamicModel.global_ranking.position;
            // CUANDO SEA 0 LE SUMO 1
            currentPosition++;

            currentTotal = ringsDynamicModel.global_ranking.total_elements;

            // CUANDO NO HAY SUFICIENTES DATOS EL TOTAL ESTA POR DEBAJO DE 100 PARA QUE CUALQUIER POSICION SEA RANGO SEASON
            if (currentTotal < 100)
            {
                currentTotal = 100;
            }
            if (currentPosition > 0)
            {
                currentPercent = (currentPosition * 100) / currentTotal;
            }
            else
            {
                currentPercent = -1;
            }
        }

        /// <summary>
        /// Walks each list in order and takes the first tier whose range, from the previous bound
        /// to this one with both ends inclusive, contains the player. A season entry with percent 0
        /// is bounded by an absolute position, and that bound is also turned into a percentage so a
        /// following percent entry continues from it. Example: total 200, player position 15
        /// (percent 7), entries position 10 then percent 20: the first fails and sets the lower
        /// bound to 5, the second matches. Daily tiers use percent only. With no match the id stays
        /// as GetSeasonData reset it.
        /// </summary>
        void GetTier()
        {
            if(currentPercent == -1)
            {
                return;
            }
            // Obtengo la Season

            float currentRange = 0;
            float lastRange = 0;
            int tempPosition = 0;
            int lastTempPosition = 0;

            // ARENA SEASON

            foreach (var item in seasonData)
            {
                if(item.percent == 0) // La posicion no es un porcentaje
                {                    
                    tempPosition = item.position;
                    if (currentPosition <= tempPosition && currentPosition >= lastTempPosition)
                    {
                        currentSeason = item.id;
                        break;
                    }
                    lastTempPosition = tempPosition;
                    currentRange = (lastTempPosition * 100) / currentTotal;
                    lastRange = currentRange;
                }
                else
                {
                    var newCurrentRange = item.percent;
                    currentRange = newCurrentRange;
                    if (currentPercent <= currentRange && currentPercent >= lastRange)
                    {
                        currentSeason = item.id;
                        break;
                    }
                    lastRange = currentRange;
                }                
            }

            // ARENA DAILY

            currentRange = 0;
            lastRange = 0;

            foreach (var item in dailyData)
            {
                var newCurrentRange = item.percent;
                currentRange = newCurrentRange;
                if (currentPercent <= currentRange && currentPercent >= lastRange)
                {
                    currentDaily = item.id;
                    break;
                }
                lastRange = currentRange;
            }
        }

        /// <summary>
        /// Fills one widget per tier, in order, while widgets remain, then disables the rest; tiers
        /// beyond the widget count are not shown.
        /// </summary>
        void SetWidgetsDaily()
        {
            int j = 0;
            foreach (var item in dailyData)
            {
                if (j < dailyRewards.Count)
                {
                    bool imIn = item.id.Equals(currentDaily);
                    dailyRewards[j].Initialize(new SeasonDataWidgetData(item, _assetProvider, imIn));
                    dailyRewards[j].Enable();
                    j++;
                }
            }
            for (int i = j; i < dailyRewards.Count; i++)
            {
                dailyRewards[i].Disable();
            }
        }

        void SetWidgetsSeason()
        {
            int j = 0;
            foreach (var item in seasonData)
            {
                if (j < seasonRewards.Count)
                {
                    bool imIn = item.id.Equals(currentSeason);
                    seasonRewards[j].Initialize(new SeasonDataWidgetData(item, _assetProvider, imIn));
                    seasonRewards[j].Enable();
                    j++;
                }
            }
            for (int i = j; i < seasonRewards.Count; i++)
            {
                seasonRewards[i].Disable();
            }
        }

        void GetSeasonData()
        {
            currentSeason = string.Empty;
            currentDaily = string.Empty;
            seasonData = ringsStaticModel.GetAllSeasonModel();
            dailyData = ringsStaticModel.GetAllSeasonModel(true);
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
