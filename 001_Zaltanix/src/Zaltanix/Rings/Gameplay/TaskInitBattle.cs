/*
 * Builds a BattleConfig from the resolved BattleLevelConfig and the static level data, hands it to
 * BattleManager and sends the matching server start call. The local team holds the player's chosen
 * characters plus the level's player-wave characters, and each battle wave gets its own enemy
 * player, filled from arena rivals or from campaign enemies. The task completes right after
 * sending the call without waiting for a reply; BattleManager.pendingCallStart stays true until
 * the callback clears it. It also sets the chat status, sends the play_starts analytics event and
 * initializes the SkillManager subscription.
 */
namespace Zaltanix.Rings.Gameplay
{
	using System;
	using System.Collections.Generic;
	using Zaltanix.Rings.Base;
	using Zaltanix.Rings.Battle;
	using Zaltanix.Rings.Calls.Arena;
	using Zaltanix.Rings.Calls.Battle;
	using Zaltanix.Core.Game.Utils;
	using Zaltanix.Rings.Gameplay.Skill;
	using Zaltanix.Rings.RingsCharacter;
	using Zaltanix.Rings.UI;
	using zaltanix.taskmanager;
	using zaltanix.corebase;
	using zaltanix.corebase.user;
	using Zenject;
	using UnityEngine;
	using zaltanix.chat;
	using Zaltanix.Kongregate.Analytics.Collectors;

	using Zaltanix.Rings.Config;


	/// <summary>
	/// Task for initialize a campaign battle.
	/// 
	/// This task uses the selected character that the player wants to fight, together with the character
	/// information, its enemies and its configuration and creates a battle that behaves more like 
	/// a wave generated battle.
	/// 
	/// </summary>
	public class TaskInitBattle : Task
	{

		
		[Inject]
		IGameStaticModel _baseGameStaticModel;
		
		RingsGameStaticModel model
		{
			get { return (RingsGameStaticModel) _baseGameStaticModel; }
			
		}
		[Inject]
		RingsBattleCharacterControllerFactory _modelFactory;
		
		[Inject]
		BattleManager battleManager;

		[Inject]
		SkillManager _skillManager;

		[Inject]
		BattleCallsSystem battleCallSystem;

		[Inject]
		ArenaSystem arenaSystem;

		[Inject]
		UserController userController; 

		[Inject]
		IChatController _chat;

		[Inject]
		PlayStartsCollector playStartCollector;

		/// <summary>
		/// Supplies the levels of the selected characters; DoStart declares a local variable also
		/// named player, so there this field is reached only as this.player.
		/// </summary>
		[Inject(Id = "localplayer")]
		public zaltanix.corebase.IGameDynamicModel player;

		PhotonChatController chat
		{
			get { return (PhotonChatController)_chat; }

		}

		protected override void DoStart ()
		{

			MenuProvider.ResetStack(true);
			
			RingsGameStaticModel m = (RingsGameStaticModel)_baseGameStaticModel;
			
			BattleConfig battleConfig = new BattleConfig();
			
			// The level selection comes from the project-wide container, so it must be bound there
			// before this task runs.
			BattleLevelConfig bc = ProjectContext.Instance.Container.Resolve<BattleLevelConfig>();

			// Taking model informations based on ids
			LevelAreaStaticModel lvlAreaModel = model.GetLevelAreaStaticModelById(bc.levelAreaId);
			// levelGroup and level are indexes into the static lists and must be in range.
			LevelGroupStaticModel lvlGroupModel = lvlAreaModel.groups[bc.levelGroup];
			BattleLevelStaticModel lvlModel = lvlGroupModel.levels[bc.level];

			battleConfig.levelName = bc.levelAreaId;
			battleConfig.isAR = bc.isAR;
			battleConfig.chapterName = bc.chapterId;
			
			// Player Definition (Hardcoded)
			
			BattlePlayer player = new BattlePlayer();
			// The local player and team ids are fixed strings.
			player.id = "PlayerLocal";
			player.local = true;
			
			player.team = new BattleCharactersTeam();
			player.team.teamId = "LocalTeam";
			player.team.battleCharacters = new System.Collections.Generic.List<RingsBattleCharacterController>();
		
			battleConfig.localPlayer = player;

			battleConfig.isBoss = bc.isBoss; 		
			battleConfig.isTower = bc.isTower; 	

			// Creating the list of characters to use in the BattleData 
			// Instantiating the character controllers from the list of ids that has been sent from 
			// the CampaignSquadSelectionPage
			for(int i = 0; i < bc.playerCharacterIds.Count ; i++)
			{
				// Each selected character is built at the level stored in the injected player
				// model, and only these ids are recorded in realCharacters.
				RingsBattleCharacterController bm = _modelFactory.CreateCharacterControllerByID(bc.playerCharacterIds[i],player,this.player.GetCharacter(bc.playerCharacterIds[i]).level);
				player.team.battleCharacters.Add(bm);
				battleConfig.realCharacters.Add(bm.ID);
			}
			
			// Add any character to the team only for the view generation 
			for(int index = 0; index < lvlModel.playerWave.enemies.Count; index++)
			{
				// Player-wave entries join the local team with the real flag false and are not
				// added to realCharacters.
				RingsBattleCharacterController bm = _modelFactory.CreateCharacterControllerByTemplateID(lvlModel.playerWave.enemies[index].templateId,player, false, lvlModel.playerWave.enemies[index].level);
				player.team.battleCharacters.Add(bm);
			}
			
			
			battleConfig.battleWaves = new List<BattleWave>();
			
			
			//We add all the battle waves
			for(int index = 0; index < lvlModel.battleWaves.Count; index++)
			{
				BattleWave battleWave = new BattleWave();
				
				BattleWaveStaticModel battleWaveStaticModel = lvlModel.battleWaves[index];
				
				// this battle wave terrain
				battleWave.terrainSection = battleWaveStaticModel.battleTerrainSection;
				
				
				// The Enemy Player (not hardcoded)
				BattlePlayer enemyPlayer = new BattlePlayer();
				// One enemy player per wave, with ids Enemy0, Enemy1 and so on, all sharing the
				// EnemyTeam team id.
				enemyPlayer.id = "Enemy" + index;
				enemyPlayer.local = false;
				
				enemyPlayer.team = new BattleCharactersTeam();
				enemyPlayer.team.teamId = "EnemyTeam";
				battleWave.enemyPlayer = enemyPlayer;
				
				enemyPlayer.team.battleCharacters = new List<RingsBattleCharacterController>();
				
				
				// Arena and campaign are told apart only by the area id, and the battle type and
				// chat status are set again on every pass through the wave loop.
				if( bc.levelAreaId == "Arena" )
				{
					battleConfig.battleType = BattleType.ARENA;
				

					battleConfig.rivaId = lvlModel.rivalId;

					// In the arena every wave's enemy team is filled from the same rival list,
					// built from full character models rather than templates.
					for(int i = 0; i < lvlModel.arenaRivals.Count; i++)
					{

						RingsCharacterModel enemyModel = lvlModel.arenaRivals[i];

						bool isReal = i == battleWaveStaticModel.bossIndex;

						RingsBattleCharacterController enemyBM = _modelFactory.CreateCharacterControllerByCharacterModel(enemyModel, enemyPlayer);
						enemyPlayer.team.battleCharacters.Add(enemyBM);
					}
					chat.SetStatus((int)PhotonChatController.statusChat.ARENA);
				}	
				else
				{
					battleConfig.levelNumber = model.GetZoneLevelModel(bc.levelAreaId).level_number;
					
					battleConfig.battleType = BattleType.CAMPAIGN;
					for(int i = 0; i < battleWaveStaticModel.enemies.Count; i++)
					{
						BattleEnemyStaticModel tempEnemy = battleWaveStaticModel.enemies[i];
						
						// Only the enemy at the wave's bossIndex is created with the real flag
						// set; with bossIndex 1 in a three-enemy wave, that is the second enemy.
						bool isReal = i == battleWaveStaticModel.bossIndex;
						RingsBattleCharacterController enemyBm = _modelFactory.CreateCharacterControllerByTemplateID(tempEnemy.templateId,enemyPlayer, isReal, tempEnemy.level);
						
						enemyPlayer.team.battleCharacters.Add(enemyBm);
					}
					
					chat.SetStatus((int)PhotonChatController.statusChat.CAMPAIGN);
				}
				
				battleConfig.battleWaves.Add(battleWave);
			}
			
			battleConfig.battleTerrain = "BattleTerrain";
			battleConfig.preBattleElo = userController.GetElo(); 
			// Each start gets a fresh random battle id and a UTC start time.
			battleConfig.BattleID = RandomIdGenerator.GenerateNewId();
			battleConfig.startTime = DateTime.UtcNow;
            
				
			//Battle manager configure battle
			battleManager.ConfigureBattle(battleConfig);
			// Marks the start call as in flight until its callback runs; the task itself completes
			// before that.
			battleManager.pendingCallStart = true;

			if (bc.levelAreaId == "Arena")
			{
				
				// The arena callback clears the flag whatever the error code.
				arenaSystem.StartBattle( (int errorCode) => 
                    {  
				        OnStartArenaCallFinish(errorCode); 
			        });
			} 
			else 
			{
				// Energy cost is read from the zone model only for non-arena battles.
				battleConfig.Energy = model.GetZoneLevelModel (bc.levelAreaId).cost;
				if (battleConfig.isTower)
				{
					// Both callback arguments end in OnStartBattleCallFinish, so the flag is
					// cleared whichever one the call system invokes.
					battleCallSystem.TowerStartBattle (battleConfig, () => 
					{ 
						OnStartBattleCallFinish(); 
					}, OnStartBattleCallFinish);
				}
				else
				{
					battleCallSystem.StartBattle (battleConfig, () => 
					{ 
						OnStartBattleCallFinish(); 
					}, OnStartBattleCallFinish);
				}

			}

			// PLAY STARTS ANALYTICS
			KongregateAPI.GetAPI().Analytics.AddEvent("play_starts", playStartCollector.Collect(battleConfig));


			// Subscribes the SkillManager to wave-finished messages; a later Dispose is needed to
			// remove the subscription.
			_skillManager.Initialize();
			
			if(Debug.isDebugBuild == true)
			{
				RingsGameConfig conf = ProjectContext.Instance.Container.Resolve<RingsGameConfig>();
			}

			Complete();
		}

		void OnStartArenaCallFinish(int error)
		{
			battleManager.pendingCallStart = false;
		}

		void OnStartBattleCallFinish()
		{
			battleManager.pendingCallStart = false;
		}
	}
}
