namespace zaltanix.gacha
{
	// The framework's gacha system. Rings launches its spins through CallSpinLaunch (SummonMenuUI) and reads the
	// prizes from the call, so nothing is asked of it here.
	public class GachaSpinSystem
	{
	}
}
