namespace zaltanix.corebase
{
	/// <summary>
	/// The type of an item. The game declares its types as static instances; two types of the same name are the same.
	/// </summary>
	public class ItemType
	{
		private readonly string name;

		public ItemType(string name)
		{
			this.name = name;
		}

		public override bool Equals(object obj)
		{
			ItemType other = obj as ItemType;
			return other != null && other.name == name;
		}

		public override int GetHashCode()
		{
			return name == null ? 0 : name.GetHashCode();
		}

		public override string ToString()
		{
			return name;
		}
	}
}
