namespace zaltanix.video
{
	// The video ad services, by the names the configuration lists them in; MaxServiceId marks a name not known.
	public enum EProvider
	{
		IronSource,
		MaxServiceId
	}
}
