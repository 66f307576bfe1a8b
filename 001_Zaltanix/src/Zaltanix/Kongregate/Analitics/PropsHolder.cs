namespace Zaltanix.Kongregate.Analitics
{
	// Base of the classes that hold the fields of one Kongregate analytics event: each gives them, with their default
	// values, in its GetProps, keyed by the names of its *Fields enum; a collector then fills in the values.
	public abstract class PropsHolder
	{
	}
}
