/*
 * Plain data holder for a character's fragment count, requirement and upgrade flags.
 */
namespace Zaltanix.Rings.UI
{
	public class FragmentsInfo
    {
		public int max;
		public int current;
		public bool canImprove;
		public bool disabled;
	}
}
