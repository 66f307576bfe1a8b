namespace Zaltanix.Rings.Gameplay
{
	using zaltanix.taskmanager;
	using Zaltanix.Rings.Gameplay.Skill;
	using Zenject;
	/// <summary>
	/// This Task dispose the Skill Manager. (it's not a mistake)
	/// </summary>
	public class TaskFreeSkillManager : Task
	{
		[Inject]
		SkillManager skillManager;

		protected override void DoStart ()
		{
			// Dispose only unsubscribes from wave messages and leaves the queues intact.
			skillManager.Dispose();
			
			Complete ();
		}
	}
}
