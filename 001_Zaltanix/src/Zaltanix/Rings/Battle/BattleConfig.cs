/*
 * A mutable settings bag for one battle: its participants and waves, level and chapter identity,
 * speed, terrain, leaderboard changes and frame-rate figures. Several members are internal or have
 * internal setters, so only code in the same assembly can assign them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zaltanix.Rings.Battle
{
    public class BattleConfig
    {
        public List<string> realCharacters = new List<string>();

        public float battleSpeed = 1;
        public BattleType battleType;

        public bool testBattle;
        public string levelName;
        public bool isBoss;
        public bool isTower;

        public string chapterName;
        public string rivaId;
        public BattlePlayer localPlayer;
        public List<BattleWave> battleWaves;
        bool _automaticBattle;

        public bool automaticBattle
        {
            // An AR battle always reports automatic mode, whatever the stored flag says. The
            // setter still records its value, and that value is reported again once isAR is false.
            get { if (isAR) return true; else return _automaticBattle; }
            set
            {
                _automaticBattle = value;
            }
        }
        
        public string battleTerrain;
        public int preBattleElo;

        public bool isAR;

        public DateTime startTime;
        public int user_leaderboard_change;
        public int rival_leaderboard_change;
        public string BattleID { get; internal set; }
        internal int levelNumber;
        public int Energy { get; internal set; }

        public float AvgFps { get; internal set; }
        public float MinFps { get; internal set; }
    }
}
