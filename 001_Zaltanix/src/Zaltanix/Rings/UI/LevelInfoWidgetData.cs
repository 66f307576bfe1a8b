using System;
using zaltanix.coreserver.controllers;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.Rings.Base;

namespace Zaltanix.Rings.UI
{
	// A campaign level where an item can be found: which level it is, whether the player has reached it, and what
	// pressing it does. levelInfo is null when the key names no level of the campaign.
	public class LevelInfoWidgetData : BaseWidgetData
	{
		public string keyLevel;
		public ConfigGeneral.LevelInfo levelInfo;
		public bool unlocked;
		public IAssetProvider assetProvider;
		public Action<string> clickCallback;

		public LevelInfoWidgetData(string _keyLevel, RingsGameDynamicModel _dynamicModel, ServerTimeController _serverTime,
			IAssetProvider _assetProvider, RingsGameStaticModel _staticModel, Action<string> _clickCallback)
		{
			keyLevel = _keyLevel;
			assetProvider = _assetProvider;
			clickCallback = _clickCallback;
			if (!_staticModel.GetZoneLevelModelKeys().Contains(_keyLevel))
				return;
			levelInfo = ConfigGeneral.GetLevelInfo(_keyLevel);
			if (levelInfo == null)
				return;
			ProgressDynamicModel progress = _dynamicModel.GetProgressByTemplateId(levelInfo.chapterKey + "_" + levelInfo.difficult);
			unlocked = progress != null && progress.currentLevel + 1 >= levelInfo.level;
		}
	}
}
