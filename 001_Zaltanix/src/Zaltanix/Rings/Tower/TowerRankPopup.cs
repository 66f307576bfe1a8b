/*
 * Fills the tower leaderboard popup for either the current or the previous season, together with
 * the player's own row and the list of season reward tiers. Ranking rows and reward rows are
 * pooled: existing widgets are reused and extra ones are cloned from a template under the
 * template's parent. Each packed ranking score holds a level in its high 32 bits and seconds in
 * its low 32 bits, and the popup shows the season span minus those seconds. The reward tier that
 * matches the player's current position is passed to its widget as a flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Zaltanix.ExtensionMethods;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Player;
using Zaltanix.Rings.Ranking;
using Zaltanix.Rings.UI;

using Zaltanix.Core.Game;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Tutorial;
using Zenject;

namespace Zaltanix.Rings.Tower
{    
    public class TowerRankPopup : BaseMenuUI
    {
        [Inject(Id = "localplayer")]
        public zaltanix.corebase.IGameDynamicModel IdynamicModel;

        [Inject]
        private IAssetProvider assetProvider;
        
        [Inject]
        private zaltanix.coreserver.controllers.ServerTimeController _serverTime;

        [Inject]
        private RingsUserModel userModel;

        [Inject]
        private zaltanix.corebase.IGameStaticModel _gameStaticModel;
        private RingsGameStaticModel ringsStaticModel
        {
            get
            {
                return (RingsGameStaticModel)_gameStaticModel;
            }
        }

        [SerializeField]
        private TowerRankingWidget rankingWidget;

        [SerializeField]
        private TowerRankingWidget ownerRankingWidget;
        

        [SerializeField]
        private DailyRewardWidget rewardWidget;

        [SerializeField]
        private List<TowerRankingWidget> listWidgets = new List<TowerRankingWidget>();

        [SerializeField]
        private List<DailyRewardWidget> listRewardWidget = new List<DailyRewardWidget>();

        /// <summary>
        /// Remembers the last chosen tab (true is the current season), so Initialize reopens that
        /// tab.
        /// </summary>
        private bool currentRank = true;


        public override void Initialize()
        {
            base.Initialize();
            RefreshRank(currentRank);
            RefreshSeasons();
        }

        private void RefreshRank(bool current = true)
        {
            currentRank = current;
            RefreshOwnRank(current);
            var dynamicModel = (RingsGameDynamicModel) IdynamicModel;
            // Hides every pooled row first; TowerRankingWidget.Initialize reactivates only the
            // rows that receive an entry, so rows beyond a shorter ranking stay hidden.
            for (var i = 0; i < listWidgets.Count; i++)
            {
                listWidgets[i].gameObject.SetActive(false);
            }

            // Level of the previous row; starting at -1 makes sure the first row gets a time.
            var oldTotal = -1;
            var ranking = dynamicModel.tower_ranking; 
            if (!current)
            {
                ranking = dynamicModel.last_tower_ranking; 
            }
            
            
            for (var i = 0; i < ranking.ranking.Count; i++)
            {

                var userData = ranking.ranking[i];
                TowerRankingWidget item;
                // Rows past the pool size are cloned from the template under the same parent and
                // added to the pool for later refreshes.
                Transform parentobject = rankingWidget.GetComponent<Transform>().parent;
                if (i >= listWidgets.Count)
                {
                    item = Instantiate(rankingWidget, parentobject);
                    listWidgets.Add(item);

                }
                else
                {
                    item = listWidgets[i];
                }
                var position = i + 1;


                var icon = assetProvider.ProvideResourceByName<Sprite>(
                    ConfigResources.GetIconCharacter(userData.avatar_character,
                        ConfigResources.TYPE_ICON.HEXAGON));
                var nick = userData.nick.Value;
                // Takes the high 32 bits as the level: (7L << 32) + 5400 gives level 7, and the
                // low 32 bits give 5400 seconds.
                var lvl = (int)(userData.ranking_score >> 32);

                var own = userModel.nick.Value == nick ;
                // Only the first row in a run of equal levels gets a time; later rows with the
                // same level show the level alone.
                if (oldTotal != lvl)
                {
                    var score = (int)(userData.ranking_score - ((userData.ranking_score >> 32) << 32));
                    var t1 = new TimeSpan(0,0,score);
                    // The season span, next season value minus current, less the row's seconds, is
                    // turned into text by ToUnits.
                    var t2= new TimeSpan(0,0,dynamicModel.GetTowerNextSeaon() - dynamicModel.GetTowerCurrentSeaon());
                    var timeString = (t2-t1).ToUnits(-1,RingsMiscExtensions.TIME_UNIT.SECOND,RingsMiscExtensions.TIME_UNIT.DAY,true);
                    item.Initialize(position, icon,nick,lvl,timeString,own);

                }
                else
                {
                    item.Initialize(position, icon,nick,lvl,string.Empty,own);

                }
                oldTotal = lvl;
            }
         
        }

        private void RefreshOwnRank(bool current = true)
        {
            var dynamicModel = (RingsGameDynamicModel) IdynamicModel;
            RingsRanking ranking;
            int total = -1;
            int ownScore;
            if (current)
            {
                // -1 means no score this season, so the own row is hidden.
                if (dynamicModel.TowerCurrentScore == -1)
                {
                    ownerRankingWidget.gameObject.SetActive(false);
                    return;
                }
                ranking = dynamicModel.tower_ranking;
                total = (int)(dynamicModel.TowerCurrentScore >> 32);
                ownScore = (int)(dynamicModel.TowerCurrentScore - ((dynamicModel.TowerCurrentScore >> 32) << 32));

            }
            else
            {
                if (dynamicModel.TowerLastScore == -1)
                {
                    ownerRankingWidget.gameObject.SetActive(false); ;
                    return;

                }
                ranking = dynamicModel.last_tower_ranking;
                total = (int)(dynamicModel.TowerLastScore >> 32);
                ownScore = (int)(dynamicModel.TowerLastScore - ((dynamicModel.TowerLastScore >> 32) << 32));
            }

            if (total > -1)
            {
                // The own row is hidden when the stored position is 50 or less.
                if (ranking.position <= 50)
                {
                    ownerRankingWidget.gameObject.SetActive(false);
                    return;
                }
                     
                         
                var icon = assetProvider.ProvideResourceByName<Sprite>(
                    ConfigResources.GetIconCharacter(userModel.avatar_character,
                        ConfigResources.TYPE_ICON.HEXAGON));

                

                var t1 = new TimeSpan(0,0,ownScore);
                TimeSpan t2;
                if (current)
                {
                    t2 = new TimeSpan(0, 0, dynamicModel.GetTowerNextSeaon() - dynamicModel.GetTowerCurrentSeaon());
                }
                else
                {
                    
                    // For the previous season, the span runs from the last season value to the
                    // current one.
                    t2 = new TimeSpan(0,0,dynamicModel.GetTowerCurrentSeaon() - dynamicModel.GetToweLastSeaon());
                }
                
                var timeString = (t2-t1).ToUnits(-1,RingsMiscExtensions.TIME_UNIT.SECOND,RingsMiscExtensions.TIME_UNIT.DAY,true);
                // The stored position is shown plus one, so a stored 0 is shown as 1.
                ownerRankingWidget.Initialize(ranking.position + 1 , icon,userModel.nick.Value,total,timeString,true);
            }
            else
            {
                ownerRankingWidget.gameObject.SetActive(false);
            }
        }


        public void OnRefreshCurrentRanking()
        {
            AudioCollection._instance.Play("ui_click");
            RefreshRank(true);

        }

        public void OnRefreshLastRanking()
        {
            AudioCollection._instance.Play("ui_click");
            RefreshRank(false);
        }

        private void RefreshSeasons()
        {
            var seasonData = ringsStaticModel.GetAllTowerSeasonModel();
            // Tier index for the player's current-season position, or -1; only that tier's widget
            // is built with the flag set.
            int newRankIndex = GetRewardIndex(seasonData);
            for (var i = 0; i < seasonData.Count; i++)
            {
                var data = seasonData[i];
                DailyRewardWidget item;
                Transform parentobject = rewardWidget.GetComponent<Transform>().parent;
                if (i >= listRewardWidget.Count)
                {
                    item = Instantiate(rewardWidget, parentobject);
                    listRewardWidget.Add(item);

                }
                else
                {
                    item = listRewardWidget[i];
                }

                var topHalfData = new SeasonDataWidgetData(data, assetProvider, i == newRankIndex);
                
                item.Initialize(topHalfData);
                item.Enable();
            }
        }

        /// <summary>
        /// A tier is tested by percent when its percent is nonzero and below the best percent so
        /// far. It matches when the player's percentile is at or under that percent. Otherwise, a
        /// nonzero position tier matches when the player's position is at or under it. The smallest
        /// match wins in each kind, and a position match beats a percent match. Example: position 3
        /// of 200 is 1.5 percent, so of percent tiers 10 and 5 the 5 tier is picked, unless a
        /// position tier of 10 exists, which is returned instead.
        /// </summary>
        private int GetRewardIndex(List<ArenaSeasonStaticModel> seasonData)
        {
            var model = (RingsGameDynamicModel) IdynamicModel;
            var position = model.tower_ranking.position;
            // -1 means the player is unranked, so no tier is flagged.
            if (position == -1) return -1;
            // Starting above 100 lets the first qualifying tier of 100 percent or less be
            // accepted.
            var percent = 101;
            var indexPercent = -1;
            var positionIndex = int.MaxValue;
            var positionNegIndex = -1;
            for (var i = 0; i < seasonData.Count; i++)
            {
                var data = seasonData[i];
                if (data.percent != 0 && data.percent < percent)
                {
                    if ((float)position * 100f / model.tower_ranking.total_elements <= data.percent)
                    {
                        percent = data.percent;
                        indexPercent = i;
                    }
                }
                else if (data.position != 0 && data.position < positionIndex && position <= data.position)
                {
                    positionIndex = data.position;
                    positionNegIndex = i;
                }
            }

            if (positionNegIndex != -1) return positionNegIndex;
            if (indexPercent != -1) return indexPercent;
            return -1;
        }
        
        protected override void BlockingMenu()
        {
        }

        protected override void UnBlockingMenu()
        {
        }
    }
}
