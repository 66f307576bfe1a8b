namespace zaltanix.buildings.records
{
	/// <summary>
	/// What the last building operation did: its result code, the resources it moved with their amounts (paid or
	/// given back), and the experience it gave.
	/// </summary>
	public class BuildingOperationRecord
	{
		public int errorCode;
		public haxe.root.Array resources;
		public haxe.root.Array amounts;
		public int xp;

		public BuildingOperationRecord(int errorCode, string[] resources, int[] amounts, int xp)
		{
			this.errorCode = errorCode;
			this.resources = new haxe.root.Array(resources);
			this.amounts = new haxe.root.Array(amounts);
			this.xp = xp;
		}
	}
}
