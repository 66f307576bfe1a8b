/*
 * One zone's data; easy, medium and hard list the zone level ids for each difficulty.
 */
namespace Zaltanix.Rings.Base
{
    public class ZoneModel
    {
        public string id;
        public string battle_scene;
        public string present_id;
        public string[] easy;
        public string[] medium;
        public string[] hard;
    }

}
