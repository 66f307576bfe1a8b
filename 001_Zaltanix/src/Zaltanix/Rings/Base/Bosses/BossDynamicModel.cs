/*
 * Plain data record of one boss invocation: its id, who invoked it (name, avatar, id), and integer
 * start and end invocation values.
 */
using Newtonsoft.Json;

namespace Zaltanix.Rings.Base.Bosses
{
	public class BossDynamicModel
	{
		public string id;
		public string invoked_by;
		public string invoked_by_avatar;
		public string invoked_by_id;
		public int start_invocation;
		public int end_invocation;
	}
}
