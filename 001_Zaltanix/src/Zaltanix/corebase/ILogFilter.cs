namespace zaltanix.corebase
{
	// The log filter the kernel installer binds; SimpleLogFilter lets every log through.
	public interface ILogFilter
	{
	}
}
