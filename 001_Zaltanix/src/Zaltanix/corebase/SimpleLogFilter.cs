namespace zaltanix.corebase
{
	public class SimpleLogFilter : ILogFilter
	{
	}
}
