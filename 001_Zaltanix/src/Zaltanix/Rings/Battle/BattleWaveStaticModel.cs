/*
 * Static data for one battle wave: which terrain section it uses, its list of enemies (starts
 * empty), and a boss index that defaults to -1.
 */
using System.Collections.Generic;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Rings.UI;
using DG.Tweening;
using DoozyUI;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.Battle
{
	public class BattleWaveStaticModel
	{
		public int battleTerrainSection = 0;
		public List<BattleEnemyStaticModel> enemies = new List<BattleEnemyStaticModel>();
		public int bossIndex = -1;
	}
}
