namespace Zaltanix.Rings.RingsCharacter
{
	public enum CLASS_TYPE
	{
		NONE,
		BEHOLDER,
		BIRD,
		GOLEM,
		SLIME,
		LION,
		VALKYRIA,
		JUNGLER,
		INVENTOR,
		MINIBAT,
		MINIROBOT,
		ROCKY,
		PLANT,
		MINIDRAGON,
		FOXGUN,
		MONK,
		MUSHROOM,
		GEEK,
		PSYCHIC
	}
}
