namespace zaltanix.core.model.character
{
	public interface ICharacterStaticModel
	{
	}
}
