/*
 * Builds the effect controller that matches an effect's configured script name, looking the effect
 * up through the injected model factory. Every controller it creates receives the same
 * StatModifierFactory instance, made in the constructor. The two turn-related controllers also get
 * the injected message bus. Both dependencies are injected fields, so the container must fill them
 * before CreateEffectController is called.
 */
using Zaltanix.Messaging;
using Zaltanix.RPG.Stats;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;

namespace Zaltanix.Rings.Gameplay.Effect {
    public class EffectControllerFactory {

        /// <summary>
        /// Filled by the Zenject container after construction; it is passed only to the TURN_EXTRA
        /// and TURN_PROGRESS controllers.
        /// </summary>
        [Inject]
        private IMessageBus messageBus;

        [Inject]
        public ModelFactory modelFactory;
        /// <summary>
        /// Created once here and shared by every controller this factory builds.
        /// </summary>
        private StatModifierFactory statsFactory;

        public EffectControllerFactory() {
            statsFactory = new StatModifierFactory();
        }

        /// <summary>
        /// Returns a new controller on each call, or null when the script name matches no case;
        /// GetEffectModel must return a model, because its Script is read directly.
        /// </summary>
        public EffectController CreateEffectController(string effectName, int skillLevel) {

            EffectModel effectModel = this.modelFactory.GetEffectModel(effectName);
            EffectController controller = null;

            // Matching ignores case because the script is upper-cased first, e.g.
            // "do_basic_attack" selects EffectControllerDoBasicAttack.
            switch (effectModel.Script.ToUpper()) {
                case "ATTACK_AND_DIE_EFFECT":
                    controller = new EffectControllerAttackAndDie(effectModel, skillLevel, statsFactory);
                    break;
                case "ATTACK_AND_DIE_EFFECT_MULTIPLE":
                    controller = new EffectControllerAttackAndDieMultiple(effectModel, skillLevel, statsFactory);
                    break;
                case "BUFF":
                    controller = new EffectControllerCreateBuff(effectModel, skillLevel, statsFactory);
                    break;
                case "TURN_EXTRA":
                    controller = new EffectControllerTurnExtra(effectModel, skillLevel, statsFactory, this.messageBus);
                    break;
                case "TURN_PROGRESS":
                    controller = new EffectControllerTurnProgress(effectModel, skillLevel, statsFactory, this.messageBus);
                    break;
                case "CLEAN":
                    controller = new EffectControllerCleanBuff(effectModel, skillLevel, statsFactory);
                    break;
                case "REVIVE":
                    controller = new EffectControllerRevive(effectModel, skillLevel, statsFactory);
                    break;
				case "DIRECT_STAT_MODIFICATION":
                    controller = new EffectControllerDirectStatModification(effectModel, skillLevel, statsFactory);
                    break;
                case "ATTACK_AND_DIE_EFFECT_BASED_ON_TARGET_STAT":
                    controller = new EffectControllerAttackAndDieBasedOnTargetStat(effectModel, skillLevel, statsFactory);
                    break;
                case "EFFECT_RETURN_BASED_ON_OWN_STAT":
                    controller = new EffectControllerReturnAttackBasedOnOwnStat(effectModel, skillLevel, statsFactory);
                    break;
                case "ATTACK_AND_DIE_RANGE_BASED_ON_OWN_STAT":
                    controller = new EffectControllerAttackAndDieRangeBasedOnOwnStat(effectModel, skillLevel, statsFactory);
                    break;
                case "GIVE_STAT_AND_BONUS":
                    controller = new EffectControllerGiveStat(effectModel, skillLevel, statsFactory);
                    break;
                case "DIRECT_STAT_MODIFICATION_BASED_ON_OWN_STAT":
                    controller = new EffectControllerDirectStatModificationBasedOnOwnStat(effectModel, skillLevel, statsFactory);
                    break;
                case "RANDOM_BUFF":
                    controller = new EffectControllerCreateRandomBuff(effectModel, skillLevel, statsFactory);
                    break;
                case "RECEIVE_HIT_PERCENT"://Is receves damage increse its damage / is receves heal increase its heal. Can be negative.
                    controller = new EffectControllerReceiveHitPercent(effectModel, skillLevel, statsFactory);
                    break;
                // Both bounce scripts share one controller type; the boolean is false here and
                // true for ATTACK_AND_BOUNCE_START.
                case "ATTACK_AND_BOUNCE":
                    controller = new EffectControllerAttackAndDieBounce(effectModel, skillLevel, statsFactory, false);
                    break;
                case "ATTACK_AND_BOUNCE_START":
                    controller = new EffectControllerAttackAndDieBounce(effectModel, skillLevel, statsFactory, true);
                    break;
                case "ATTACK_AND_DIE_ADD_BY_ELEMENT_CLASS":
                    controller = new EffectControllerAttackAndDieAddByElementClass(effectModel, skillLevel, statsFactory);
                    break;
                case "DIVIDE_STAT":
                    controller = new EffectControllerDirectStatDivideEqual(effectModel, skillLevel, statsFactory);
                    break;
                case "TRANSFER_STAT":
                    controller = new EffectControllerDirectStatTransfer(effectModel, skillLevel, statsFactory);
                    break;
                // This constructor parses the level's parameters straight away, so a string
                // without '&' throws from this call rather than at execution.
                case "DO_BASIC_ATTACK":
					controller = new EffectControllerDoBasicAttack(effectModel, skillLevel, statsFactory);
                    break;
                case "DO_MULTIPLE_RANDOM":
					controller = new EffectControllerDoRandomMultipleAttack(effectModel, skillLevel, statsFactory);
                    break;
                // An unknown script logs an error and pauses the editor through Debug.Break, then
                // the method returns null, so callers must handle a missing controller.
                default:
                    controller = null;
                    Debug.LogError("EFFECT SCRIPT " + effectModel.Script + " NOT FOUND FOR EFFECT " + effectName);
                    Debug.Break();
                    break;
            }

            return controller;
        }
    }
}
