/*
 * Shows a character's stats in a pool of stat widgets and puts CRIT and CRIT_DMG after all other
 * stats. AllStatsWidgetHelper turns either a live character model's stats or a static model's stat
 * list into a dictionary keyed by stat type name. Refresh walks that dictionary to fill widgets in
 * order and then disables the unused ones.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Zaltanix.RPG.Stats;
using System.Linq;
using Zaltanix.Core.Game.AssetsProviders;
using UnityEngine.UI;
using TMPro;

namespace Zaltanix.Rings.UI {
	
	public class AllStatsWidget : BaseWidget {
		
		const string CRIT_LABEL = "CRIT";
		const string CRIT_DMG_LABEL = "CRIT_DMG";

		public GridLayoutGroup grid;
		public List<StatWidget> statWidgets;
		public TMP_Text titleLabel;

		AllStatsWidgetData data
		{ 
			get { return (AllStatsWidgetData)baseData; }
			set { baseData = value; }
		}

		public override void Initialize (BaseWidgetData _data)
		{
			base.Initialize (_data);
			Refresh ();
		}

		public override void Refresh ()
		{
			int k = 0;
			titleLabel.text = LanguageWrapper.Get ("BU_ONECHAR_MENU_TITLE_STATS", LanguageSheetType.BUILDER);
			// The first pass fills the other stats with the flag true, and the crit pair follows
			// with false. Example: ATK, CRIT, DEF and CRIT_DMG with five widgets give ATK and DEF
			// in dictionary order, then CRIT, then CRIT_DMG, and the fifth widget is disabled.
			foreach (KeyValuePair<string, StatValue> entry in data.stats) {
				if (!entry.Key.Equals (CRIT_LABEL) && !entry.Key.Equals (CRIT_DMG_LABEL) && k < statWidgets.Count) {
					StatWidgetData dataModel = StatWidgetHelper.GetData (data.assetProvider, entry.Key, entry.Value, true);
					statWidgets [k].Initialize (dataModel);
					k++;
				}
			}

			// Each crit entry is added only if it exists and a widget is still free.
			if (data.stats.ContainsKey (CRIT_LABEL) && k < statWidgets.Count) {
				StatWidgetData dataModel1 = StatWidgetHelper.GetData (data.assetProvider, CRIT_LABEL, data.stats [CRIT_LABEL], false);
				statWidgets [k].Initialize (dataModel1);
				k++;
			}

			if (data.stats.ContainsKey (CRIT_DMG_LABEL) && k < statWidgets.Count) {
				StatWidgetData dataModel2 = StatWidgetHelper.GetData (data.assetProvider, CRIT_DMG_LABEL, data.stats [CRIT_DMG_LABEL], false);
				statWidgets [k].Initialize (dataModel2);
				k++;
			}

			for (int i = k; i < statWidgets.Count; ++i) {
				statWidgets [i].Disable ();
			}
		}

		public override void FreeResources ()
		{
			base.FreeResources ();
		}

		protected override void BlockingWidget ()
		{
		}

		protected override void UnBlockingWidget ()
		{
		}
	}

	public class AllStatsWidgetData : BaseWidgetData {
		public Dictionary<string, StatValue> stats;
		public IAssetProvider assetProvider;

		public AllStatsWidgetData(Dictionary<string, StatValue> _stats, IAssetProvider _assetProvider)
		{
			this.stats = _stats;
			this.assetProvider = _assetProvider;
		}
	}

	public class AllStatsWidgetHelper {
		public static AllStatsWidgetData GetData (IAssetProvider _assetProvider, Zaltanix.Rings.RingsCharacter.RingsCharacterModel _model)
		{
			// The shared static provider is set during the conversion and cleared before
			// returning.
			WidgetHelpers.assetProvider = _assetProvider;
			List<IStat> stats = _model.GetStats ();

			Dictionary<string, StatValue> normalStats = new Dictionary<string, StatValue> ();

			foreach (IStat item in stats) {
				// StatValue is a struct, so each dictionary entry holds its own copy of the two
				// values.
				StatValue value;
				value.baseValue = item.GetBaseValue ();
				value.currentValue = item.GetCurrentValue ();
				// Add throws if two stats report the same type.
				normalStats.Add (item.Type.ToString (), value);
			}

			WidgetHelpers.assetProvider = null;

			AllStatsWidgetData data = new AllStatsWidgetData (normalStats, _assetProvider);

			return data;
		}

		public static AllStatsWidgetData GetData (IAssetProvider _assetProvider, Zaltanix.Rings.RingsCharacter.RingsCharacterStaticModel _model)
		{
			// Same result shape as the overload above, but read from the static model's stat list
			// instead of live IStat objects.
			WidgetHelpers.assetProvider = _assetProvider;
			List<Zaltanix.Rings.RingsCharacter.RingsCharacterStaticModel.FakeStat> stats = _model.GetStaticStats ();

			Dictionary<string, StatValue> normalStats = new Dictionary<string, StatValue> ();

			foreach (Zaltanix.Rings.RingsCharacter.RingsCharacterStaticModel.FakeStat item in stats) {
				StatValue value;
				value.baseValue = item.baseValue;
				value.currentValue = item.currentValue;
				normalStats.Add (item.type.ToString (), value);
			}

			WidgetHelpers.assetProvider = null;

			AllStatsWidgetData data = new AllStatsWidgetData (normalStats, _assetProvider);

			return data;
		}
	}
}
