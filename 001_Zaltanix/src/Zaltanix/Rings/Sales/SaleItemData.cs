/*
 * Json-mapped item entry in a sale. Its size text is parsed into a SizeType when read.
 */
using Zaltanix.Lang;
using Newtonsoft.Json;

namespace Zaltanix.Rings.Sales
{
    public class SaleItemData
    {
        public string id;
        public string icon;
        /// <summary>
        /// JsonProperty lets Json.NET fill this private field.
        /// </summary>
        [JsonProperty]
        private string size;
        public int quantity;
        public string translation_key;

        /// <summary>
        /// Parses the stored text again on every read.
        /// </summary>
        public SizeType Size => EnumBaseType.Parse<SizeType>(size);
    }
}
