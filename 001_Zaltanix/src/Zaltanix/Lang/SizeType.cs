namespace Zaltanix.Lang
{
	// The size of a sale item (SaleItemData.Size), a typed enum read by EnumBaseType.
	public class SizeType
	{
		public static readonly SizeType BIG = new SizeType("BIG");
		public static readonly SizeType SMALL = new SizeType("SMALL");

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
