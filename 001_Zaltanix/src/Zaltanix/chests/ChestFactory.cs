using zaltanix.corebase;
using Zenject;

namespace zaltanix.chests
{
	public class ChestFactory : Factory<ChestModel>
	{
	}
}
