/*
 * Drives one chat room button in the picker. Awake caches the label, Button and DoozyUI button, so
 * Setup must come after it. A click optionally waits out the punch-scale animation, then reports
 * the room key, disables this button and publishes OnSelectedEvent on the bus. Every other
 * subscribed widget re-enables itself on that event, so only the chosen room stays
 * non-interactable.
 */
using Zaltanix.Messaging;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
[RequireComponent(typeof(DoozyUI.UIButton))]
public class ChatRoomWidget : MonoBehaviour
{
    internal TMP_Text channelNameLabel;
    Button button;
    DoozyUI.UIButton uiButton;
    Action<string> OnClickHandler;
    string key;
    IMessageBus bus;

    private void Awake()
    {
        channelNameLabel = GetComponentInChildren<TMP_Text>();
        button = GetComponent<Button>();
        uiButton = GetComponent<DoozyUI.UIButton>();
    }

    public void Setup(IMessageBus bus, string labelValue, string key, Action<string> OnClickHandler)
    {
        this.key = key;
        this.bus = bus;
        // Listens for selections made by any widget on the same bus.
        this.bus.Subscribe<OnSelectedEvent>(OnChangeSelected);
        this.channelNameLabel.text = labelValue;
        // Clearing listeners first keeps a repeated Setup from registering the click twice.
        this.button.onClick.RemoveAllListeners();
        this.button.onClick.AddListener(ExecuteButtonClick);
        this.OnClickHandler = OnClickHandler;
    }

    private void OnChangeSelected(IMessageBusEvent obj)
    {
        // The comparison is by reference, so only the widget that raised the event stays disabled.
        if (((OnSelectedEvent)obj).sender != this) SetupAsUnselected();
    }

    public void SetupAsSelected()
    {
        button.interactable = false;
    }

    public void SetupAsUnselected()
    {
        button.interactable = true;
    }

    protected void ExecuteButtonClick()
    {
        if (uiButton!=null && uiButton.onClickAnimationSettings.punchScaleEnabled)
        {
            float animationPunchDuration = uiButton.onClickAnimationSettings.punchScaleDuration;
            // The delay is invoked by method name string, so renaming ExecuteClick would silently
            // stop delayed clicks.
            Invoke("ExecuteClick", animationPunchDuration);
        }
        else
        {
            ExecuteClick();
        }
    }

    void ExecuteClick()
    {
        if (OnClickHandler != null) OnClickHandler(key);
        SetupAsSelected();
        bus.Notify<OnSelectedEvent>(new OnSelectedEvent(this));
    }
}

/// <summary>
/// Bus event naming the widget that was just selected.
/// </summary>
struct OnSelectedEvent : IMessageBusEvent
{
    internal ChatRoomWidget sender;

    public OnSelectedEvent(ChatRoomWidget sender)
    {
        this.sender = sender;
    }
}
