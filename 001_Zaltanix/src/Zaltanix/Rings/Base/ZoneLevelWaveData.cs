/*
 * Pairs a wave's character ids with their levels. The constructor keeps the given arrays, and the
 * properties return shallow copies, so edits to those copies do not reach the stored arrays.
 */
namespace Zaltanix.Rings.Base
{
    public class ZoneLevelWaveData
    {
        public string[] waveCharacters;
        public string[] waveLevels;

        public ZoneLevelWaveData(string[] waveCharacters, string[] waveLevels)
        {
            this.waveCharacters = waveCharacters;
            this.waveLevels = waveLevels;
        }

        public string[] WaveCharacters
        {
            get
            {
                return (string[])waveCharacters.Clone();
            }
        }

        public string[] WaveLevels
        {
            get
            {
                return ((string[])waveLevels.Clone());
            }
        }
    }
}
