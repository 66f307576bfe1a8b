namespace Zaltanix.Rings.Update
{
	// Something that advances by one step each battle turn.
	public interface ITurnUpdatable
	{
		void ExecuteTurn();
	}
}
