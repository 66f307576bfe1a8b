/*
 * Static level area: an id plus its array of level groups.
 */
namespace Zaltanix.Rings.Battle
{
	public class LevelAreaStaticModel
	{
	    public string id;
        public LevelGroupStaticModel[] groups;
    }
}
