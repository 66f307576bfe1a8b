namespace zaltanix.corebase
{
	/// <summary>
	/// A category of items (the slots of an inventory take items of given categories). The game declares its
	/// categories as static instances; two categories of the same name are the same.
	/// </summary>
	public class ItemCategory
	{
		private readonly string name;

		public ItemCategory(string name)
		{
			this.name = name;
		}

		public override bool Equals(object obj)
		{
			ItemCategory other = obj as ItemCategory;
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
