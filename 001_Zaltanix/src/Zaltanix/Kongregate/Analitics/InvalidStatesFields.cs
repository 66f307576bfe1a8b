namespace Zaltanix.Kongregate.Analitics
{
	// The field names of the InvalidStates event (their default values are in InvalidStates.GetProps).
	public enum InvalidStatesFields
	{
		reason
	}
}
