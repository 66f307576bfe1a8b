/*
 * Drives one PlayMaker tutorial state machine: it decides whether the tutorial may start, picks
 * the state to resume from and records progress on the server. Enable scans the machine's states
 * for a resumable step and wires the FinishTutorial action's callback when the scan reaches it. It
 * then starts the machine at the chosen state, or marks the tutorial complete when no state
 * qualifies. Progress is stored in the dynamic model under a key built from tutorialId and only
 * moves forward through SetProgress. Tutorial actions reach this component through their FSM
 * owner, and Disable or the finish callback stop the machine and clear the running flags on the
 * user model.
 */
using Zaltanix.Events;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.UI;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver;
using Zenject;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.progress;
using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.Core.Analytics;
using Zaltanix.Rings.Calls.Arena;
using Zaltanix.Kongregate.Analytics.Collectors;
using Zaltanix.Rings.Camera;
using Zaltanix.Rings.Tutorial.Actions;
using Zaltanix.Rings.UI.Tutorial;
using Zaltanix.Tasks;
using DG.Tweening;
using HutongGames.PlayMaker;
using UnityEngine;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Rings.Utils;

namespace Zaltanix.Controllers.Tutorial
{
    public class TutorialController : MonoBehaviour
    {
        public PlayMakerFSM fsm;
        public string tutorialId;

        /// <summary>
        /// Set in Awake, so instance returns whichever controller awoke most recently.
        /// </summary>
        private static TutorialController _instance;

        [Inject]
        public ArenaSystem arenaSystem;

        [Inject(Id = "localplayer"), HideInInspector]
        public UserModel userModel;

        [Inject, HideInInspector]
        public FilteredInputModule inputModule;

        [Inject, HideInInspector]
        public IAnalyticsProvider analyticsProvider;

        [Inject, HideInInspector]
        public IGameStaticModel gameStaticModel;

        [Inject(Id = "localplayer"), HideInInspector]
        public IGameDynamicModel gameDynamicModel;

        [Inject, HideInInspector] 
        public IWarehouse<zaltanix.core.model.character.Character> characterWarehouse;
        
        [Inject, HideInInspector]
        public CallFactory callFactory;

        [Inject, HideInInspector]
        public DiContainer zenject;

        public GameMenuUI mainMenu;

        [Inject]
        private zaltanix.corebase.GameSettings _gameSettings;
        [Inject]
        public TutorialStepEndsCollector tutorialStepEndsCollector;

        [Inject]
        public KongregateRingsController kongregateController;

        public BaseMenuUI currentPopup;

        public IntroPopup tutorialMenu;
        public MapMenuUI mapMenu;

        [Inject]
        public Core.Game.AssetsProviders.IAssetProvider assetProvider;

        public BuildingConstructorManager buildingManager;

        public BattleCharacterSelectionMenu battleMenu;

        [Inject]
        public Messaging.IMessageBus bus;
        public delegate void OnTutorialFinished();

        /// <summary>
        /// Progress level that marks the tutorial as done; IsTutorialCompleted tests for exactly
        /// this value, and SetProgress accepts it whenever the stored level is not already this
        /// value.
        /// </summary>
        public const int COMPLETED_PROGRESS_LEVEL = 100000;

        public ShopMenuUI shopMenu
        {
            get
            {
                return MenuProvider.GetMenu<ShopMenuUI>(TYPE_MENU.ShopMenuUI);
            }
        }

        public static TutorialController instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Invoked from the FinishTutorial callback or when Enable finds nothing to resume; may be
        /// null.
        /// </summary>
        public OnTutorialFinished finishCallback;

        /// <summary>
        /// Key into the dynamic model's progress map, for example tutorialId "1" gives
        /// "tutorial_1".
        /// </summary>
        public string ProgressId
        {
            get
            {
                return "tutorial_" + tutorialId;
            }
        }

        public bool IsRunning
        {
            get;private set;
        }

        private void Awake()
        {
            _instance = this;
        }            

        /// <summary>
        /// Returns true only when every check passes: a machine is assigned, game settings do not
        /// disable tutorials, an optional ITutorialCondition component on the same object allows
        /// it, and stored progress is not the completion level.
        /// </summary>
        public bool CanBeEnabled()
        {
            if (fsm == null)
                return false;
            
            if (_gameSettings.TUTORIAL_DISABLED)
                return false;

            ITutorialCondition conditionValidator = gameObject.GetComponent<ITutorialCondition>();
            if (conditionValidator != null && !conditionValidator.CanEnableTutorial())
                return false;

            if (IsTutorialCompleted())
                return false;
            
            return true;
        }

        /// <summary>
        /// Does nothing while already running. A state qualifies only if every action in it is a
        /// ResumableTutorialStep whose ShouldResume is true and whose step number is lower than the
        /// baseline carried from earlier states. Any other action, including FinishTutorial,
        /// disqualifies the state, and the last qualifying state wins. Example: single-step states
        /// 5, 3 and 7 in that order select the state with step 3, because 7 is not below 3.
        /// </summary>
        public void Enable()
        {
            if (IsRunning)
                return;

            FsmState earliestResumableState = null;
            ResumableTutorialStep earliestResumableStep = null;
            
            foreach (var state in fsm.Fsm.States)
            {                
                bool isValidState = true;
                // Within a state each step is compared with the baseline from earlier states, not
                // with its neighbours, and the state's last step becomes the new baseline. A state
                // with no actions passes and resets the baseline to null.
                ResumableTutorialStep lastResumableStep = null;
                foreach (var action in state.Actions)
                {
                    // fsm tiene como ultimo estado la finalizacion del tutorial, omitiendolo si ya finalizo
                    if (action is FinishTutorial)
                    {
                        // Wired only when the scan reaches this action, since a failing action
                        // earlier in the same state breaks out first. The callback stops and
                        // disables the machine, clears IsRunning, then calls finishCallback.
                        isValidState = false;
                        (action as FinishTutorial).SetFinishCallback(delegate()
                        {
                            fsm.Fsm.Stop();
                            fsm.enabled = false;
                            IsRunning = false;
                            if(finishCallback!=null)
                                finishCallback();
                                
                        });
                        break;                        
                    }

                    ResumableTutorialStep resumableTutorialStep = action as ResumableTutorialStep;
                    if (!IsEarlierValidResumableStep(resumableTutorialStep, earliestResumableStep))
                    {
                        isValidState = false;
                        break;
                    }

                    lastResumableStep = resumableTutorialStep;
                }

                if (isValidState)
                {
                    earliestResumableStep = lastResumableStep;
                    earliestResumableState = state;
                }
            }

            if (earliestResumableState != null)
            {
                IsRunning = true;
                userModel.isTutorialRunning = true;
                userModel.currentTutorialId = tutorialId;
                fsm.enabled = true;
                fsm.Fsm.Start();
                // SwitchState after Start moves the machine from its start state straight to the
                // chosen resume state.
                fsm.Fsm.SwitchState(earliestResumableState);
            }
            else
            {
                // With nothing to resume, the tutorial is treated as finished. Completion is
                // tracked only when SetProgress actually issued a write, but finishCallback runs
                // either way.
                bool hasEnded = SetProgress(COMPLETED_PROGRESS_LEVEL);
                if(hasEnded)
                    TrackTutorialCompletion();
                if(finishCallback!=null)
                    finishCallback();
            }
        }

        public void TrackTutorialCompletion()
        {
            var completionEvent = new TutorialCompletionEvent(tutorialId.ToString());
            analyticsProvider.SendEvent(completionEvent);
        }

        public bool IsTutorialCompleted()
        {
            return GetProgress() == COMPLETED_PROGRESS_LEVEL;
        }

        public int GetProgress()
        {            
            string progressId = ProgressId;
            // The cast throws InvalidCastException if the injected model is not a
            // RingsGameDynamicModel.
            return ((RingsGameDynamicModel)gameDynamicModel).GetProgressLevel(progressId);
        }

        /// <summary>
        /// Returns true when a server call was issued. With no stored entry, any level is written.
        /// With an entry, the level must be higher or be the completion level, and a completed
        /// entry is never changed. Example: with 3 stored, setting 5 writes and returns true while
        /// setting 2 returns false; with 100000 stored, every request returns false.
        /// </summary>
        public bool SetProgress(int progressLevel)
        {
            RingsGameDynamicModel dynamicModel = (RingsGameDynamicModel)gameDynamicModel;
            string progressId = ProgressId;
            if (dynamicModel.progress.ContainsKey(progressId))
            {
                    
                ProgressDynamicModel progressDynamicModel = gameDynamicModel.GetProgressByTemplateId(progressId);
                if (progressDynamicModel.currentLevel != COMPLETED_PROGRESS_LEVEL)
                {
                    if (progressDynamicModel.currentLevel < progressLevel || progressLevel == COMPLETED_PROGRESS_LEVEL)                    
                    {
                        DoSetProgress(progressLevel);
                        return true;
                    }
                }                    
            }
            else
            {
                DoSetProgress(progressLevel);
                return true;
            }
            return false;
        }

        private void DoSetProgress(int progressLevel)
        {
            // Sends the level to the server under ProgressId through a CallProgressSet built by
            // the factory.
            CallProgressSet callProgressSet = callFactory.Create<CallProgressSet>();
            callProgressSet.chapter = ProgressId;
            callProgressSet.currentLevel = progressLevel;
            callProgressSet.Call(null, null);
        }

        /// <summary>
        /// The user model flags are cleared only when this tutorial is the current one, so
        /// disabling another controller leaves a running tutorial marked. A null fsm is tolerated.
        /// </summary>
        public void Disable()
        {
            IsRunning = false;
            if (userModel.currentTutorialId == tutorialId)
            {
                userModel.isTutorialRunning = false;
                userModel.currentTutorialId = null;
            }
            
            if (fsm != null)
            {
                fsm.Fsm.Stop();
                fsm.enabled = false;
            }
        }

        /// <summary>
        /// Virtual hooks with empty bodies here.
        /// </summary>
        public virtual void ResetTutorial()
        {
        }

        public virtual void SkipTutorial()
        {

        }

        private bool IsEarlierValidResumableStep(ResumableTutorialStep newStep, ResumableTutorialStep previousEarliestStep)
        {
            // True for a non-null step that wants to resume when there is no baseline yet, or when
            // its number is strictly lower than the baseline; ties keep the earlier state.
            return newStep != null && newStep.ShouldResume() && (previousEarliestStep == null || newStep.tutorialStep.Value < previousEarliestStep.tutorialStep.Value);
        }

    }
}
