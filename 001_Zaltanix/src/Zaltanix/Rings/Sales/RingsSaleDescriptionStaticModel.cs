/*
 * Json-mapped static description of a sale: text keys, item entries, and the popup type to show.
 */
using zaltanix.corebase;

namespace Zaltanix.Rings.Sales
{
    public class RingsSaleDescriptionStaticModel
    {
        public string id;
        public string title_key;
        public string subtitle_key;
        public string[] item_data;
        public string bubble_key;
        public string discount_amount_key;
        public string popup_type;
    }
}
