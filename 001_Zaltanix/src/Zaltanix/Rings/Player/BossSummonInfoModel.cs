/*
 * Holds data only: an id, a resource id and amount, active minutes, a chapter id and a view name.
 */
namespace Zaltanix.Rings.Player {

    public class BossSummonInfoModel 
    {
        public string id;
        public string id_resource;
        public int amount_resource;
        public int minutes_active;
        public string id_chapter;
        public string view_name;
    }
}
