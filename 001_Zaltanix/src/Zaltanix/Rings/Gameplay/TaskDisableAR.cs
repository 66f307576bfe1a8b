namespace Zaltanix.Rings.Gameplay
{
	using zaltanix.ar;
	using zaltanix.taskmanager;
	using Zaltanix.Rings.Battle;
	using Zenject;
	using UnityEngine;

	/// <summary>
	/// Disables the AR engine if the battle is in AR mode.
	/// </summary>
	public class TaskDisableAR : Task
	{
		/// <summary>
		/// The battle manager.
		/// </summary>
		[Inject]
		BattleManager battleManager;

		/// <summary>
		/// The AR manager.
		/// </summary>
		[SerializeField]
		ARManager arManager;

		protected override void DoStart()
		{
			// arManager is needed only for AR battles, and the task completes in either case.
			if(battleManager.GetBattleConfig().isAR)
			{
				// Stop AR engine
				arManager.StopEngine();
			}
			Complete();
		}
	}
}
