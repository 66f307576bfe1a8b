using Zaltanix.Messaging;

namespace Zaltanix.Rings.Gameplay
{
	// The additive battle scene has finished loading.
	public struct LoadBattleSceneComplete : IMessageBusEvent
	{
	}
}
