namespace zaltanix.ar
{
	// The device's augmented reality (surface tracking for AR battles).
	public interface IAREngine
	{
		bool IsSupported();
	}
}
