namespace Zaltanix.Frameworks.MVC
{
	public interface IModel
	{
		string Id { get; set; }
	}
}
