using UnityEngine;

namespace Zaltanix.Core.Game.AssetsProviders
{
	// Gives the game's assets (sprites, textures, prefabs, particles, data assets) by their key.
	public interface IAssetProvider
	{
		// Never null: an asset that cannot be found is replaced by a blank one named by the key (warnIfMissing
		// says whether that is logged). cleanType says whether the asset stays loaded when the scene changes.
		T ProvideResourceByName<T>(string name, bool warnIfMissing = true, CleanType cleanType = CleanType.MENU) where T : Object;

		// Forgets the asset loaded under that key; the next request loads it again.
		void UnloadResource(string name);
	}
}
