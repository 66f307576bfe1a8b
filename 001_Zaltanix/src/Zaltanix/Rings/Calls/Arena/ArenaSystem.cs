/*
 * Drives the arena flow against the server: storing the player's defense team, refreshing rivals,
 * and preparing, starting and ending arena battles. Each public method builds one request through
 * the injected call factory, fills in its parameters and sends it. It then turns the request's
 * success or failure callback into a result for its own caller. SetDefense is the only method that
 * keeps state here: it rewrites the local player's defense list at once and tracks the request in
 * a status field that callers can poll. EndBattle also reads characters from the warehouse and
 * records a finished-battle analytics event.
 */
using System;
using System.Collections.Generic;
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using Zaltanix.Rings.RingsCharacter;
using zaltanix;
using zaltanix.corebase;
using zaltanix.coreserver.calls;
using Zaltanix.Rings.Base;
using Zenject;
using UnityEngine;
using Zaltanix.Kongregate.Analytics.Collectors;
using Zaltanix.Rings.Battle;
using zaltanix.coreserver.calls.gachas;
using Zaltanix.Core.Game.Base.Warehouses;

namespace Zaltanix.Rings.Calls.Arena
{
	public class ArenaSystem {
        /// <summary>
        /// Progress of the last SetDefense request; it stays NONE until the first one is sent.
        /// </summary>
        public enum ArenaSystemStatus
        {
            NONE,
            CALLING_SET_DEFENSE,
            SET_DEFENSE_OK,
            SET_DEFENSE_FAIL
        }

        /// <summary>
        /// Written only by SetDefense and its two callbacks, so it describes the most recent
        /// defense request and nothing else.
        /// </summary>
        protected ArenaSystemStatus callStatus;

        public ArenaSystemStatus Status
        {
            get
            {
                return callStatus;
            }
        }

        [Inject]
        CallFactory _callFactory;
        [Inject]
        protected IMessageBusGlobalSubscriber _messageBus;

        [Inject(Id = "localplayer")]
        protected RingsUserModel player;
        [Inject(Id = "localplayer")]
        protected RingsGameDynamicModel _gameDynamicModel;
        [Inject]
        PlayEndsCollector playerEndsCollector;

        [Inject]
        IWarehouse<RingsCharacterModel> characterWarehouse;

        /// <summary>
        /// Returns the model's own list, not a copy, so any change made by the caller lands in the
        /// player's arena defense.
        /// </summary>
        public List<ArenaRivalCharacter> GetDefense()
        {
            return player.arena_defense.characters;
        }

        /// <summary>
        /// True once the defense holds at least one character; SetDefense fills it before the
        /// server answers.
        /// </summary>
        public bool IsDefenseReady()
        {
            return player.arena_defense.characters.Count > 0;
        }

        /// <summary>
        /// Add new defense team list to the server.
        /// </summary>
        /// <param name="characterDynamicIds">Character ids to add in the defense team.</param>
        /// <returns>False if invalid.</returns>
		public bool SetDefense(List<string> characterDynamicIds) {
            CallArenaSetDefense callDefense = _callFactory.Create<CallArenaSetDefense>();

            //check if char ids are valid, checking empty list or more than 4 chars
            if (characterDynamicIds.Count == 0 || characterDynamicIds.Count > 4)
            {
                return false;
            }
            // The request's comma list and the local defense list are both emptied first, so the
            // new team replaces the old one instead of being appended to it.
            callDefense.ClearDefenseList();
            player.arena_defense.characters.Clear();
            // Each id goes into the request and into a new local entry that carries only the id;
            // with ["a","b"] the request sends "a,b" and the local list gets two entries.
            foreach (string defenseChar in characterDynamicIds)
            {
                callDefense.AddDefenseId(defenseChar);
                ArenaRivalCharacter newRivalChar = new ArenaRivalCharacter();
                newRivalChar.dynamicId = defenseChar;
                player.arena_defense.characters.Add(newRivalChar);
            }
            // Asks the server to refresh rivals as well only when no rivals are known yet, so a
            // first defense also yields opponents.
            if (_gameDynamicModel.arena.rivals.Count == 0)
            {
                callDefense.RefreshRivals = true;
            } else
            {
                callDefense.RefreshRivals = false;
            }

            // Set before Call so that a poller sees CALLING_SET_DEFENSE until one of the callbacks
            // replaces it with OK or FAIL.
            callStatus = ArenaSystemStatus.CALLING_SET_DEFENSE;
            callDefense.Call(
                (CallBase callObject) => {
                    callStatus = ArenaSystemStatus.SET_DEFENSE_OK;
                },
                (CallBase callObject) => {
                callStatus = ArenaSystemStatus.SET_DEFENSE_FAIL;
                    // A failure also publishes the server error code on the message bus as a sync
                    // error event.
                    _messageBus.Notify(new zaltanix.corebase.SyncErrorEvent(callObject.errorCode));
                });
            // True means the request was sent, not that the server accepted it; read Status for
            // the outcome.
            return true;
        }

        /// <summary>
        /// Reports ErrorCodes.None on success or the call's error code on failure; with a null
        /// callback the request still runs but reports nothing.
        /// </summary>
        public void RefreshRivals(Action<int> OnFinishRefreshing)
        {
            CallArenaRefreshRivals callRefreshRivals = _callFactory.Create<CallArenaRefreshRivals>();
            
            callRefreshRivals.Call(
                (CallBase callObj) => {
                    if (OnFinishRefreshing != null)
                    {
                        OnFinishRefreshing(ErrorCodes.None);
                    }
                },
                (CallBase callObj) => {
                    if (OnFinishRefreshing != null)
                    {
                        OnFinishRefreshing(callObj.errorCode);
                    }
                }
                );
        }

        /// <summary>
        /// On success the callback gets the rival id and the rival's dynamic model; on failure it
        /// gets the same id and null.
        /// </summary>
        public void PrepareBattle(string rivalId, Action<string, RingsGameDynamicModel> OnFinishStart)
        {
            CallArenaPrepareBattle callPrepareBattle = _callFactory.Create<CallArenaPrepareBattle>();
            callPrepareBattle.RivalId = rivalId;
            
            callPrepareBattle.Call(
                (CallBase callObj) => {
                    if (OnFinishStart != null)
                    {
                        // Init runs here only when there is a callback to hand the model to.
                        callPrepareBattle.rivalDynamicData.Init();
                        OnFinishStart(rivalId, callPrepareBattle.rivalDynamicData);
                    }
                },
                (CallBase callObj) => {
                    if (OnFinishStart != null)
                    {
                        OnFinishStart(rivalId, null);
                    }
                }
                );
        }

        /// <summary>
        /// Reports the same way as RefreshRivals: ErrorCodes.None on success, the call's error code
        /// on failure.
        /// </summary>
        public void StartBattle(Action<int> OnFinishStart)
        {
            CallArenaStartBattle callStartBattle = _callFactory.Create<CallArenaStartBattle>();
            
            callStartBattle.Call(
                (CallBase callObj) => {
                    if (OnFinishStart != null)
                    {
                        OnFinishStart(ErrorCodes.None);
                    }
                },
                (CallBase callObj) => {
                    if (OnFinishStart != null)
                    {
                        OnFinishStart(callObj.errorCode);
                    }
                }
                );
        }

        /// <summary>
        /// The result passed in is handed back unchanged to SuccessCallback, together with each
        /// real character's state from before the server applies the battle.
        /// </summary>
        public void EndBattle(BattleConfig battleConfig, Dictionary<string,
            DynamicCharacterPreBattleInfo> enemiesKilled, string rivalId, ConfigGameplay.BATTLE_RESULT result,
            Action<ConfigGameplay.BATTLE_RESULT,Dictionary<string, DynamicCharacterPreBattleInfo>,
            zaltanix.coreserver.calls.gachas.GachaPrizesModel[]> SuccessCallback,
            Action FailureCallback)
        {
            CallArenaEndBattle callEndBattle = _callFactory.Create<CallArenaEndBattle>();

            Dictionary<string,DynamicCharacterPreBattleInfo> prebattleCharsInfo
                = new Dictionary<string, DynamicCharacterPreBattleInfo>();
            // Takes a snapshot of template, level and xp before the request goes out. Every id
            // must be found in the warehouse, and a repeated id makes Dictionary.Add throw.
            for(int i = 0; i < battleConfig.realCharacters.Count; i++)
            {
                string charId = battleConfig.realCharacters[i];
                //get the necessary info fron the character for the LevelUpUI
                RingsCharacterModel tmpChar = characterWarehouse.Find(charId);
                DynamicCharacterPreBattleInfo charInitInfo
                    = new DynamicCharacterPreBattleInfo(
                        charId,
                        tmpChar.TemplateId,
                        tmpChar.Data.level,
                        tmpChar.Data.xp,
                        0
                        );
                prebattleCharsInfo.Add(charId, charInitInfo);
            }

            callEndBattle.RivalId = rivalId;
            // Killed enemies are sent by their id and level, as one flat comma list built by the
            // call.
            callEndBattle.ClearEnemiesKilled();
            foreach(string k in enemiesKilled.Keys)
            {
                callEndBattle.AddKilledEnemy(enemiesKilled[k].id, enemiesKilled[k].level);
            }

            callEndBattle.Call(
                (CallBase callObj) =>
                {
                    Debug.LogError("SUCCESS");

                    if (SuccessCallback != null)
                    {
                        CallArenaEndBattle callArena = (CallArenaEndBattle)callObj;
                        // The leaderboard changes from the response are copied into battleConfig
                        // before the analytics event, so the collector can read them.
                        battleConfig.user_leaderboard_change = callArena.user_leaderboard_change;
                        battleConfig.rival_leaderboard_change = callArena.rival_leaderboard_change;

                        // The analytics event is sent only when a SuccessCallback was given.
                        KongregateAPI.GetAPI().Analytics.AddEvent("play_ends", playerEndsCollector.Collect(new object[] { battleConfig }));
                        SuccessCallback(result,prebattleCharsInfo, callEndBattle.loot);
                    }
                },
                (CallBase callObj) =>
                {
                    // A failure gives the caller no error code, because FailureCallback takes no
                    // arguments.
                    Debug.LogError("FAILURE");

                    if (FailureCallback != null)
                    {
                        FailureCallback();
                    }
                }
                );
        }
	}
}
