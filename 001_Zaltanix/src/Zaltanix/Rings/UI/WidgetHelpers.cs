/*
 * Static UI helpers that turn character, inventory and skill models into data and sprites for
 * widgets. Sprite lookups go through the shared static assetProvider field: the overloads that
 * take an IAssetProvider store it, call the matching single-argument getter, then clear it again,
 * so the single-argument getters only work while some caller has set the field. GetChars splits
 * the roster into sorted owned characters and a filtered list of unowned ones. CanTweakAnyChar and
 * CanInvokeAnyChar scan those lists with CanApplyAnyItem and GetCurrentFragments and stop at the
 * first character that qualifies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Gameplay.Skill;
using Zaltanix.Rings.RingsCharacter;
using UnityEngine;

namespace Zaltanix.Rings.UI
{

	public class WidgetHelpers
	{
		/// <summary>
		/// Shared by every sprite getter; it holds a provider only between the set and the reset
		/// done by the overloads that receive one.
		/// </summary>
		public static IAssetProvider assetProvider;
        /// <summary>
        /// allChars holds only characters the user does not own, after evolution filtering; myChars
        /// holds the owned ones.
        /// </summary>
        public struct AllCharsList
        {
			public List<CharRarityElement> allChars;
			public List<CharRarityElement> myChars;
		}

		/// <summary>
		/// success stays false when the id is empty or no static character matches it, and the
		/// other fields are then left at their defaults.
		/// </summary>
		public struct PresentChapter
        {
			public string description;
			public int rarity;
			public Sprite renderSprite;
			public Sprite elementSprite;
			public bool success;
		}

		/// <summary>
		/// Both colours are read from ConfigUI on every access rather than cached.
		/// </summary>
		public static Color activeColor
		{
			get{
				return ConfigUI.GetButtonActiveButton();
			}
		}

		public static Color desactiveColor
		{
			get{
				return ConfigUI.GetButtonDesactiveButton();
			}
		}

		/// <summary>
		/// The description fills two format slots: the chapter number and the character's localized
		/// name.
		/// </summary>
		public static PresentChapter GetPresentChapterData(string _id, string _keyZone, zaltanix.corebase.IGameStaticModel _gameStaticModel, IAssetProvider _assetProvider)
        {
			assetProvider = _assetProvider;

			PresentChapter _data = new PresentChapter();
			_data.success = false;

			// Returns before any lookup, with success false.
			if (string.IsNullOrEmpty(_id))
				return _data;

			// The cast assumes the game static model returns a RingsCharacterStaticModel for any
			// character id.
			RingsCharacterStaticModel charSM = (RingsCharacterStaticModel)_gameStaticModel.GetCharacter(_id);
			if(charSM != null)
            {
				// Strips the 7-character "CHAPTER" prefix, so a zone key of "CHAPTER3" yields "3";
				// any other key leaves the chapter slot empty.
				string _chapter = _keyZone.StartsWith("CHAPTER") ? _keyZone.Remove(0, 7) : string.Empty;
				_data.description = string.Format(LanguageWrapper.Get("BU_CHAR_PRESENT_POPUP_DESC", LanguageSheetType.BUILDER), _chapter, charSM.LocalizedName);
				
				_data.renderSprite = GetRenderSprite(charSM.view);
				_data.elementSprite = GetElementSprite(charSM.Element);
				_data.rarity = charSM.rarity;

				_data.success = true;
			}

			// Cleared so later single-argument sprite calls do not reuse this caller's provider.
			assetProvider = null;
			return _data;
        }

		/// <summary>
		/// _stats and _values are parallel arrays read by index; _values must be at least as long
		/// as _stats and every entry must parse as an int, or int.Parse throws. A repeated stat id
		/// makes Dictionary.Add throw ArgumentException.
		/// </summary>
		public static Dictionary<string, StatValue> GetStatsModifiers(string[] _stats, string[] _values)
		{
			Dictionary<string, StatValue> _statsModifiers = new Dictionary<string, StatValue>();
			for (int i = 0; i < _stats.Length; i++)
			{
				StatValue _value = new StatValue();
				_value.baseValue = 0;
				_value.currentValue = int.Parse(_values[i]);

				// Every modifier starts with baseValue 0, so the value the widget sees is only the
				// parsed offset.
				_statsModifiers.Add(_stats[i], _value);
			}
			return _statsModifiers;
		}
		/// <summary>
		/// Same as the string overload but takes the values already as ints, so only length and
		/// duplicate-key failures remain.
		/// </summary>
		public static Dictionary<string, StatValue> GetStatsModifiers(string[] _stats, int[] _values)
		{
			Dictionary<string, StatValue> _statsModifiers = new Dictionary<string, StatValue>();
			for (int i = 0; i < _stats.Length; i++)
			{
				StatValue _value = new StatValue();
				_value.baseValue = 0;
				_value.currentValue = _values[i];
				
				_statsModifiers.Add(_stats[i], _value);
			}
			return _statsModifiers;
		}

		/// <summary>
		/// True as soon as one owned character has a slot item that CanApplyAnyItem approves; false
		/// when the user owns no qualifying character.
		/// </summary>
		public static bool CanTweakAnyChar(IWarehouse<zaltanix.corebase.Inventory> _inventoryWarehouse, IWarehouse<RingsCharacterModel> characterWarehouse, RingsGameStaticModel _gameStaticModel, RingsGameDynamicModel _gameDynamicModel)
		{
			AllCharsList _charsData = GetChars(_gameStaticModel, characterWarehouse, _inventoryWarehouse, false);

			bool _result = false;
			// Only owned characters can take item upgrades, so myChars is scanned rather than
			// allChars.
			foreach (CharRarityElement _char in _charsData.myChars)
			{
				bool _canTweakAny = CanApplyAnyItem(_char.charModel, _inventoryWarehouse, _gameStaticModel, _gameDynamicModel);
				if (_canTweakAny)
				{
					_result = true;
					break;
				}
			}

			return _result;
		}

        /// <summary>
        /// Checks the unowned list only; every lookup passes a null dynamic model, so
        /// GetCurrentFragments judges invocation (FragmentsToInvoke and the invocation resource)
        /// rather than evolution.
        /// </summary>
        public static bool CanInvokeAnyChar(IWarehouse<zaltanix.corebase.Inventory> _inventoryWarehouse, IWarehouse<RingsCharacterModel> characterWarehouse, RingsGameStaticModel _gameStaticModel, RingsGameDynamicModel _gameDynamicModel, UserController _userController)
		{
			AllCharsList _charsData = GetChars(_gameStaticModel, characterWarehouse, _inventoryWarehouse, false);

			bool _result = false;
			for(int i = 0; i < _charsData.allChars.Count; i++)
			{
				// Without a UserController, canImprove can never become true here, because both
				// resource checks need it.
				FragmentsInfo _fragments = GetCurrentFragments(_charsData.allChars[i].staticModel, null, _inventoryWarehouse, _userController);
				if (_fragments.canImprove)
				{
					_result = _fragments.canImprove;
					break;
				}
			}

			return _result;
		}
       

		/// <summary>
		/// Owned characters are collected from the warehouse, then every static character id is
		/// checked and the unowned ones are kept. Both lists go through SortChars, and the unowned
		/// list is then cut down to one entry per evolution chain before it is returned as
		/// allChars.
		/// </summary>
		public static AllCharsList GetChars(RingsGameStaticModel ringsStaticModel, IWarehouse<RingsCharacterModel> characterWarehouse, IWarehouse<zaltanix.corebase.Inventory> inventoryWarehouse, bool _reverse)
        {
			AllCharsList _charListData = new AllCharsList();

			//Todos los personajes definidos en GameStatic
			List<string> _characters = ringsStaticModel.Characters.ToList();
			List<CharRarityElement> _activeList = new List<CharRarityElement>();
			List<CharRarityElement> _myCharsNotActive = new List<CharRarityElement>();
			List<CharRarityElement> _allActiveChars = new List<CharRarityElement>();

			var _activeTemplate = new List<string>();
			var _nonEvolution = new List<string>();

			//Personajes activos del usuario
			foreach (RingsCharacterModel _char in characterWarehouse)
			{
				// && binds tighter than ||, so a character is skipped when it is flagged as a test
				// character, or when both its element and its role are NONE.
				bool _testCharacter = _char.IsATestCharacter || _char.ElementType == ELEMENT_TYPE.NONE && _char.ROL == ROL_TYPE.NONE;

				if (!_testCharacter)
				{
					FragmentsInfo _fragments = GetCurrentFragments(_char, inventoryWarehouse);
					CharRarityElement _charRarityElement = new CharRarityElement(_char, (RingsCharacterStaticModel)_char.Template, inventoryWarehouse);

					_allActiveChars.Add(_charRarityElement);
					_activeTemplate.Add(_char.Id);

					// Owned characters whose prevolution_target is exactly "none" are recorded so
					// their ids are kept out of the unowned list later.
					if(!string.IsNullOrEmpty(_char.staticModel.prevolution_target) && _char.staticModel.prevolution_target.Equals(("none")))
                    {
						_nonEvolution.Add(_char.Id);
					}
				}
			}


			//Lista personajes no activos
			foreach (string _character in _characters)
			{


				// The cast assumes every id listed in Characters resolves to a
				// RingsCharacterStaticModel.
				RingsCharacterStaticModel _static = (RingsCharacterStaticModel)ringsStaticModel.GetCharacter(_character);
				bool _testCharacter = _static.IsTestCharacter || _static.Element == ELEMENT_TYPE.NONE && _static.ROL == ROL_TYPE.NONE;

				if (!_testCharacter)
				{
					// A character counts as unowned only if its static id never appeared among the
					// owned ids collected above.
					if (!_activeTemplate.Contains(_static.id))
					{
						FragmentsInfo _fragments = GetCurrentFragments(_static, null, inventoryWarehouse);
						CharRarityElement _charRarityElement = new CharRarityElement(null, _static, inventoryWarehouse);

						_myCharsNotActive.Add(_charRarityElement);
					}
				}
			}

			// Owned characters are ordered by rarity and, within a rarity, by level, highest
			// first.
			List<CharRarityElement> _myChars = SortChars(_allActiveChars, _reverse);
			// For unowned characters the final order is by fragments held, most first, which
			// replaces the rarity order.
			List<CharRarityElement> _charToShow = SortChars(_myCharsNotActive, _reverse, true);

			Dictionary<string, CharRarityElement> _activeListDictionary = new Dictionary<string, CharRarityElement>();

			List<string> oldChars = new List<string>();
			// The dictionary keeps the first element seen for each static id, in fragment-sorted
			// order, so later duplicates are dropped.
			for (int i = 0; i < _charToShow.Count; i++)
			{
				CharRarityElement rarityElement = _charToShow[i];
				if (!_activeListDictionary.ContainsKey(rarityElement.staticModel.id) && !_nonEvolution.Contains(rarityElement.staticModel.id))
				{
					_activeListDictionary.Add(rarityElement.staticModel.id, rarityElement);
					
					// Evolution targets are gathered so that any character some other entry
					// evolves into can be removed next.
					if(!string.IsNullOrEmpty(rarityElement.staticModel.evolution_target) && !rarityElement.staticModel.evolution_target.Equals("none"))			
                    {						
						oldChars.Add(rarityElement.staticModel.evolution_target);
					}


				}
			}

			Dictionary<string, CharRarityElement> newListActiveList = new Dictionary<string, CharRarityElement>();
			foreach (var _data in _activeListDictionary)
			{
				// This loop records the same targets a second time; oldChars is only tested for
				// membership, so the duplicates change nothing.
				if (!string.IsNullOrEmpty(_data.Value.staticModel.evolution_target) && !_data.Value.staticModel.evolution_target.Equals("none"))
				{
					oldChars.Add(_data.Value.staticModel.evolution_target);
				}
			}

			// An entry survives only if no other unowned entry evolves into it. Example: if A has
			// evolution_target B and neither is owned, A is kept and B is dropped, leaving the
			// earliest stage of each chain.
			foreach (var _data in _activeListDictionary)
			{
				bool _contains = false;
				foreach (var _old in oldChars)
				{
					if (_data.Key.Equals(_old))
					{
						_contains = true;
						break;
					}
				}

				if (newListActiveList.ContainsKey(_data.Key))
				{
					Debug.LogError("Ya contiene: " + _data.Key);
				}
				else { 
					if (!_contains)
					{
						newListActiveList.Add(_data.Key, _data.Value);					
					}
				}
			}

			// For each owned id, at most one remaining entry is removed: the first whose key
			// contains that id as a substring without being equal to it. Example: owned "hero"
			// removes "hero_2" but keeps "hero".
			foreach (var _char in _activeTemplate)
			{
				foreach (var _data in newListActiveList)
				{
					if (_data.Key.Contains(_char))
					{
						if (!_data.Key.Equals(_char))
						{
							// The break ends the scan of the dictionary right after the removal,
							// so the inner enumeration does not go on past a changed collection.
							newListActiveList.Remove(_data.Key);
							break;
						}

					}
				}
			}


			// The result follows the dictionary's enumeration order.
			List<CharRarityElement> _lastListChar = new List<CharRarityElement>();
			foreach (var _data in newListActiveList)
			{
				_lastListChar.Add(_data.Value);
			}

			_charListData.allChars = _lastListChar;
			_charListData.myChars = _myChars;

			return _charListData;
        }

		/// <summary>
		/// Characters are bucketed by rarity into five lists, and each bucket is sorted by level,
		/// highest first. Buckets are joined from rarity 1 up to 5, or from 5 down to 1 when
		/// _reverseSort is set. With sortByFragments the whole list is then re-sorted by fragments
		/// held, highest first.
		/// </summary>
		private static  List<CharRarityElement> SortChars(List<CharRarityElement> _list, bool _reverseSort = false, bool sortByFragments = false)
        {
			List<CharRarityElement>[] _arrayRarities = new List<CharRarityElement>[5];
			for (int j = 0; j < _arrayRarities.Length; j++)
			{
				_arrayRarities[j] = new List<CharRarityElement>();
			}

			for (int j = 0; j < _list.Count; j++)
			{
				// Rarity must be between 1 and 5; any other value indexes outside the bucket array
				// and throws.
				_arrayRarities[_list[j].staticModel.rarity - 1].Add(_list[j]);
			}

			List<CharRarityElement> _finalList = new List<CharRarityElement>();
			// Both branches sort each bucket the same way; only the order in which buckets are
			// appended differs.
			if (_reverseSort)
			{
				for (int j = _arrayRarities.Length - 1; j >= 0; j--)
				{
					_arrayRarities[j].Sort(
					delegate (CharRarityElement x, CharRarityElement y)
					{
						// Arguments are swapped to sort descending. Example: levels 3, 7 and 5
						// become 7, 5, 3.
						return y.level.CompareTo(x.level);						
					});
					
					_finalList.AddRange(_arrayRarities[j]);
				}
			}
			else
			{
				for (int j = 0; j < _arrayRarities.Length; j++)
				{
					_arrayRarities[j].Sort(
					delegate (CharRarityElement x, CharRarityElement y)
					{
						return y.level.CompareTo(x.level);						
					});

					_finalList.AddRange(_arrayRarities[j]);
				}
			}

			// List.Sort is not stable, so characters with equal fragment counts need not keep
			// their rarity and level order.
			if (sortByFragments)
			{
				_finalList.Sort(
					delegate (CharRarityElement x, CharRarityElement y) 
					{
						return y.infoFragments.current.CompareTo(x.infoFragments.current);
					});

			}

			return _finalList;

		}

		/// <summary>
		/// The slot index is the last position in SlotItems that matches the item id, and that
		/// index selects the entry in SlotLevels. Example: SlotItems ["a","b"] and item "b" give
		/// index 1, so SlotLevels[1] is returned.
		/// </summary>
		public static int GetMaxLevel(string _itemID, RingsCharacterModel _charModel, IWarehouse<zaltanix.corebase.Inventory> _inventoryWarehouse)
		{
			int _slotItem = -1;
			for (int k = 0; k < _charModel.staticModel.SlotItems.Length; k++)
			{
				if (_itemID.Equals(_charModel.staticModel.SlotItems[k]))
				{
					_slotItem = k;
				}
			}

			// An item with no matching slot keeps -1, which is clamped to 0 and so reads the first
			// slot's level.
			_slotItem = Mathf.Clamp(_slotItem, 0, _charModel.staticModel.SlotLevels.Length);

			return _charModel.staticModel.SlotLevels[_slotItem];

		}

        /// <summary>
        /// Three outcomes: an empty list when the character has no inventory ids, null when its
        /// first inventory id is not in the warehouse, otherwise the template id of each item in
        /// that inventory.
        /// </summary>
        public static List<string> GetItems(RingsCharacterModel _charModel, IWarehouse<zaltanix.corebase.Inventory> _inventoryWarehouse)
        {
            List<string> _itemsList = new List<string>();
            // Only the character's first inventory id is used.
            if (_charModel.InventoriesIDs.Length > 0)
            {
                string _charInventoryId = _charModel.InventoriesIDs[0];
                // mi inventario
                zaltanix.corebase.Inventory _myInventory = _inventoryWarehouse.Find(_charInventoryId);

                if (_myInventory != null)
                {
                    List<Item> _items = _myInventory.GetItems();
                    for (int i = 0; i < _items.Count; i++)
                    {
						_itemsList.Add(_items[i].TemplateId);
                    }
                }
                else
                {
                    _itemsList = null;
                }
            }
            return _itemsList;
         }

		//--------------------------------------------------------
		// Getters
		//--------------------------------------------------------

		public static MaterialAmount GetItemData(Item _resource, int _totalAmount)
		{
			// The owned quantity comes from the item itself; the cast narrows it to int.
			var resourceData = new MaterialAmount(_resource.TemplateId, _totalAmount, (int)_resource.Quantity, false, GetCraftingIcon(_resource.TemplateId), GetResourceRarityIcon(_resource.TemplateId));
			return resourceData;
		}

		public static MaterialAmount GetItemData(string _resource, int _totalAmount)
		{
			// Same as the Item overload, but the owned quantity is always 0.
			var resourceData = new MaterialAmount(_resource, _totalAmount, 0, false, GetCraftingIcon(_resource), GetResourceRarityIcon(_resource));
			return resourceData;
		}

		/// <summary>
		/// These single-argument getters read the static assetProvider, so a caller must have set
		/// it first or the call fails with a NullReferenceException.
		/// </summary>
		public static Sprite GetRoleSprite(string _role)
		{
			Sprite _role_sprite = assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconDefault(_role));
			return _role_sprite;
		}

		/// <summary>
		/// The resource name is built from the enum member's name.
		/// </summary>
		public static Sprite GetElementSprite(ELEMENT_TYPE _element)
		{
			Sprite _element_sprite = assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconDefault(_element.ToString()));
			return _element_sprite;
		}

        public static Sprite GetStarSprite(int _nStars)
		{
			Sprite _star_sprite = assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconStar(_nStars));
			return _star_sprite;
		}

		public static Sprite GetCharSprite(string _view)
		{
			string _path = ConfigResources.GetIconCharacter(_view, ConfigResources.TYPE_ICON.QUAD);
			Sprite sprite = assetProvider.ProvideResourceByName<Sprite>(_path);
			return sprite;
		}

		public static Sprite GetRenderSprite(string _view)
		{
			string _path = ConfigResources.GetIconCharacterRender(_view);
			Sprite sprite = assetProvider.ProvideResourceByName<Sprite>(_path);
			return sprite;
		}

		public static Sprite GetStatIcon(string _statID)
		{
			Sprite _role_sprite = assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconDefault(_statID));
			return _role_sprite;
		}

		public static Sprite GetFilterSprite()
		{
			return null;
		}
        
		/// <summary>
		/// Shared by GetItemData and by the provider-taking GetCraftingIcon overload.
		/// </summary>
		public static Sprite GetCraftingIcon(string _itemID)
        {
			string _path = ConfigResources.GetIconCrafting(_itemID);
			Sprite sprite = assetProvider.ProvideResourceByName<Sprite>(_path);
			return sprite;
		}

		public static Sprite GetResourceBigIcon(string _itemID)
		{
			string _path = ConfigResources.GetIconBigDefault(_itemID);
			Debug.LogError("idSprite "+ _path);
			Sprite sprite = assetProvider.ProvideResourceByName<Sprite>(_path);
			return sprite;
		}

		public static Sprite GetBuildingIcon(string _itemID)
        {
			string _path = ConfigResources.GetIconDefault(_itemID);
			Sprite sprite = assetProvider.ProvideResourceByName<Sprite>(_path);
			return sprite;
		}

		public static Sprite GetResourceRarityIcon(string _itemID)
		{
			string _path = ConfigResources.GetIconCraftingRarity(_itemID);
			Sprite sprite = assetProvider.ProvideResourceByName<Sprite>(_path);
			return sprite;
		}		

		/// <summary>
		/// A missing sprite is logged and null is still returned, so callers must handle null.
		/// </summary>
		public static Sprite GetDefaultIcon(string _itemID)
        {
			Sprite sprite = assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconDefault(_itemID));
			if (sprite == null)
				Debug.LogError("ICON NULL, ITEM: " + _itemID);

			return sprite;
		}

		public static Sprite GetDefaultBigIcon(string _itemID)
        {
			Sprite sprite = assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconBigDefault(_itemID));
			if (sprite == null)
				Debug.LogError("ICON BIG NULL, ITEM: " + _itemID);

			return sprite;
		}

		public static Sprite GetBackgroundShopIcon(string _itemID, ShopSectionWidgetData.SHOP_SECTION _type)
		{
			Sprite sprite = assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconShopBackground(_itemID, _type));
			if (sprite == null)
				Debug.LogError("ICON NULL, ITEM: " + _type);

			return sprite;
		}

		//--------------------------------------------------
		// Material crafting

		public static bool CanCraft(Item resource, zaltanix.corebase.Inventory playerInventory)
		{
			return CanCraft(resource.Template, playerInventory);
		}

		/// <summary>
		/// CraftingMaterials and CraftingAmount are parallel arrays. Every material must be in the
		/// inventory with at least the matching amount, and the first shortfall or missing material
		/// returns false. A template with no materials returns true.
		/// </summary>
		public static bool CanCraft(ItemStaticModel resourceStatic, zaltanix.corebase.Inventory playerInventory)
		{
			for (int i = 0; i < resourceStatic.CraftingMaterials.Length; ++i)
			{
				var id = resourceStatic.CraftingMaterials[i];
				Item craftItem = playerInventory.GetitemByTemplate(id);
				if (craftItem != null)
				{
					// Example: a material that needs 4 while the inventory holds 3 fails here.
					if (craftItem.Quantity < resourceStatic.CraftingAmount[i])
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Passes the character's template and data through as the static and dynamic models, so
		/// the evolution rules apply.
		/// </summary>
		public static FragmentsInfo GetCurrentFragments(RingsCharacterModel _charModel, IWarehouse<zaltanix.corebase.Inventory> _inventoryWarehouse, UserController _userController = null)
		{
			return GetCurrentFragments((RingsCharacterStaticModel)_charModel.Template, (RingsCharacterDynamicModel)_charModel.Data, _inventoryWarehouse, _userController);
		}
		
		/// <summary>
		/// With a dynamic model the result describes evolution: the requirement is
		/// EvolutionQuantity[0] and the resource is the evolution resource. Without one it
		/// describes invocation: the requirement is FragmentsToInvoke and the resource is the
		/// invocation resource. canImprove stays false unless a UserController is given.
		/// </summary>
		public static FragmentsInfo GetCurrentFragments(RingsCharacterStaticModel charStaticModel, RingsCharacterDynamicModel charDynamicModel,  IWarehouse<zaltanix.corebase.Inventory> _inventoryWarehouse, UserController _userController = null)
        {
			string _material_id;
			bool isDynamic = charDynamicModel != null ? true : false;

			bool _disabled = false;
			// disabled only marks a character whose evolution_target is exactly "none"; it does
			// not affect canImprove.
			if (!string.IsNullOrEmpty(charStaticModel.evolution_target) && charStaticModel.evolution_target.Equals("none"))
			{
				_disabled = true;
			}

			// The fragment item is the first evolution item when the list has any, otherwise
			// "fragment_" followed by the character id.
			if (charStaticModel.EvolutionItems != null && charStaticModel.EvolutionItems.Length > 0)
			{
				_material_id = charStaticModel.EvolutionItems[0];
			}
			else
			{
				_material_id = "fragment_" + charStaticModel.id;
			}

			// Example for invocation: FragmentsToInvoke 50 and 30 matching fragments in the
			// inventory give max 50 and current 30, so the fragment condition fails.
			int _maxFragments = isDynamic ? charStaticModel.EvolutionQuantity[0] : charStaticModel.FragmentsToInvoke;

			// The lookup happens outside the try block, so a missing "FRAGMENTS" inventory is not
			// caught here.
			Inventory _materialInv = _inventoryWarehouse.Find("FRAGMENTS");
			Item _materialItem = _materialInv.GetitemByTemplate(_material_id);

			long _currentFragments = 0;
			if (_materialItem != null)
			{
				_currentFragments = _materialItem.Quantity;
			}

			FragmentsInfo _fragments = new FragmentsInfo();
			// Quantity is long and is narrowed to int for the widget.
			_fragments.current = (int)_currentFragments;
			_fragments.max = (int)_maxFragments;
			

			bool _canImprove = false;

            // Index errors from empty requirement arrays, or failures in the resource lookup, end
            // up in the catch, which logs and leaves canImprove false.
            try
            {
				if (isDynamic)
                {
					// Inside this branch the dynamic model is already non-null, so this condition
					// only depends on whether a UserController was passed.
					bool _canEvolution = charDynamicModel != null && _userController != null ? true : false;
					if (_canEvolution)
                    {
						bool _isMaxFragments = _fragments.current >= _fragments.max;
						// Evolution needs the level to reach one below max_level. Example:
						// max_level 10 accepts level 9 or higher.
						bool _isMaxLevel = charDynamicModel.level >= charStaticModel.max_level - 1;
						// The condition holds when the required amount does not exceed what the
						// user has; if either array is null it is false.
						bool _isMaxResources = (charStaticModel.EvolutionAmount != null && charStaticModel.EvolutionResources != null && !(charStaticModel.EvolutionAmount[0] > _userController.GetResourceAmount(charStaticModel.EvolutionResources[0])));

						if (_isMaxFragments && _isMaxLevel && _isMaxResources)
						{
							_canImprove = true;
						}
					}
					else if (_userController != null)
                    {
						bool _isMaxFragments = _fragments.current >= _fragments.max;
						bool _isMaxResources = (charStaticModel.EvolutionAmount != null && charStaticModel.EvolutionResources != null && !(charStaticModel.EvolutionAmount[0] > _userController.GetResourceAmount(charStaticModel.EvolutionResources[0])));

						if (_isMaxFragments && _isMaxResources)
						{
							_canImprove = true;
						}
					}	
				}
                else
                {
					// Inside this branch the dynamic model is null, so this test is false and only
					// the check below can run.
					bool _canInvocation = charDynamicModel != null && _userController != null ? true : false;
					if (_canInvocation)
					{
						bool _isMaxFragments = _fragments.current >= _fragments.max;
						bool _isMaxLevel = charDynamicModel.level >= charStaticModel.max_level - 1;
						bool _isMaxResources = (charStaticModel.InvocationAmount != null && charStaticModel.InvocationResources != null && !(charStaticModel.InvocationAmount[0] > _userController.GetResourceAmount(charStaticModel.InvocationResources[0])));

						if (_isMaxFragments && _isMaxLevel && _isMaxResources)
						{
							_canImprove = true;
						}
					}
					else if (_userController != null)
					{
						// For invocation only the fragment count and the invocation resource
						// matter; level plays no part.
						bool _isMaxFragments = _fragments.current >= _fragments.max;
						bool _isMaxResources = (charStaticModel.InvocationAmount != null && charStaticModel.InvocationResources != null && !(charStaticModel.InvocationAmount[0] > _userController.GetResourceAmount(charStaticModel.InvocationResources[0])));

						if (_isMaxFragments && _isMaxResources)
						{
							_canImprove = true;
						}
					}
				}
				
			}
			catch (Exception)
            {
				// Any exception in the checks counts as unable to improve.
				Debug.LogError("Fallo al comprobar evolución");
				_canImprove = false;
			}
	

			_fragments.canImprove = _canImprove;
			_fragments.disabled = _disabled;

			return _fragments;
		}

		/// <summary>
		/// A skill is blocked only at level 0 when the first tier is not "TIER-0"; any higher level
		/// is never blocked. Example: level 0 with tiers ["TIER-1", ...] returns true.
		/// </summary>
		public static bool IsDynamicSkillBlocked(ModelFactory factory, SkillDynamicModel _dynamicSkill)
        {
			RingsSkillModel templateSkill = factory.GetSkillModel(_dynamicSkill.id);
			List<string> levelUpTiers = new List<string>(templateSkill.template.level_up_tiers);

			// The level is clamped into the tier list's index range, so levels beyond the last
			// tier read the last tier.
			int auxLvl = Mathf.Clamp(_dynamicSkill.level, 0, levelUpTiers.Count - 1);
			var tier = levelUpTiers[auxLvl];
			if (_dynamicSkill.level == 0 && !tier.Equals("TIER-0"))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Unlike the other getters, the icon type is chosen by the caller instead of being fixed
		/// to QUAD.
		/// </summary>
		public static Sprite GetCharacterIcon(string _view, IAssetProvider _assetProvider, ConfigResources.TYPE_ICON _type)
		{
			// Setting and then clearing the shared field limits this provider to this one call.
			assetProvider = _assetProvider; 
			string _path = ConfigResources.GetIconCharacter(_view, _type);
			Sprite sprite = assetProvider.ProvideResourceByName<Sprite>(_path);

			assetProvider = null; 
			return sprite;
		}

        /// <summary>
        /// This and the wrappers below follow the same pattern: set the shared provider, delegate
        /// to the single-argument getter, then clear it.
        /// </summary>
        public static Sprite GetCraftingIcon(string _itemID, IAssetProvider _assetProvider)
        {
			assetProvider = _assetProvider;
			Sprite sprite = GetCraftingIcon(_itemID);

			assetProvider = null;
			return sprite;
		}

		public static Sprite GetDefaultIcon(string _itemID, IAssetProvider _assetProvider)
		{
			assetProvider = _assetProvider;
			Sprite sprite = GetDefaultIcon(_itemID);

			assetProvider = null;
			return sprite;
		}

		public static Sprite GetDefaultBigIcon(string _itemID, IAssetProvider _assetProvider)
		{
			assetProvider = _assetProvider;
			Sprite sprite = GetDefaultBigIcon(_itemID);

			assetProvider = null; 
			return sprite;
		}

		public static Sprite GetShopBackground(string _itemID, ShopSectionWidgetData.SHOP_SECTION _type, IAssetProvider _assetProvider)
        {
			assetProvider = _assetProvider;
			Sprite sprite = GetBackgroundShopIcon(_itemID, _type);

			assetProvider = null; 
			return sprite;
		}

		/// <summary>
		/// Checks each item in the character's slot inventory. A slot counts when its item exists,
		/// is below the slot's max level, and, where its first crafting material has a recipe of
		/// its own, the CRAFTING inventory holds at least the required amount of that material. The
		/// result is true if any slot counts.
		/// </summary>
		public static bool CanApplyAnyItem(RingsCharacterModel _charModel, IWarehouse<zaltanix.corebase.Inventory> inventoryWarehouse, IGameStaticModel _gameStaticModel, IGameDynamicModel _gameDynamicModel)
		{
			// The main character's inventories are only checked for being non-empty before the
			// CRAFTING inventory is consulted.
			RingsCharacterDynamicModel _ringsDynamicModel = (RingsCharacterDynamicModel)_gameDynamicModel.GetMainCharacter();
			
			
			string _craftingMaterial = string.Empty;
			int _craftingAmount = 0;
			int _materialAmount = 0;
			string _materialID = string.Empty;
			zaltanix.corebase.Inventory _myInventory = null;

			// Assumes the character has at least one inventory id; an empty array throws here.
			string _charInventoryId = _charModel.InventoriesIDs[0];
			zaltanix.corebase.Inventory _slotsInventory = inventoryWarehouse.Find(_charInventoryId);

			// Placeholder value; each slot replaces it with GetMaxLevel's result.
			int _itemMaxLevel = 10;

			var listBool = new List<bool>();
			var _slotsItems = GetSlotItems(_charModel, inventoryWarehouse);
			// A null slot list, which GetSlotItems returns when the inventory is not found, gives
			// no iterations and so a false result.
			foreach(var _it in _slotsItems ?? new List<string>())
            {
				bool _canCraft = true;
				bool _hasItems = true;
				_itemMaxLevel = GetMaxLevel(_it, _charModel, inventoryWarehouse);

				// Looks in the character's own slot inventory, which the slot ids were read from.
				Item _item = _slotsInventory.GetitemByTemplate(_it);
				if (_item != null)
				{
					//Recurso requerido
					_craftingMaterial = _item.CraftingMaterials[0];
					// Only the first crafting material and its amount are considered for the
					// upgrade.
					_craftingAmount = _item.CraftingAmount[0];

					Item _itemCrafting = null;
					if (_ringsDynamicModel.inventories.Length > 0)
					{
						_myInventory = inventoryWarehouse.Find("CRAFTING");

						_itemCrafting = _myInventory.GetitemByTemplate(_craftingMaterial);
						if (_itemCrafting != null)
						{
							_materialAmount = _itemCrafting.Quantity;
							_materialID = _itemCrafting.TemplateId;

							//Si su material no tiene materiales, se omite
							if (_itemCrafting.CraftingMaterials != null && _itemCrafting.CraftingMaterials.Length > 0)
							{

								//Si el material necesario no tiene crafteo, no se puede hacer
								if (_itemCrafting.CraftingMaterials[0].Equals("none"))
								{
									_canCraft = false;
								}
								else
								{
									//Si no se puede craftear no se puede mejorar
									_canCraft = CanCraft(_itemCrafting, _myInventory);
								}

								// Example: a requirement of 3 with 5 owned passes; 6 owned passes;
								// 2 owned fails. When the material has no recipe list, _hasItems
								// stays true.
								_hasItems = _craftingAmount <= _materialAmount;
							}
						}
						else
						{
							//Recurso necesario no existe, mirar en template, aprox estático
							ItemStaticModel _resource = _gameStaticModel.GetItem(_item.CraftingMaterials[0]);
							// The material is not owned at all; if its static model has a recipe,
							// the slot cannot count.
							if (_resource != null)
							{
								_materialID = _resource.id;
								if (_resource.CraftingMaterials != null && _resource.CraftingMaterials.Length > 0)
								{
									//Si el material no se puede craftear, no se puede mejorar
									if (_resource.CraftingMaterials[0].Equals("none"))
									{
										_canCraft = false;
									}
									else
									{
										_canCraft = CanCraft(_resource, _myInventory);
									}

									_hasItems = false;
								}
							}
						}
					}
					
					// An item already at or above the slot's max level never counts, whatever
					// materials are owned.
					if (_item.Level >= _itemMaxLevel)
					{
						_hasItems = false;
					}
				}
                else
                {
					// A slot id with no matching item in the slot inventory never counts.
					_hasItems = false;
                }
				

				// One flag per slot, in slot order.
				listBool.Add(_hasItems);

			}

			// Any true flag makes the result true.
			bool _canTweak = false;
            foreach (bool _data in listBool)
            {
                if (_data)
                {
					_canTweak = _data;
                }
            }

			return _canTweak;
		}

		/// <summary>
		/// Same three outcomes as GetItems: an empty list when there are no inventory ids, null
		/// when the first inventory is not found, otherwise the template ids.
		/// </summary>
		private static List<string> GetSlotItems(RingsCharacterModel characterModel, IWarehouse<zaltanix.corebase.Inventory> inventoryWarehouse)
        {
			List<string> _itemsList = new List<string>();
			zaltanix.corebase.Inventory _slotsInventory = null;
			// Only the first inventory id is read.
			if (characterModel.InventoriesIDs.Length > 0)
			{
				string _charInventoryId = characterModel.InventoriesIDs[0];

				//plantilla inventario

				_slotsInventory = inventoryWarehouse.Find(_charInventoryId);
				if (_slotsInventory != null)
				{
					_itemsList = new List<string>();

					List<Item> _items = _slotsInventory.GetItems();
					for (int i = 0; i < _items.Count; i++)
					{
						_itemsList.Add(_items[i].TemplateId);
					}
				}
				else
				{
					_itemsList = null;
				}
			}

			return _itemsList;
         }

		/// <summary>
		/// Tries the default icon first; if it is missing, falls back to a character icon for
		/// fragment ids or to the crafting icon for anything else.
		/// </summary>
		public static Sprite GetResourceSprite(string _resourceId, IAssetProvider _assetProvider)
		{
			assetProvider = _assetProvider;
			//Load Sprites
			Sprite sprite = assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconDefault(_resourceId));
			if(sprite == null)
            {
				string _path = string.Empty;
				// Example: "fragment_hero" loses its 9-character prefix, giving "hero", which is
				// loaded as a HEXAGON character icon.
				if (_resourceId.StartsWith("fragment_"))
				{
					string _charID = _resourceId.Remove(0, 9);
					_path = ConfigResources.GetIconCharacter(_charID, ConfigResources.TYPE_ICON.HEXAGON);
				}
				else
				{
					_path = ConfigResources.GetIconCrafting(_resourceId);
                }

				// A failed fallback is only logged, so null can still be returned.
				sprite = assetProvider.ProvideResourceByName<Sprite>(_path);
				if(sprite == null)
                {
					Debug.Log("No se encuentra -->" + _path);
                }
			}

			// Cleared on every path, since this method has no early return.
			assetProvider = null;
			return sprite;
		}

		/// <summary>
		/// Same set, call and clear pattern as the other provider-taking wrappers.
		/// </summary>
		public static Sprite GetStatIcon(string _statID, IAssetProvider _assetProvider)
		{
			assetProvider = _assetProvider;
			Sprite sprite = GetStatIcon(_statID);
			assetProvider = null;
			return sprite;
		}
	}
}
