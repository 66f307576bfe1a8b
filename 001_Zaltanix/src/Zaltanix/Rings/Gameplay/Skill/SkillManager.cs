/*
 * Runs queued skills one at a time during a battle turn and waits for each skill's visuals to
 * finish before starting the next. A skill goes to the main queue if that queue is empty or if its
 * caster is the turn owner; any other skill waits in a buffer that is moved into the main queue
 * only once the main queue runs dry. Each skill's effect controllers produce results that are sent
 * to VisualSkillProcessor, whose callback kills the characters marked dead and continues the
 * chain. When both queues are empty, the turn owner is told that the turn or the passive phase has
 * finished, so SetTurnOwner must be called before processing starts.
 */
namespace Zaltanix.Rings.Gameplay.Skill
{
	using System;
	using System.Collections.Generic;
	using Zaltanix.Rings.Gameplay.Effect;
	using Zaltanix.Rings.RingsCharacter;
	using Zaltanix.Rings.Battle;
	using Zaltanix.Messaging;
	using Zaltanix.Kernel;
	using Zenject;
	using UnityEngine;

	public class SkillManager: IDisposable
	{

		[Inject]
		private VisualSkillProcessor visualSkillProcessor;

		[Inject]
		private IMessageBusGlobalSubscriber messageBus;

		[Inject]
		private BattleManager battleManager;

		private Queue<SkillExecuteItem> mainSkillQueue;
		private Queue<SkillExecuteItem> bufferSkillQueue;
		private SkillExecuteItem currentSkillItem;

		//Character that owns the current turn
		private RingsBattleCharacterController turnOwnerCharacter;

		/// <summary>
		/// Chooses which turn-owner callback ends the chain: PassivesFinished when true, or
		/// PreTurnFinished and then TurnFisnihed when false.
		/// </summary>
		private bool processingPassiveSkills;		

		private EffectTarget curEffectTarget;
		
		public SkillManager ()
		{
			mainSkillQueue = new Queue<SkillExecuteItem>();
			bufferSkillQueue = new Queue<SkillExecuteItem>();
		}

		/// <summary>
		/// Subscribes to wave-finished messages; Dispose removes the subscription, so the two calls
		/// belong in pairs.
		/// </summary>
		public void Initialize()
		{
			messageBus.Subscribe<MessageWaveFinished>(MessageWaveFinished);
		}

		public void Dispose()
		{
			messageBus.UnSubscribe<MessageWaveFinished>(MessageWaveFinished);

		}

		public void StartProcessingSkills()
		{
			processingPassiveSkills = false;
			ProcessNextSkill();
		}

		public void StartProcessingPassiveSkills()
		{
			processingPassiveSkills = true;
			ProcessNextSkill();
		}

		public void SetTurnOwner(RingsBattleCharacterController character)
		{
			turnOwnerCharacter = character;
		}

		public void ProcessSkill(SkillExecuteItem item)
		{
			// A dead caster, or a turn owner already dead, stops the skill unless it has the DEAD
			// trigger. VisualSKillFinished is still called so the chain moves on.
			if (item.fromCharacter.IsDead () && item.skillModel.TriggerType != SkillTriggerType.DEAD) {
				VisualSKillFinished();
				Debug.LogError(item.fromCharacter.ID + " DEAD ");
				return;
			}
			
			if( turnOwnerCharacter.IsDeadAlready() && item.skillModel.TriggerType != SkillTriggerType.DEAD)
			{
				VisualSKillFinished();
				return;
			}

			Debug.Log("#Skill# <color=red>==== " + turnOwnerCharacter.view.name + "  PROCESS SKILL " + item.skillModel.Id + "</color>");

			List<SkillResult> killResults = new List<SkillResult>();
			List<SkillResultTarget> normalResults = new List<SkillResultTarget>();
			
			// ProcessNextSkill sets currentSkillItem to this same item before calling here, and
			// the effect calls read the caster and the skill model from that field.
			foreach( EffectController ctrl in item.skillModel.EffectControllers )
			{
				// Multi-target attack-and-die effects get no skill model, and each of their
				// targets becomes its own SkillResult, so every kill arrives as a separate entry
				// ahead of the rest.
				if(ctrl is EffectControllerAttackAndDieMultiple)
				{
					List<SkillResultTarget> temp = ctrl.Execute(battleManager, currentSkillItem.fromCharacter, item.effectTarget, null);
					foreach(SkillResultTarget target in temp)
					{
						SkillResult r = new SkillResult(currentSkillItem.skillModel.Id, currentSkillItem.fromCharacter, currentSkillItem.skillModel.VisualActionAttacker, currentSkillItem.skillModel.VisualActionReceiver,new List<SkillResultTarget>(){target} );
						killResults.Add(r);
					}
				}
				else
				{
					List<SkillResultTarget> results = ctrl.Execute(battleManager,currentSkillItem.fromCharacter, item.effectTarget, currentSkillItem.skillModel);
					normalResults.AddRange( results );
				}

			}

			//Order Results, first kills
			if(normalResults.Count > 0)
			{
				// All other targets share one trailing SkillResult. It uses the skill's own
				// animations when it stands alone, and NONE when kill results come before it.
				SkillResult res;
				if(killResults.Count == 0)
					res = new SkillResult(currentSkillItem.skillModel.Id, currentSkillItem.fromCharacter, currentSkillItem.skillModel.VisualActionAttacker, currentSkillItem.skillModel.VisualActionReceiver, normalResults);
				else
					res = new SkillResult(currentSkillItem.skillModel.Id, currentSkillItem.fromCharacter, ConfigAnimation.ANIMATION_TYPE.NONE, ConfigAnimation.ANIMATION_TYPE.NONE, normalResults);

				killResults.Add(res);
			}

			// The next skill starts only from this callback, so if the processor never calls back,
			// the queue stops.
			visualSkillProcessor.SendSkillResult(killResults, () => 
				{  
					VisualSKillFinished(); 
				} 
			);
		}
		
		void VisualSKillFinished()
		{
			//All the units that has been killed BEcause this skill

			List<RingsBattleCharacterController> unitsToKill = battleManager.GetAllCharactersKillInLastSkill();

			for (int i = 0; i < unitsToKill.Count; i++)
			{
				unitsToKill[i].KillCharacter();
			}

			ProcessNextSkill();
		}
		
		public void EnqueueSkill(RingsBattleCharacterController fromCharacter, RingsSkillModel skillModel, EffectTarget  effectTarget)
		{
			SkillExecuteItem item = new SkillExecuteItem(fromCharacter,skillModel, effectTarget);

			// With the main queue empty, a skill from any caster enters it; otherwise only the
			// turn owner's skills do, and the rest wait in the buffer until the main queue drains.
			if(mainSkillQueue.Count == 0)
			{
				mainSkillQueue.Enqueue(item);
			}
			else
			{
				//If it is the turn owner's skill, add directly to the queue
				if(turnOwnerCharacter == fromCharacter)
				{
					mainSkillQueue.Enqueue(item);
				}
				else
				{
					bufferSkillQueue.Enqueue(item);
				}
			}
		}

		public void ProcessNextSkill()
		{
			// This call to RetrieveBufferedSkills runs only when the main queue is empty: it moves
			// any buffered skills across and returns their count. The second condition's call then
			// returns 0, because the buffer is already empty.
			if(mainSkillQueue.Count == 0 && RetrieveBufferedSkills() == 0 && processingPassiveSkills == false)
			{
				turnOwnerCharacter.PreTurnFinished();
			}

			// With nothing left, a non-passive run has already called PreTurnFinished above and
			// now calls TurnFisnihed, while a passive run calls only PassivesFinished.
			if( mainSkillQueue.Count == 0 && RetrieveBufferedSkills() == 0)
			{
				if(processingPassiveSkills)
				{
					turnOwnerCharacter.PassivesFinished();

				}
				else
				{
					turnOwnerCharacter.TurnFisnihed();
				}
				return;
			}
			
			currentSkillItem = mainSkillQueue.Dequeue();
           
            // Blocked skills still run for NPC AI casters; for any other caster they are skipped
            // through VisualSKillFinished, which continues the queue.
            bool isBlocked = currentSkillItem.skillModel.IsBlocked();
            bool doNotBlocked = !isBlocked;
            bool isNPCAI = currentSkillItem.fromCharacter.IsNpcAI();
			bool isExecutable = doNotBlocked || isNPCAI;

            if (isExecutable)
                ProcessSkill(currentSkillItem);
            else
                VisualSKillFinished();
	
		}

		public void ClearMainQueue()
        {
            mainSkillQueue.Clear();
        }


        //Returns  the number of skills that were in the buffer before it has been cleared
        public int RetrieveBufferedSkills()
		{
			// Buffered items keep their order and go behind anything still waiting in the main
			// queue.
			if(bufferSkillQueue.Count == 0)
					return 0;
			
			int retrievedCount = bufferSkillQueue.Count;

			while(bufferSkillQueue.Count > 0)
			{
				mainSkillQueue.Enqueue(bufferSkillQueue.Dequeue());
			}
			
			bufferSkillQueue.Clear();
			
			return retrievedCount;
		}
					
		public bool HasSkillsInQueue()
		{
			return mainSkillQueue.Count > 0;
		}        

		void MessageWaveFinished(IMessageBusEvent msg)
		{
			Debug.Log("#WaveFinished# Wave finished");
			WaveFinished();
		}

		void WaveFinished()
		{
			// Drops every pending skill without calling any turn-owner callback.
			mainSkillQueue.Clear();
			bufferSkillQueue.Clear();
			curEffectTarget = null;
			currentSkillItem = null;
		}

		/// <summary>
		/// Pairs a caster, a skill and a target for one queued execution.
		/// </summary>
		public class SkillExecuteItem
		{
			
			public RingsBattleCharacterController fromCharacter;
			public EffectTarget effectTarget;
			public RingsSkillModel skillModel;
			
			public SkillExecuteItem( RingsBattleCharacterController _fromCharacter, RingsSkillModel _skillModel, EffectTarget _effectTarget)
			{
				fromCharacter = _fromCharacter;
				effectTarget = _effectTarget;
				skillModel = _skillModel;
			}
		}
		
	}
}
