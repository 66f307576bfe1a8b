using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Zaltanix.Core.Game.AssetsProviders
{
	// Loads the assets from Resources by their key and keeps them until they are unloaded or their scene goes.
	// A data asset (ScriptableObject) may also come as a text file of the same key holding its fields in JSON.
	// What cannot be found is replaced by a blank asset of the asked type, named by the key.
	public class ResourcesAssetProvider : IAssetProvider
	{
		private const int PlaceholderSize = 64;

		private class LoadedAsset
		{
			public Object asset;
			public CleanType cleanType;
		}

		private readonly Dictionary<string, LoadedAsset> loaded = new Dictionary<string, LoadedAsset>();

		public ResourcesAssetProvider()
		{
			SceneManager.sceneUnloaded += OnSceneUnloaded;
		}

		public T ProvideResourceByName<T>(string name, bool warnIfMissing = true, CleanType cleanType = CleanType.MENU) where T : Object
		{
			string key = name ?? string.Empty;
			LoadedAsset entry;
			if (loaded.TryGetValue(key, out entry) && entry.asset is T && entry.asset != null)
			{
				return (T)entry.asset;
			}

			Object asset = Load(key, typeof(T));
			if (asset == null)
			{
				if (warnIfMissing)
				{
					Debug.LogWarning("AssetProvider: no " + typeof(T).Name + " '" + key + "', a blank one stands in");
				}
				asset = CreatePlaceholder(key, typeof(T));
			}
			loaded[key] = new LoadedAsset { asset = asset, cleanType = cleanType };
			return (T)asset;
		}

		public void UnloadResource(string name)
		{
			LoadedAsset entry;
			if (name == null || !loaded.TryGetValue(name, out entry))
			{
				return;
			}
			loaded.Remove(name);
			if (entry.asset != null && !(entry.asset is GameObject) && !(entry.asset is Component))
			{
				Resources.UnloadAsset(entry.asset);
			}
		}

		private Object Load(string key, Type type)
		{
			if (key.Length == 0)
			{
				return null;
			}
			Object asset = Resources.Load(key, type);
			if (asset == null && typeof(ScriptableObject).IsAssignableFrom(type))
			{
				TextAsset text = Resources.Load<TextAsset>(key);
				if (text != null)
				{
					ScriptableObject data = ScriptableObject.CreateInstance(type);
					JsonConvert.PopulateObject(text.text, data);
					data.name = key;
					asset = data;
				}
			}
			return asset;
		}

		private Object CreatePlaceholder(string key, Type type)
		{
			Object asset;
			if (type == typeof(Sprite))
			{
				asset = Sprite.Create(new Texture2D(PlaceholderSize, PlaceholderSize), new Rect(0, 0, PlaceholderSize, PlaceholderSize), new Vector2(0.5f, 0.5f));
			}
			else if (type.IsAssignableFrom(typeof(Texture2D)))
			{
				asset = new Texture2D(PlaceholderSize, PlaceholderSize);
			}
			else if (type == typeof(Material))
			{
				asset = new Material(Shader.Find("Standard"));
			}
			else if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				asset = ScriptableObject.CreateInstance(type);
			}
			else if (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type))
			{
				// a prefab: it belongs to no scene, the callers instantiate it
				using (EngineLoop.AssetScope())
				{
					GameObject prefab = new GameObject(key);
					asset = typeof(Component).IsAssignableFrom(type) ? (prefab.GetComponent(type) ?? prefab.AddComponent(type)) : (Object)prefab;
				}
			}
			else
			{
				asset = (Object)Activator.CreateInstance(type);
			}
			asset.name = key;
			return asset;
		}

		private void OnSceneUnloaded(Scene scene)
		{
			List<string> keys = loaded.Where(pair => pair.Value.cleanType == CleanType.MENU || pair.Value.cleanType == CleanType.HARD)
				.Select(pair => pair.Key).ToList();
			foreach (string key in keys)
			{
				UnloadResource(key);
			}
		}
	}
}
