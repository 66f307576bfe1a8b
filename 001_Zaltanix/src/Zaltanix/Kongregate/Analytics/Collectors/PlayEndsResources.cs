/*
 * Holds one resource name and its integer amount as a plain value type set through the
 * constructor.
 */
namespace Zaltanix.Kongregate.Analytics.Collectors
{
    struct PlayEndsResources
    {
        public string resource;
        public int value;
        public PlayEndsResources(string resource, int value)
        {
            this.resource = resource;
            this.value = value;
        }
    }
}
