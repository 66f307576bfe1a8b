/*
 * Bus message sent when a wave ends. It carries that wave's number and the total wave count.
 */
using System; using UnityEngine;
using zaltanix.resources;

namespace Zaltanix.Messaging
{
	public struct MessageWaveFinished : IMessageBusEvent
	{
        public int waveNumber;
        public int totalNumberOfWaves;

        public MessageWaveFinished(int _waveNumber, int _totalWaves)
		{
			waveNumber = _waveNumber;
			totalNumberOfWaves = _totalWaves;
		}
	}
}
