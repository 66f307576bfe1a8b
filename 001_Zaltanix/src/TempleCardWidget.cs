/*
 * Shows one temple as a card with its localized name, an unlocked look when the temple is active
 * at server time, and easy-difficulty progress. Configure must run first: it wires the button and
 * stores the temple that OnEnable needs to start a countdown. When the countdown ends the card
 * locks and deactivates, and OnDisable forgets the temple, so the card needs Configure again
 * before the next timer. Clicks pass the temple id to the callback only while unlocked.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using Zenject;
using Zaltanix.Rings.UI;
using zaltanix.coreserver.controllers;
using Zaltanix.Core.Game.AssetsProviders;
using System;
using zaltanix.corebase;
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.Base;
using Zaltanix.Core.Game.Base.Model.Progress;
using DoozyUI;

public class TempleCardWidget : MonoBehaviour {
	[SerializeField]
	private Image backgroundImage;
	[SerializeField]
	private Image backgroundLockedImage;
	[SerializeField]
	private Image lockImage;
	[SerializeField]
	private Image currentProgressImage;
	[SerializeField]
	private TextMeshProUGUI currentProgressText;
	[SerializeField]
	private TextMeshProUGUI levelNameText;
	[SerializeField]
	private TextMeshProUGUI timeleftText;
	[SerializeField]
	private Button GoButton;
	[SerializeField]
	private GameObject progressTimerWidget;

    [Inject]
    ServerTimeController serverTimeController;
    [Inject(Id = "localplayer")]
    public IGameDynamicModel dynamicModel;
    [Inject]
    IGameStaticModel gameModel;
    [Inject]
    public IAssetProvider assetProvider;

    RingsGameStaticModel ringsModel;

   	/// <summary>
   	/// Cleared by Configure only for an active temple and set again when the countdown ends;
   	/// ClickedWidget ignores clicks while it is true.
   	/// </summary>
   	private bool locked = true;
    private string zoneKey;
    private Action<string> OnClick;
    Vector3 localLockScale;
    bool animatingLockflag;
    TempleStaticModel temple;

    public Button button;
    public UIButton uiButton;

    /// <summary>
    /// Runs after field injection; the cast throws if the bound static model is not a
    /// RingsGameStaticModel.
    /// </summary>
    [Inject]
    void OnInject()
    {
       	ringsModel = (RingsGameStaticModel) gameModel;
    }

    /// <summary>
    /// Removing listeners first keeps repeated Configure calls from stacking handlers; with a
    /// DoozyUI button present, ExecuteClick also runs on each click.
    /// </summary>
    void DoButton(){
        if (button != null){
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(OnClickWidget);

            if(uiButton != null){
                button.onClick.AddListener(ExecuteClick);

            }
        }
    }

    void ExecuteClick(){
        if(AudioCollection._instance != null){
        AudioCollection._instance.Play("ui_click");
        }
        uiButton.ExecuteButtonClick();
    }

    public void Configure(TempleStaticModel temple,Action<string> callback){
        this.DoButton();
        this.temple = temple;

        this.levelNameText.text = LanguageWrapper.Get("CH_"+ temple.name + "_NAME", LanguageSheetType.CHAPTERS);

        this.localLockScale = lockImage.rectTransform.localScale;
       	this.animatingLockflag = false;

        zoneKey = temple.id;
        OnClick = callback;

        var model =ringsModel.GetZoneLevelModelKeysByZoneAndDifficult(zoneKey, RingsGameStaticModel.DIFFICULT_TYPE.EASY);

        var maxLvl = model.Count;
        locked = true;

        // Only an active temple unlocks; otherwise the card keeps its locked visuals and stays
        // locked.
        if(temple.IsActive(serverTimeController.GetServerTime())){
            //Condiciones para desbloquearlo
            this.backgroundImage.sprite = assetProvider.ProvideResourceByName<Sprite>(temple.background);
            this.backgroundImage.gameObject.SetActive(true);
            this.backgroundLockedImage.gameObject.SetActive(false);
            this.lockImage.gameObject.SetActive(false);
            locked = false;
        }
        // A missing progress record counts as zero; e.g. level 6 of 24 gives a quarter fill and
        // 25%, and the int cast truncates, so 2 of 3 shows 66%.
        var p =dynamicModel.GetProgressByTemplateId(zoneKey+"_EASY");
        float value = 0;
        if(p != null) value =(int) p.currentLevel;
        
        var percentage = value/maxLvl;

        this.currentProgressImage.fillAmount = percentage;

        currentProgressText.text = (int)(percentage*100) + "%";
    }

    /// <summary>
    /// Skipped until Configure sets the temple; int.MaxValue from GetTimeleft means no end, so the
    /// timer is hidden.
    /// </summary>
    void OnEnable(){
        if(temple == null)
            return;
        int timeleft = temple.GetTimeleft(serverTimeController.GetServerTime());
        if(timeleft == int.MaxValue) {
            progressTimerWidget.SetActive(false);
        }else{
            progressTimerWidget.SetActive(true);
            var elapsed = temple.GetElapsedTime(serverTimeController.GetServerTime());
            var percentage = (int)(((float)timeleft*100)/(timeleft+elapsed));
            StartCoroutine(UpdateTimer(timeleft,timeleft+elapsed));
        }
    }

    /// <summary>
    /// Stops every coroutine on this component and forgets the temple.
    /// </summary>
    void OnDisable(){
        StopAllCoroutines();
        temple = null;
    }

    /// <summary>
    /// Ticks once per WaitForSeconds(1) and shows days, hours and minutes, dropping seconds; e.g.
    /// 90061 seconds reads 1D 1H 1M, and the minutes change only every 60 ticks.
    /// </summary>
    IEnumerator UpdateTimer(int seconds, int total){
        TimeSpan span = TimeSpan.FromSeconds(seconds);
        string timeText = span.Days+"D  "+span.Hours+"H  "+span.Minutes+"M";
        this.timeleftText.text = timeText;
        while(seconds > 0){
            yield return new WaitForSeconds(1f);
            seconds--;
            span = TimeSpan.FromSeconds(seconds);
            timeText = span.Days+"D  "+span.Hours+"H  "+span.Minutes+"M";
            this.timeleftText.text = timeText;
        }
        // At zero the card locks and hides; deactivation triggers OnDisable, which ends this
        // coroutine.
        this.backgroundImage.gameObject.SetActive(false);
        this.backgroundLockedImage.gameObject.SetActive(true);
        this.lockImage.gameObject.SetActive(true);
        locked=true;
        this.timeleftText.text = LanguageWrapper.Get("BU_COMING_SOON", LanguageSheetType.BUILDER);

        this.gameObject.SetActive(false);
    }

   	/// <summary>
   	/// Delays the callback by the DoozyUI click animation's duration so the animation finishes
   	/// first.
   	/// </summary>
   	public void OnClickWidget(){
           if(uiButton != null && uiButton.AreOnClickAnimationsEnabled)
           {
               float animationDuration = uiButton.GetOnClickAnimationsDuration;
               LaunchFunction(animationDuration, ClickedWidget);
               return;
           }
           ClickedWidget();
    }

    void ClickedWidget(){
        if(OnClick != null && !locked){
            OnClick(zoneKey);
        }
    }

    /// <summary>
    /// Positive durations defer the action through a coroutine that disabling cancels; other
    /// durations run it at once.
    /// </summary>
    protected void LaunchFunction(float _duration, Action _function)
    {
        if (_duration > 0)
        {
            StartCoroutine(LaunchFunctionRoutine(_duration, _function));
        }
        else
        {
            if (_function != null) _function();
        }
    }

    IEnumerator LaunchFunctionRoutine(float _duration, Action _function)
    {
        yield return new WaitForSeconds(_duration);
        if (_function != null) _function();
    }

    /// <summary>
    /// Pulses the lock to 1.07 times its saved scale and back, each half lasting about a quarter
    /// second because time rises by four times deltaTime per frame.
    /// </summary>
    IEnumerator AnimateLock(){
        animatingLockflag =true;
        float time = 0;
        Vector3 finalLockScale = localLockScale * 1.07f;
        while (time < 1){
            time += Time.deltaTime*4;
            Vector3 lockScale = Vector3.Lerp(this.localLockScale, finalLockScale, time);
            this.lockImage.rectTransform.localScale = lockScale;
            yield return new WaitForEndOfFrame();
        }
        time = 0;
        while (time< 1){
            time += Time.deltaTime*4;
            Vector3 lockScale = Vector3.Lerp(finalLockScale, this.localLockScale, time);
            this.lockImage.rectTransform.localScale = lockScale;
            yield return new WaitForEndOfFrame();
        }
        animatingLockflag = false;
    }
}
