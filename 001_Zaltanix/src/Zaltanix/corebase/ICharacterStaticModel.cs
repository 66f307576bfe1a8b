namespace zaltanix.corebase
{
	public interface ICharacterStaticModel
	{
	}
}
