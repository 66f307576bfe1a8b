/*
 * Enemy template id and level; the id field is excluded from JSON.
 */
using Newtonsoft.Json;

namespace Zaltanix.Rings.Battle
{
    public class BattleEnemyStaticModel
	{
		[JsonIgnore]
		public string id;
		public string templateId;
		public int level;
	}
}
