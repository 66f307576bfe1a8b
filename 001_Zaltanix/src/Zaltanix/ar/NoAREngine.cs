namespace zaltanix.ar
{
	// The AR engine of a device without augmented reality, as this host is: AR battles are not offered.
	public class NoAREngine : IAREngine
	{
		public bool IsSupported()
		{
			return false;
		}
	}
}
