/*
 * Defines the custom PlayMaker actions that tutorial state machines are built from; all but
 * ResumableTutorialStep appear under the Zaltanix/Tutorial category. Many fetch the
 * TutorialController on the machine's owner object and act through its fields: the input filter,
 * menus, progress, analytics and message bus. Most call Finish at once, while FilterInput,
 * CheckLevel5 and WaitInvocationMenuOpen move the machine by sending it named events. Completion
 * goes through the controller, and several actions share static flags on TaskInitTutorial.
 * ResumableTutorialStep is the base that the controller scans to choose where a tutorial restarts.
 */
using System;
using System.Collections.Generic;
using Zaltanix.Core.Analytics;
using Zaltanix.Controllers.Tutorial;
using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.Events;
using Zaltanix.Kongregate.Analytics.Collectors;
using Zaltanix.Rings.Camera;
using Zaltanix.Rings.UI;
using Zaltanix.Rings.UI.Tutorial;
using Zaltanix.Tasks;
using DoozyUI;
using DG.Tweening;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.Tutorial.Actions
{
    [ActionCategory("Zaltanix/Tutorial")]
    public class SetTutorialProgress : FsmStateAction
    {
        public FsmInt progressLevel;

        public SetTutorialProgress()
        {
            
        }            

        /// <summary>
        /// Goes through SetProgress, so a level that is not higher than the stored one is ignored
        /// and a completed tutorial is left as it is.
        /// </summary>
        public override void OnEnter()
        {
            TutorialController tutorialController = Owner.GetComponent<TutorialController>();
            tutorialController.SetProgress(progressLevel.Value);
            Finish();
        }
    }

    [ActionCategory("Zaltanix/Tutorial")]
    public class DisableGameObjects : FsmStateAction
    {
        public FsmGameObject[] disableObjects;

        public DisableGameObjects()
        {
            
        }            

        /// <summary>
        /// Objects that carry a UIElement are hidden through that component instead of being
        /// deactivated; all other objects are deactivated.
        /// </summary>
        public override void OnEnter()
        {
            foreach (FsmGameObject go in disableObjects)
            {
                UIElement trackedUI = go.Value.GetComponent<UIElement>();
                if (trackedUI != null)
                {
                    trackedUI.Hide(true);
                }
                else
                {
                    go.Value.SetActive(false);
                }
            }
            Finish();
        }
    }

    [ActionCategory("Zaltanix/Tutorial")]
    public class EnableGameObjects : FsmStateAction
    {
        public FsmGameObject[] enableObjects;

        public EnableGameObjects()
        {
            
        }            

        /// <summary>
        /// Here the test is for BaseMenuUI rather than UIElement: a menu is initialized before its
        /// element is shown, and anything else is simply activated.
        /// </summary>
        public override void OnEnter()
        {
            foreach (FsmGameObject go in enableObjects)
            {
                BaseMenuUI trackedUI = go.Value.GetComponent<BaseMenuUI>();
                if (trackedUI != null)
                {
                    trackedUI.Initialize();
                    trackedUI.uiElement.Show(true);
                }
                else
                {
                    go.Value.SetActive(true);
                }
            }
            Finish();
        }
    }

    [ActionCategory("Zaltanix/Tutorial"), HutongGames.PlayMaker.Tooltip("Limita el input al establecido en la accion")]
    public class FilterInput : FsmStateAction
    {
        [HutongGames.PlayMaker.Tooltip("Nombre del GameObject de la escena que acepta input y provoca que se llame el callback (si es \"\" todos aceptan input)")]
        public FsmString clickableObject;

        [HutongGames.PlayMaker.Tooltip("Nombre de los GameObject de la escena que acepta input pero no provocan que se llamen los callbacks")]
        public FsmString[] clickableWithoutCallbackObjects;

        /// <summary>
        /// When true, OnEnter schedules an automatic press of the clickable object's Button.
        /// </summary>
        public FsmBool forceTimeout = false;

        public FilterInput()
        {            
        }

        public override void Reset()
        {
            clickableObject = "fdsagdfhgfdhdgasd";
            clickableWithoutCallbackObjects = null;
        }            

        /// <summary>
        /// Copies the FSM string values into the module so that input only reaches the named
        /// objects, then wires two callbacks that send events back to this machine. Finish runs
        /// straight away, but the callbacks stay on the module until UnfilterInput or
        /// FinishTutorial clears them.
        /// </summary>
        public override void OnEnter()
        {
            TutorialController tc = Owner.GetComponent<TutorialController>();
            FilteredInputModule inputModule = tc.inputModule;
            inputModule.clickableObject = clickableObject.Value;
            String[] clickableWithoutCallbackObjects = new string[this.clickableWithoutCallbackObjects.Length];
            for (int i = 0; i < this.clickableWithoutCallbackObjects.Length; i++)
                clickableWithoutCallbackObjects[i] = this.clickableWithoutCallbackObjects[i].Value;
                
            inputModule.clickableWithoutCallbackObjects = clickableWithoutCallbackObjects;
            inputModule.onTouchUnhandled = delegate() { Fsm.Event("OnTouchUnhandled"); };
            // Stopping the module's coroutines first cancels a pending forced timeout, so it does
            // not fire after a real tap.
            inputModule.onTouchHandled = delegate() {
                    inputModule.StopAllCoroutines();
                    Fsm.Event("OnTouchHandled");                
                };

            if (forceTimeout.Value)
            {
                // The object is looked up by name in the scene. The timeout starts only when the
                // object has a Button, and when it expires it presses that button and sends the
                // same event a real tap would.
                GameObject obtainedGO = GameObject.Find(clickableObject.Value);
                Button uiButton = obtainedGO.GetComponent<Button>();
                if (uiButton != null)
                {
                    inputModule.StartCoroutine(inputModule.WaitAndTimeout(delegate()
                        {
                            uiButton.onClick.Invoke();                     
                            Fsm.Event("OnTouchHandled");
                        }));
                }

            }
            Finish();
        }

        /// <summary>
        /// Leaving the state cancels any forced timeout still waiting on the module.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            TutorialController tc = Owner.GetComponent<TutorialController>();
            FilteredInputModule inputModule = tc.inputModule;
            inputModule.StopAllCoroutines();
        }
    }

    [ActionCategory("Zaltanix/Tutorial"), HutongGames.PlayMaker.Tooltip("Elimina las limitaciones en el input")]
    public class UnfilterInput : FsmStateAction
    {
        public UnfilterInput()
        {            
        }

        public override void Reset()
        {
            
        }            

        public override void OnEnter()
        {
            TutorialController tc = Owner.GetComponent<TutorialController>();
            FilteredInputModule inputModule = tc.inputModule;
            Unfilter(inputModule);
            Finish();
        }

        /// <summary>
        /// Reused by FinishTutorial; resets every field that FilterInput sets on the module.
        /// </summary>
        public static void Unfilter(FilteredInputModule inputModule)
        {
            inputModule.clickableObject = null;
            inputModule.clickableWithoutCallbackObjects = null;
            inputModule.onTouchUnhandled = null;
            inputModule.onTouchHandled = null;
        }
    }

    [ActionCategory("Zaltanix/Tutorial"), HutongGames.PlayMaker.Tooltip("Elimina las limitaciones en el input")]
    public class ShowArrow : FsmStateAction
    {
        public FsmVector2 position;
        public FsmVector3 rotation;
        public FsmString targetName;

        public ShowArrow()
        {
            
        }
            
        public override void OnEnter()
        {
            ArrowController arrowController = MenuProvider.GetMenu<ArrowController>(TYPE_MENU.ArrowController);
            // Rotation is given as Euler angles in degrees and converted to a quaternion before
            // the arrow is set up and shown.
            arrowController.Setup(targetName.Value, position.Value, Quaternion.Euler(rotation.Value.x, rotation.Value.y, rotation.Value.z));
            arrowController.uiElement.Show(true);
            Finish();
        }
    }

    [ActionCategory("Zaltanix/Tutorial"), HutongGames.PlayMaker.Tooltip("Elimina las limitaciones en el input")]
    public class HideArrow : FsmStateAction
    {
        public HideArrow()
        {            

        }

        public override void OnEnter()
        {            
            ArrowController arrowController = MenuProvider.GetMenu<ArrowController>(TYPE_MENU.ArrowController);
            // Clears the arrows on the controller before its element is hidden.
            arrowController.HideArrows();
            arrowController.uiElement.Hide(true);
            Finish();
        }
    }

    [ActionCategory("Zaltanix/Tutorial"), HutongGames.PlayMaker.Tooltip("Elimina las limitaciones en el input")]
    public class GoToInvokationBuilding : FsmStateAction
    {
        public GoToInvokationBuilding()
        {            

        }

        public override void OnEnter()
        {
            TutorialController tc = Owner.GetComponent<TutorialController>();
            tc.buildingManager.ShowBuildingByTemplateID("INVOCATION");            
            Finish();
        }
    }

    [ActionCategory("Zaltanix/Tutorial"), HutongGames.PlayMaker.Tooltip("Completa el tutorial")]
    public class FinishTutorial : FsmStateAction
    {
        /// <summary>
        /// Set by TutorialController.Enable when its scan reaches this action; the field's type
        /// resolves to the delegate nested at the end of this class, not to the controller's
        /// delegate of the same name.
        /// </summary>
        private OnTutorialFinished _finishCallback;

        public FinishTutorial()
        {
        }

        public void SetFinishCallback(OnTutorialFinished finishCallback)
        {
            _finishCallback = finishCallback;
        }

        /// <summary>
        /// Finish comes first, then the completion work, then the controller's callback, which
        /// stops and disables the whole machine.
        /// </summary>
        public override void OnEnter()
        {
            Finish();
            DoFinishTutorial();
            if (_finishCallback != null) _finishCallback();
        }

        /// <summary>
        /// Undoes the running state in order: input filter off, user model flags cleared, progress
        /// set to the completion level, static flag cleared. The completion event is sent even when
        /// SetProgress made no write, unlike Enable, which tracks completion only after a write.
        /// </summary>
        public void DoFinishTutorial()
        {
            TutorialController tc = Owner.GetComponent<TutorialController>();

            FilteredInputModule inputModule = tc.inputModule;
            UnfilterInput.Unfilter(inputModule);

            var userModel = tc.userModel;
            userModel.isTutorialRunning = false;
            userModel.currentTutorialId = null;
            tc.SetProgress(TutorialController.COMPLETED_PROGRESS_LEVEL);
            TaskInitTutorial.TutorialRunnig = false;
            tc.TrackTutorialCompletion();            
        }

        public delegate void OnTutorialFinished();
    }

    [ActionCategory("Zaltanix/Tutorial"), HutongGames.PlayMaker.Tooltip("Rotates de camera")]
    public class SetWaitLevel5 : FsmStateAction
    {
        public FsmBool wait;

        public SetWaitLevel5()
        {            

        }

        public override void OnEnter()
        {            
            // Writes the static flag that CheckLevel5 later reads.
            TaskInitTutorial.WaitingLevel5 = wait.Value;
            Finish();
        }
    }

    [ActionCategory("Zaltanix/Tutorial"), HutongGames.PlayMaker.Tooltip("Rotates de camera")]
    public class CheckLevel5 : FsmStateAction
    {
        public CheckLevel5()
        {            

        }

        /// <summary>
        /// Never calls Finish; sends OnEndLevel when the flag is clear and NotEndLevel otherwise,
        /// and relies on transitions for these events to leave the state.
        /// </summary>
        public override void OnEnter()
        {
            if (!TaskInitTutorial.WaitingLevel5)
            {
                Fsm.Event("OnEndLevel");
            }
            else
            {
                Fsm.Event("NotEndLevel");
            }
        }
    }

    [ActionCategory("Zaltanix/Tutorial"), HutongGames.PlayMaker.Tooltip("Rotates de camera")]
    public class CenterOnRecTransform : FsmStateAction
    {
        [HutongGames.PlayMaker.Tooltip("Dialog localization tab")]        
        public FsmGameObject recTransform;
        public CenterOnRecTransform()
        {            

        }

        public override void OnEnter()
        {
            TutorialController tc = Owner.GetComponent<TutorialController>();
            // The referenced object must carry a RectTransform, which the map menu centers on.
            RectTransform centerRecTransform = recTransform.Value.GetComponent<RectTransform>(); 
            tc.mapMenu.CenterToItem(centerRecTransform);
            Finish();
        }
    }

    [ActionCategory("Zaltanix/Tutorial"), HutongGames.PlayMaker.Tooltip("Rotates de camera")]
    public class CenterOnShopSection : FsmStateAction
    {
        [HutongGames.PlayMaker.Tooltip("Dialog localization tab")]        
        public ShopSectionWidgetData.SHOP_SECTION _section;
        public CenterOnShopSection()
        {            

        }

        public override void OnEnter()
        {
            TutorialController tc = Owner.GetComponent<TutorialController>();            
            // shopMenu is fetched from MenuProvider on each access.
            tc.shopMenu.CenterSection(_section,"GOLD");
            Finish();
        }
    }

    [ActionCategory("Zaltanix/Tutorial"), HutongGames.PlayMaker.Tooltip("Rotates de camera")]
    public class AutoRotateCamera : FsmStateAction
    {
        [HutongGames.PlayMaker.Tooltip("Dialog localization tab")]        
        public FsmFloat finalRotation; 
        public BuildingPortraitCamera portraitCamera;
        public AutoRotateCamera()
        {            

        }

        public override void OnEnter()
        {
            // With no camera assigned the state finishes at once; otherwise it finishes only from
            // the camera's completion callback.
            if(portraitCamera!=null)
                portraitCamera.AutoMoveCamera("INVOCATION",()=>{Finish();},1f);
            else
                Finish();
        }
    }

    [ActionCategory("Zaltanix/Tutorial"), HutongGames.PlayMaker.Tooltip("Rotates de camera")]
    public class SetMinCharactersToOpenBattle : FsmStateAction
    {
        [HutongGames.PlayMaker.Tooltip("Dialog localization tab")]        
        public FsmInt minCharacters; 
        public SetMinCharactersToOpenBattle()
        {            

        }

        public override void OnEnter()
        {
            TutorialController tc = Owner.GetComponent<TutorialController>();
            tc.battleMenu.SetMinCharactersSelected(minCharacters.Value);
            Finish();
        }
    }

    [ActionCategory("Zaltanix/Tutorial"), HutongGames.PlayMaker.Tooltip("Shows arrow over 3D object")]
    public class Show3DArrow : FsmStateAction
    {
        [HutongGames.PlayMaker.Tooltip("Dialog localization tab")]        
        public FsmString target; 
        public Show3DArrow()
        {            

        }

        public override void OnEnter()
        {
            ArrowController arrowController = MenuProvider.GetMenu<ArrowController>(TYPE_MENU.ArrowController);
            arrowController.Show3DArrow(target.Value);
            arrowController.uiElement.Show(true);
            Finish();
        }
    }

    [ActionCategory("Zaltanix/Tutorial"), HutongGames.PlayMaker.Tooltip("Hides the dialog menu")]
    public class WaitInvocationMenuOpen : FsmStateAction
    {
        TutorialController tutorialController;
        public WaitInvocationMenuOpen()
        {
        }

        public override void OnEnter()
        {
            // Does not finish on entry; the state stays active until the bus delivers an
            // InvokationEventMenuOpen.
            tutorialController = Owner.GetComponent<TutorialController>();
            tutorialController.bus.Subscribe<InvokationEventMenuOpen>(OnInvocation); 

        }

        /// <summary>
        /// On the first event it sends OnInvocationMenuOpen, unsubscribes so later events are
        /// ignored, then finishes.
        /// </summary>
        void OnInvocation(Messaging.IMessageBusEvent data)
        {
            Fsm.Event("OnInvocationMenuOpen");
            tutorialController.bus.UnSubscribe<InvokationEventMenuOpen>(OnInvocation); 
            Finish();
        }
    }

    [ActionCategory("Zaltanix/Tutorial"), HutongGames.PlayMaker.Tooltip("Envia el evento de analitica del paso de tutorial")]
    public class TrackTutorialStep : FsmStateAction
    {
        public FsmInt tutorialStep;
        public FsmString description;
        public TrackTutorialStep()
        {

        }

        /// <summary>
        /// The highest step sent is stored in PlayerPrefs under tutorial_step, starting from -1,
        /// and any step at or below it is skipped. Example: with 12 stored, step 10 is skipped,
        /// while step 13 is sent and 13 is stored.
        /// </summary>
        public override void OnEnter()
        {
            int currentTutorialStep = PlayerPrefs.GetInt("tutorial_step",-1);
            
            if(currentTutorialStep >= tutorialStep.Value)
            {
                Finish();
                return;                
            }

            var tutorialController = Owner.GetComponent<TutorialController>();
            IAnalyticsProvider analyticsProvider = tutorialController.analyticsProvider;
            List<string> subTypes = new List<string>() { "Tutorial", tutorialController.tutorialId.ToString() };
            analyticsProvider.SendEvent(new DesignEvent(tutorialStep.Value.ToString(), null, subTypes, 0f));
            PlayerPrefs.SetInt("tutorial_step", tutorialStep.Value);

            // Steps above 100 count as the ARENA chapter, so step 100 is INITIAL and step 101 is
            // ARENA.
            var chapter = "INITIAL";
            if (tutorialStep.Value > 100)
                chapter = "ARENA";

            // Only steps 59 and 108 pass true as the last argument to Collect.
            bool isAtTutorialFinished = tutorialStep.Value == 59 || tutorialStep.Value == 108;

            // The collector may return null, in which case no tutorial_step_ends event is added to
            // the external analytics API.
            var parameters = tutorialController.tutorialStepEndsCollector.Collect(chapter, description.Value, tutorialStep.Value, isAtTutorialFinished);
            if (parameters != null)
                tutorialController.kongregateController.API.Analytics.AddEvent("tutorial_step_ends", parameters);           

            Finish();
        }
    }

    [ActionCategory("Zaltanix/Tutorial"), HutongGames.PlayMaker.Tooltip("Hides the dialog menu")]
    public class ZoomAction : FsmStateAction
    {
        public Transform animatedGo;
        public FsmVector2 endValue;
        public FsmFloat duration;

        public ZoomAction()
        {

        }

        public override void OnEnter()
        {
            // The tween starts and the state finishes without waiting for it to end.
            animatedGo.DOScale(endValue.Value, duration.Value);
            Finish();
        }
    }

    [ActionCategory("Zaltanix/Tutorial"), HutongGames.PlayMaker.Tooltip("Hides the dialog menu")]
    public class FadeAction : FsmStateAction
    {
        public Image imageToFade;
        public FsmFloat endValue;
        public FsmFloat duration;

        public FadeAction()
        {

        }

        public override void OnEnter()
        {
            // As with ZoomAction, the fade keeps running after the state finishes.
            imageToFade.DOFade(endValue.Value, duration.Value);
            Finish();
        }
    }


    [ActionCategory("Zaltanix/Tutorial"), HutongGames.PlayMaker.Tooltip("Hides the dialog menu")]
    public class ShowGolemPopup : FsmStateAction
    {
        public ShowGolemPopup()
        {

        }

        public override void OnEnter()
        {
            string menu = "GOLEM_D";  
            string chapter = "CHAPTER1";  
            // The static running flag is cleared before the chapter popup opens.
            TaskInitTutorial.TutorialRunnig = false;
            MenuProvider.EnablePresentChapterPopup(menu,chapter,null,true,null);     
            Finish();
        }
    }

    /// <summary>
    /// Base for the steps the controller can resume from. ShouldResume returns false here, so
    /// Enable never selects a state that holds a plain instance; a subclass must override
    /// ShouldResume for its state to be chosen.
    /// </summary>
    public class ResumableTutorialStep : FsmStateAction
    {
        [HutongGames.PlayMaker.Tooltip("Indice del paso para determinar por que paso se retoma el tutorial")]
        public FsmInt tutorialStep;

        public ResumableTutorialStep()
        {            
        }

        public override void Reset()
        {
            // -1 is the default step number; Enable compares these numbers and prefers lower ones.
            tutorialStep = -1;
        }

        public override void OnEnter()
        {
            // Has no behaviour of its own when entered; it only marks the state for the scan in
            // TutorialController.Enable.
            Finish();
        }

        public virtual bool ShouldResume()
        {
            return false;
        }

        public virtual void SkipTutorialStep()
        {
        }
    }
}
