/*
 * Describes one zone level: loot, cost, reward lists, boss flag, experience multiplier and up to
 * five waves, each stored as a characters array paired with a levels array.
 */
using System;
using System.Collections.Generic;
namespace Zaltanix.Rings.Base
{
    public class ZoneLevelModel
    {
        public string id;
        public int level_number;  //solo para debugar
		public string loot;
        public int waves;
        public string[] wave1_characters;
        public string[] wave1_levels;
        public string[] wave2_characters;
        public string[] wave2_levels;
        public string[] wave3_characters;
        public string[] wave3_levels;
        public string[] wave4_characters;
        public string[] wave4_levels;
        public string[] wave5_characters;
        public string[] wave5_levels;
        public string[] reward_characters;
        public string[] reward_items;
        public bool is_boss;
		public int cost;
        public float experience_multiplier;

        /// <summary>
        /// Builds the wave list in order 1 to 5, so wave numbers match list positions only while no
        /// earlier wave is skipped. The count comes from the arrays, not from the waves field.
        /// </summary>
        public List<ZoneLevelWaveData> GetWavesData()
        {
            List<ZoneLevelWaveData> list = new List<ZoneLevelWaveData>();

            TryAddZoneLevelWaveData(list, this.wave1_characters, this.wave1_levels);
            TryAddZoneLevelWaveData(list, this.wave2_characters, this.wave2_levels);
            TryAddZoneLevelWaveData(list, this.wave3_characters, this.wave3_levels);
            TryAddZoneLevelWaveData(list, this.wave4_characters, this.wave4_levels);
            TryAddZoneLevelWaveData(list, this.wave5_characters, this.wave5_levels);

            return list;
        }

        /// <summary>
        /// Skips a wave whose first character entry contains "none" as a substring, such as "none"
        /// or "none_2". The arrays are stored as they are, not copied.
        /// </summary>
        public void TryAddZoneLevelWaveData(List<ZoneLevelWaveData> list, string[] waveCharacters, string[] waveLevels)
        {
            if (!waveCharacters[0].Contains("none")) 
            {
                list.Add(new ZoneLevelWaveData(waveCharacters, waveLevels));
            }
        }
    }
}
