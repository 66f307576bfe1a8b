/*
 * Drives normal and tower level battles against the server. StartBattle and TowerStartBattle send
 * the level name and a comma list of the battle's real characters, and differ only in the request
 * type. EndBattle snapshots each character's level and xp and sends the killed enemies. On success
 * it records an analytics event and returns the loot with the snapshot. Callers learn the outcome
 * only through the success and failure callbacks.
 */
using System.Collections.Generic;
using Zaltanix.Messaging;
using Zaltanix.Rings.RingsCharacter;
using zaltanix.corebase;
using zaltanix.coreserver.calls;
using Zenject;
using UnityEngine;
using Zaltanix.Kongregate.Analytics.Collectors;
using Zaltanix.Rings.Battle;
using zaltanix.coreserver.calls.gachas;
using System;
using Zaltanix.Core.Game.Base.Warehouses;

namespace Zaltanix.Rings.Calls.Battle
{
    public class BattleCallsSystem {
        [Inject]
        DiContainer _zenject;

        [Inject(Id = "localplayer")]
        public IGameDynamicModel player;

        /// <summary>
        /// Source of the character models that EndBattle reads for the pre-battle snapshot.
        /// </summary>
        [Inject]
        IWarehouse<RingsCharacterModel> characterWarehouse;
        [Inject]
        PlayEndsCollector playerEndsCollector;

        [Inject]
        CallFactory _callFactory;

        /// <summary>
        /// SuccessCallback and FailureCallback take no arguments, and either may be null.
        /// </summary>
        public void StartBattle(BattleConfig battleConfig, Action SuccessCallback, Action FailureCallback)
        {
            CallBattleStart callBattleStart = _callFactory.Create<CallBattleStart>();

            callBattleStart.level = battleConfig.levelName;
            string characters = string.Empty;
            // Joins the character ids with commas, so ["a","b","c"] becomes "a,b,c"; a null or
            // empty list sends an empty string.
            if (battleConfig.realCharacters != null && battleConfig.realCharacters.Count > 0)
            {
                characters = battleConfig.realCharacters[0];
                for (int i = 1; i < battleConfig.realCharacters.Count; i++)
                {
                    characters += "," + battleConfig.realCharacters[i];
                }
            }
            callBattleStart.characters = characters;

            callBattleStart.Call(
                (CallBase callObject) => {
                    Debug.LogError("SUCCESS");
                    if (SuccessCallback != null)
                    {
                        SuccessCallback();
                    }
                },
                (CallBase callObject) => {
                    Debug.LogError("FAILURE");
                    if (FailureCallback != null)
                    {
                        FailureCallback();
                    }
                }
            );
        }

        /// <summary>
        /// Same as StartBattle, but sent as a tower level request.
        /// </summary>
        public void TowerStartBattle(BattleConfig battleConfig, Action SuccessCallback, Action FailureCallback)
        {
            CallTowerStartBattle callBattleStart = _callFactory.Create<CallTowerStartBattle>();

            callBattleStart.level = battleConfig.levelName;
            string characters = string.Empty;
            if (battleConfig.realCharacters != null && battleConfig.realCharacters.Count > 0)
            {
                characters = battleConfig.realCharacters[0];
                for (int i = 1; i < battleConfig.realCharacters.Count; i++)
                {
                    characters += "," + battleConfig.realCharacters[i];
                }
            }
            callBattleStart.characters = characters;

            callBattleStart.Call(
                (CallBase callObject) => {
                    Debug.LogError("SUCCESS");
                    if (SuccessCallback != null)
                    {
                        SuccessCallback();
                    }
                },
                (CallBase callObject) => {
                    Debug.LogError("FAILURE");
                    if (FailureCallback != null)
                    {
                        FailureCallback();
                    }
                }
            );
        }
        
        /// <summary>
        /// The result passed in goes back unchanged to SuccessCallback, along with each real
        /// character's state from before the battle is applied and the loot from the response.
        /// </summary>
        public void EndBattle(BattleConfig battleConfig, Dictionary<string,
            DynamicCharacterPreBattleInfo> enemiesKilled, string level, ConfigGameplay.BATTLE_RESULT result,
            Action<ConfigGameplay.BATTLE_RESULT, Dictionary<string, DynamicCharacterPreBattleInfo>,
            zaltanix.coreserver.calls.gachas.GachaPrizesModel[]> SuccessCallback,
            Action FailureCallback)
        {
            // One new request per battle end, created through the factory.
            CallBattleEnd callEnd = _callFactory.Create<CallBattleEnd>();

            Dictionary<string, DynamicCharacterPreBattleInfo> prebattleCharsInfo
                = new Dictionary<string, DynamicCharacterPreBattleInfo>();
            // Every real character must exist in the warehouse, and a repeated id makes
            // Dictionary.Add throw before anything is sent.
            for (int i = 0; i < battleConfig.realCharacters.Count; i++)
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

            // The killed list is reset before it is rebuilt, so only this battle's enemies are
            // sent with the level.
            callEnd.level = level;
            callEnd.ClearEnemiesKilled();
            foreach (string k in enemiesKilled.Keys)
            {
                // Killed enemies are sent by template id and level, not by their own id.
                callEnd.AddKilledEnemy(enemiesKilled[k].templateId, enemiesKilled[k].level);
            }

            callEnd.Call(
                (CallBase callObj) =>
                {
                    if (SuccessCallback != null)
                    {
                        // The analytics event gets both the battle config and the loot, and is
                        // recorded only when a SuccessCallback is given.
                        KongregateAPI.GetAPI().Analytics.AddEvent("play_ends", playerEndsCollector.Collect(new object[] { battleConfig, callEnd.loot }));
                        SuccessCallback(result, prebattleCharsInfo, callEnd.loot);
                    }
                },
                (CallBase callObj) => {
                    // A failure passes no error code to the caller.
                    if (FailureCallback != null)
                    {
                        FailureCallback();
                    }
                }
                );
        }
    }
}
