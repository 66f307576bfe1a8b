using zaltanix.corebase.user;
using Zenject;

namespace Zaltanix.Core.Game.Funnel
{
	/// <summary>
	/// Tells the funnel (the group of players the offers are tried on) the local player is in.
	/// </summary>
	public class FunnelSystem
	{
		[Inject(Id = "localplayer")]
		private UserModel userModel;

		public string FunnelId
		{
			get { return "FUNNEL_" + userModel.funnel; }
		}
	}
}
