namespace Zaltanix.Core.Game.Utils.ExtensionMethods
{
	public static class ObjectExtensions
	{
		public static bool IsNull<T>(this T value) where T : class
		{
			return value == null;
		}
	}
}
