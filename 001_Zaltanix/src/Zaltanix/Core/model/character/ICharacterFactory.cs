namespace zaltanix.core.model.character
{
	public interface ICharacterFactory<TCharacter, TStaticModel, TDynamicModel>
	{
		TCharacter Create(TStaticModel template, TDynamicModel dynamicModel);
	}
}
