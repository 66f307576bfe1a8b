/*
 * Shows, hides and times boss models on fixed island placeholders, and decides from server time
 * which bosses are currently summoned. Each placeholder is matched by id and moves through two
 * flags. The animated path (PrepareBossView, then ActivateView, then EnableBossView) sets ready
 * and then swaps it for active. The instant path (InstantiateBoss) sets active directly. A
 * once-a-second loop started in OnEnable hides island views whose summon has expired, and
 * InitializeBosses does the reverse at startup for bosses that are still summoned. FinishAnim
 * calls the stored finish callback four seconds after a view is enabled.
 */
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver.controllers;
using Zaltanix.Core.Game;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Base.Bosses;
using Zaltanix.Rings.Player;
using Zaltanix.Rings.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Zaltanix.Rings.UI
{
	public class BossIslandManager : MonoBehaviour
	{
		#region var

		[Inject] IGameStaticModel _gameStaticModel;

		/// <summary>
		/// Scene-configured slot for one boss. The id, anchor and camera point are serialized,
		/// while the runtime flags, the spawned view and the cached static info are not.
		/// </summary>
		[Serializable]
		public class BossPlaceHolder
		{
			public string id;
			public Transform transform;
			public Transform camPos;

			/// <summary>
			/// Either active or ready being true makes IsIslandBossActive report the island as
			/// taken.
			/// </summary>
			[NonSerialized] public bool active;
			[NonSerialized] public bool ready;
			[NonSerialized] public GameObject bossView;
			[NonSerialized] public BossSummonInfoModel bossSummonModel;
		}

		[Inject(Id = "localplayer")]
		IGameDynamicModel _iGameDynamicModel;

		/// <summary>
		/// These casts throw InvalidCastException if the injected models are not the Rings types.
		/// </summary>
		RingsGameStaticModel ringsStaticModel { get { return (RingsGameStaticModel)_gameStaticModel; } }

		RingsGameDynamicModel ringsDynamicModel { get { return (RingsGameDynamicModel)_iGameDynamicModel; } }

		[Inject] Zaltanix.Core.Game.AssetsProviders.IAssetProvider assetProvider;
		public List<BossPlaceHolder> bossPlaceHolders;

		public Zaltanix.Rings.Camera.BuildingPortraitCamera cam;

		/// <summary>
		/// A single slot that each PrepareForActivateIslandBoss call overwrites. FinishAnim reads
		/// it only when it fires, so it calls whichever callback was stored last.
		/// </summary>
		private Action finishCallback;

		#endregion
		#region BossActivation

		/// <summary>
		/// Returns early if the boss is already ready. Static info and the view are fetched or
		/// instantiated only when not cached, so repeated calls reuse them.
		/// </summary>
		private void PrepareBossView(BossPlaceHolder boss)
		{
			if (boss.ready) { return; }

			if (boss.bossSummonModel == null)
			{
				boss.bossSummonModel = ringsStaticModel.GetBossInfo(boss.id);
			}
			if (boss.bossSummonModel == null)
			{
				Debug.LogError("ERROR BOSSVIEWMODEL " + boss.id);
				return;
			}

			if (boss.bossView == null)
			{
				GameObject sd = assetProvider.ProvideResourceByName<GameObject>(boss.bossSummonModel.view_name);
				boss.bossView = GameObject.Instantiate(sd);
				boss.bossView.SetActive(true);
			}
			if (boss.bossView == null)
			{
				Debug.LogError("ERROR BOSSVIEW " + boss.id);
				return;
			}

			// Parents the view to the placeholder and zeroes its local pose, so the boss sits
			// exactly on the island anchor.
			boss.bossView.transform.SetParent(boss.transform);
			boss.bossView.transform.localPosition = Vector3.zero;
			boss.bossView.transform.localRotation = Quaternion.identity;

			boss.ready = true;
			boss.bossView.SetActive(true);
			var ctr = boss.bossView.GetComponent<BossIslandController>();

			if (ctr != null)
			{
				ctr.Initialize(boss.bossSummonModel.id_chapter, OnClickBoss);

				ctr.PlayAnimCharge();

				// Spawn runs for 2 s while ActivateView enables the boss after 2 × 0.5 = 1 s,
				// halfway through the growth.
				float time = 2;
				ctr.PlayAnimSpawn(time);
				StartCoroutine(ActivateView(boss, (time) * 0.5f));
			}
		}

		private void OnClickBoss(string _id)
        {
			// Opens the chapter menu only from the game menu while the camera is in its normal
			// state, so taps during camera moves or other menus are ignored. _id is the chapter id
			// given to the controller.
			bool enableMenu = MenuProvider.currentMenu.IsMenu(TYPE_MENU.GameMenuUI) && cam.GetCamStatus() == Camera.CameraRotationController.CAMERA_STATE.NORMAL;
			if (enableMenu)
			{
				var menu = MenuProvider.GetMenu<ChapterMenuUI>(TYPE_MENU.ChapterMenuUI);
				menu.Setup(_id);
				MenuProvider.GoNextMenu(menu);
			}
        }

		/// <summary>
		/// Switches a boss from ready to active, plays its appear animation and schedules the
		/// finish callback. It does nothing if the boss is already active.
		/// </summary>
		private void EnableBossView(BossPlaceHolder boss)
		{
			if (boss.active) { return; }

			if (boss.bossView == null)
			{
				Debug.LogError("ERROR BOSSVIEW " + boss.id);
				return;
			}
			boss.ready = false;
			boss.active = true;
			boss.bossView.SetActive(boss.active);
			var ctr = boss.bossView.GetComponent<BossIslandController>();

			if (ctr != null)
			{
				ctr.PlayAnimAppear();
			}

			StartCoroutine(FinishAnim());
		}

		/// <summary>
		/// Waits 4 s after enabling before notifying the caller, and skips the call when no
		/// callback was stored.
		/// </summary>
		private IEnumerator FinishAnim()
        {
			yield return new WaitForSeconds(4);
			if (finishCallback != null)
            {
				finishCallback();
            }
		}

		/// <summary>
		/// Hides an active boss view. Static info is looked up here, and if it is missing the
		/// method logs and returns before clearing active.
		/// </summary>
		private void DisableBossView(BossPlaceHolder boss)
		{
			if (!boss.active) { return; }

			if (boss.bossSummonModel == null)
			{
				boss.bossSummonModel = ringsStaticModel.GetBossInfo(boss.id);
			}
			if (boss.bossSummonModel == null)
			{
				Debug.LogError("ERROR BOSSVIEWMODEL " + boss.id);
				return;
			}

			if (boss.bossView == null)
			{
				Debug.LogError("ERROR BOSSVIEW " + boss.id);
				return;
			}
			boss.active = false;
			boss.bossView.SetActive(boss.active);
		}

		/// <summary>
		/// Only the first placeholder with a matching id is consulted, and an unknown id counts as
		/// not shown.
		/// </summary>
		private bool IsActiveIslandBossView(string id)
		{
			foreach (var boss in bossPlaceHolders)
			{
				if (boss.id.Equals(id)) { return boss.active; }
			}
			return false;
		}

		public bool IsReadyIslandBoss(string id)
		{
			foreach (var boss in bossPlaceHolders)
			{
				if (boss.id.Equals(id)) { return boss.ready; }
			}
			return false;
		}

		/// <summary>
		/// True while the boss is either waiting to appear (ready) or shown (active).
		/// </summary>
		public bool IsIslandBossActive(string id)
        {
			foreach (var boss in bossPlaceHolders)
			{
				if (boss.id.Equals(id)) { return boss.active || boss.ready; }
			}
			return false;
		}

		public Transform GetCamPosForBoss(string id)
        {
			foreach (var boss in bossPlaceHolders)
			{
				if (boss.id.Equals(id)) { return boss.camPos; }
			}
			return null;
		}

		public Transform GetBossPosForBoss(string id)
        {
			foreach (var boss in bossPlaceHolders)
			{
				if (boss.id.Equals(id)) { return boss.transform; }
			}
			return null;
		}

		/// <summary>
		/// Unlike the lookups, this acts on every placeholder with the id, not just the first.
		/// </summary>
		public void ActivateIslandBossWithoutAnim(string id)
		{
			foreach (var boss in bossPlaceHolders)
			{
				if (boss.id.Equals(id))
				{
					InstantiateBoss(boss);
				}
			}
		}

		public void DeactivateIslandBos(string id)
		{
			foreach (var boss in bossPlaceHolders)
			{
				if (boss.id.Equals(id)) { DisableBossView(boss); }
			}
		}

		/// <summary>
		/// The instant path used at startup: it skips the ready stage, marks the boss active at
		/// once and grows it in over 1 s without the charge or appear effects.
		/// </summary>
		private void InstantiateBoss(BossPlaceHolder boss)
		{
			if (boss.ready) { return; }

			if (boss.bossSummonModel == null)
			{
				boss.bossSummonModel = ringsStaticModel.GetBossInfo(boss.id);
			}
			if (boss.bossSummonModel == null)
			{
				Debug.LogError("ERROR BOSSVIEWMODEL " + boss.id);
				return;
			}

			if (boss.bossView == null)
			{
				GameObject sd = assetProvider.ProvideResourceByName<GameObject>(boss.bossSummonModel.view_name);
				boss.bossView = GameObject.Instantiate(sd);
				boss.bossView.SetActive(true);
			}
			if (boss.bossView == null)
			{
				Debug.LogError("ERROR BOSSVIEW " + boss.id);
				return;
			}

			boss.bossView.transform.SetParent(boss.transform);
			boss.bossView.transform.localPosition = Vector3.zero;
			boss.bossView.transform.localRotation = Quaternion.identity;

			boss.ready = false;
			boss.active = true;

			var ctr = boss.bossView.GetComponent<BossIslandController>();

			if (ctr != null)
			{
				ctr.Initialize(boss.bossSummonModel.id_chapter, OnClickBoss);

				ctr.PlayAnimSpawn(1f);
			}
		}

		/// <summary>
		/// Stores the finish callback and then starts the animated summon for each placeholder
		/// matching the id.
		/// </summary>
		public void PrepareForActivateIslandBoss(string id, Action _finishCallback)
        {
			finishCallback = _finishCallback;
			foreach (var boss in bossPlaceHolders)
			{
				if (boss.id.Equals(id))
				{
					PrepareBossView(boss);
				}
			}
		}

		/// <summary>
		/// Delays EnableBossView by _time seconds so the boss appears partway through its spawn
		/// growth.
		/// </summary>
		private IEnumerator ActivateView(BossPlaceHolder boss, float _time)
        {
			yield return new WaitForSeconds(_time);
			EnableBossView(boss);
		}

		public void ActivateIslandBoss(string id)
		{
			foreach (var boss in bossPlaceHolders)
			{
				if (boss.id.Equals(id))
				{
					EnableBossView(boss);
				}
			}
		}

		public void DeactivateIslandBoss(string id)
		{
			foreach (var boss in bossPlaceHolders)
			{
				if (boss.id.Equals(id)) { DisableBossView(boss); }
			}
		}
		#endregion
		#region Bosses

		[Inject] ServerTimeController _serverTime;
		private DateTime currentDate { get { return _serverTime.GetServerTime(); } }

		public void InitializeBosses()
		{
			GetBossesInfo();
		}

		public string GetBossIdByChapter(string _chapterID)
        {
			return ringsStaticModel.GetBossIdByChapter(_chapterID);
        }

		/// <summary>
		/// end_invocation is in seconds since the Unix epoch, so a value of 90 means epoch plus 90
		/// s. The boss counts as summoned while that moment is later than the server time, and a
		/// boss with no dynamic record is never active.
		/// </summary>
		public bool IsActiveBoss(string _id)
		{
			DateTime currentDate = _serverTime.GetServerTime();
			BossDynamicModel bossInfo = ringsDynamicModel.GetBoss(_id);

			if (bossInfo == null)
			{
				return false;
			}

			DateTime invocationDate = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
			invocationDate = invocationDate.AddSeconds(bossInfo.end_invocation);

			return invocationDate > currentDate;
		}

		/// <summary>
		/// Returns DateTime.MinValue when the player has no record for the boss, and otherwise the
		/// epoch-based end time.
		/// </summary>
		public DateTime GetFinishDate(string _id)
        {
			DateTime currentDate = _serverTime.GetServerTime();
			BossDynamicModel bossInfo = ringsDynamicModel.GetBoss(_id);

			if (bossInfo == null)
			{
				return DateTime.MinValue;
			}

			DateTime invocationDate = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
			invocationDate = invocationDate.AddSeconds(bossInfo.end_invocation);

			return invocationDate;
		}

		/// <summary>
		/// True only when the static info exists and the player holds at least amount_resource of
		/// id_resource.
		/// </summary>
		public bool HaveResources(string _id, UserController _userController)
		{
			BossSummonInfoModel bossInfo = ringsStaticModel.GetBossInfo(_id);

			if (bossInfo != null)
			{
				int resourceAmount = _userController.GetResourceAmount(bossInfo.id_resource);
				return resourceAmount >= bossInfo.amount_resource;
			}
			return false;
		}

		/// <summary>
		/// Startup sync: every boss summoned on the server but not yet shown is placed on its
		/// island without animation.
		/// </summary>
		private void GetBossesInfo()
		{
			foreach (var boss in ringsDynamicModel.Bosses)
			{
				if (IsActiveBoss(boss) && !IsActiveIslandBossView(boss))
				{
					ActivateIslandBossWithoutAnim(boss);
				}
			}
		}

		/// <summary>
		/// Reverse sync: every boss shown on an island whose summon has ended gets its view hidden.
		/// </summary>
		private void CheckAllBosses()
        {
			foreach (var boss in ringsDynamicModel.Bosses)
			{
				if (IsActiveIslandBossView(boss) && !IsActiveBoss(boss))
				{
					DeactivateIslandBos(boss);
				}
			}
		}

		/// <summary>
		/// StopAllCoroutines keeps re-enabling from stacking check loops, but it also cancels any
		/// pending ActivateView or FinishAnim on this component.
		/// </summary>
		private void OnEnable()
		{
			StopAllCoroutines();
			StartCoroutine(CheckBossesCountdown());
		}

		/// <summary>
		/// Runs until the component is disabled or its coroutines are stopped, checking once per
		/// second.
		/// </summary>
		private IEnumerator CheckBossesCountdown()
		{
			while (true)
			{
				CheckAllBosses();
				yield return new WaitForSeconds(1f);
			}
		}

		#endregion
	}
}
