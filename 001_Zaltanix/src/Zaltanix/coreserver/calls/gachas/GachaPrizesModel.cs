namespace zaltanix.coreserver.calls.gachas
{
	/// <summary>
	/// One prize the server gave (a gacha spin, a battle's loot, an inbox message, a purchase): what it is (json: a
	/// resource, an item or ring template, a character or "fragment_" and a character), how many, of which gacha type
	/// (GachaType) and of which kind of thing (nativeType: resource, item, ring, character), and whether it is a
	/// highlighted one.
	/// </summary>
	public class GachaPrizesModel
	{
		public string Type;

		public string nativeType;

		public string json;

		public int value;

		public bool highlight;
	}
}
