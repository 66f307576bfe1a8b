/*
 * Static level group: the array of battle levels it contains.
 */
namespace Zaltanix.Rings.Battle
{
	public class LevelGroupStaticModel
	{
	    public BattleLevelStaticModel[] levels;
	}
}
