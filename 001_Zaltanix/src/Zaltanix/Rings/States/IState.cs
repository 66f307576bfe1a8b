namespace Zaltanix.Rings.States
{
	public interface IState
	{
		void Enter();
		void Exit();
	}
}
