/*
 * Builds the button data for one character's evolve-or-invoke action. A non-null dynamic character
 * model selects the evolve path, and a null one selects invoke, which takes the id from the static
 * model. The chosen path picks the first resource and amount from the static model's evolution or
 * invocation lists, the matching callback and the button's localization key, and wraps them in an
 * EvolveData.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Characters;
using Zaltanix.Rings.RingsCharacter;
using System;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.Rings.UI
{
    /// <summary>
    /// Pairs the resource widget data for the action button with the localization key of its label.
    /// </summary>
    public class EvolveData
    {
        public ResourceWidgetData resourceData;
        public string keyButton;
    }

    public class OneCharMenuHelper
    {
        public static EvolveData GetData(IAssetProvider _assetProvider, CharacterSystem charSystem, RingsCharacterModel _charModel, RingsCharacterStaticModel _staticModel, Action<string> _onEvolveCallback, Action<string> _onInvokeCallback)
        {
            // The static provider on WidgetHelpers is assigned here and reset to null before
            // returning, so it is set only for the span of this call, which includes the
            // GetDefaultIcon lookup.
            WidgetHelpers.assetProvider = _assetProvider;
            // The evolve or invoke choice depends only on whether _charModel is null. _staticModel
            // is read on both paths, so it must not be null.
            bool isEvolve = _charModel != null;

            string _charModelId = isEvolve ? _charModel.Id : _staticModel.id;
            int level = isEvolve ? _charModel.Level + 1 : 0;
            string nameEvolveInvokeButton = isEvolve ? "BU_CRAFT_EVOLVE_BUTTON" : "BU_CRAFT_INVOKE_BUTTON";
            string nameEvolveInvokeSubtitle = isEvolve ? "BU_CRAFT_CANT_EVOLVE" : "BU_CRAFT_CANT_INVOKE";
            bool cantEvolveInvoke = isEvolve ? (charSystem.CanEvolveCharacter(_charModelId) != zaltanix.ErrorCodes.CharacterNone) : (charSystem.CanInvoke(_charModelId) != zaltanix.ErrorCodes.CharacterNone);
            // Only index 0 of each list is used, so an empty list throws IndexOutOfRangeException.
            string resource = isEvolve ? _staticModel.EvolutionResources[0] : _staticModel.InvocationResources[0];
            int amount = isEvolve ? _staticModel.EvolutionAmount[0] : _staticModel.InvocationAmount[0];
            Action<string> onClickCallback = isEvolve ? _onEvolveCallback : _onInvokeCallback;

            // The character id is passed as sFunction, so a click hands that id to the chosen
            // string callback.
            ResourceWidgetData data = new ResourceWidgetData(WidgetHelpers.GetDefaultIcon(resource), amount, _charModelId, onClickCallback);
            var evolveData = new EvolveData();
            evolveData.resourceData = data;
            evolveData.keyButton = nameEvolveInvokeButton;

            WidgetHelpers.assetProvider = null;

            return evolveData;
        }
    }
}
