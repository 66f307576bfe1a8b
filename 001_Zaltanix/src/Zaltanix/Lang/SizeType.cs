namespace Zaltanix.Lang
{
	// The size of a sale item (SaleItemData.Size), a typed enum read by EnumBaseType.
	public class SizeType
	{
		private readonly string name;

		public SizeType(string name)
		{
			this.name = name;
		}

		public override string ToString()
		{
			return name;
		}
	}
}
