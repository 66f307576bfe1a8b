/*
 * Tracks which chat channels the client has joined, grouped by channel kind, and remembers the
 * last chosen channel between sessions. Initialize must run first: it stores the chat controller,
 * creates the map and registers a callback. When chat connects, that callback joins the saved
 * channel, or the localized default room, as the DEFAULT kind. Every join goes through
 * SubscribeToChannelType, which asks the chat controller to join and records the name under the
 * kind's enum name. SetCurrentChannel also writes the name to PlayerPrefs under "channelName",
 * which the static currentChannel reads back.
 */
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon.Chat;

public class ChatChannelsController
{

    public enum TYPE_CHANNEL
    {
        NONE = -1,
        DEFAULT = 0,
        GENERAL = 1,
        CLAN = 2,
        OTHER = 3,
        MAX = 4
    }

    private IChatController chat;
    /// <summary>
    /// Keys are TYPE_CHANNEL names from ToString, such as "GENERAL"; values are the channel names
    /// joined under that kind, and a name joined twice is listed twice.
    /// </summary>
    private Dictionary<string, List<string>> subscribedChannels;

    private string defaultChannel = "DEFAULT-1";
    private string[] generalChannels = new string[] { "ES", "EN" };

    private ChatClient clientChat 
	{
        get
        {
            return chat.getChatClient();
        }
	}
    public TYPE_CHANNEL currentTypeChannel{get;private set;}

	/// <summary>
	/// Static, so UI code can read the saved channel without an instance; with nothing saved it
	/// falls back to the localized default room name.
	/// </summary>
	public static string currentChannel
    {
        get 
        {
            return PlayerPrefs.GetString("channelName", defaultCurrentChannel);
        }
    }

    public void Initialize( IChatController _chat )
    {
        chat = _chat;
        subscribedChannels = new Dictionary<string, List<string>>();
        currentTypeChannel = TYPE_CHANNEL.NONE;

        chat.SubscribeToChatConnected(OnChatConnected);
    }
    private static string defaultCurrentChannel
    {
        get {
            return LanguageWrapper.Get("BU_DEFAULT_ROOM", LanguageSheetType.BUILDER);
        }
    }
    private void OnChatConnected()
    {
        SetCurrentChannel(TYPE_CHANNEL.DEFAULT,currentChannel);
    }

    /// <summary>
    /// Only DEFAULT and GENERAL produce a name, and that name is the enum name itself: GENERAL
    /// joins a channel called "GENERAL". Every other kind leaves the name empty and nothing
    /// happens.
    /// </summary>
    public void SubscribeToChannel( TYPE_CHANNEL _typeChannel )
    {
		string _channelName = string.Empty;

		switch( _typeChannel )
		{
		case TYPE_CHANNEL.DEFAULT:
			_channelName = _typeChannel.ToString();
			break;
		case TYPE_CHANNEL.GENERAL:
			_channelName = _typeChannel.ToString();
			break;
		}

		if (!string.IsNullOrEmpty(_channelName))
		{
			SubscribeToChannelType(_typeChannel,_channelName);
		}
	}

    public void SetCurrentChannel( TYPE_CHANNEL _typeChannel,string channel )
    {
		// A null or empty name leaves the subscriptions, currentTypeChannel and the saved channel
		// unchanged.
		if (!string.IsNullOrEmpty(channel))
		{
            SubscribeToChannelType(_typeChannel, channel);
			
			currentTypeChannel = _typeChannel;
			PlayerPrefs.SetString("channelName", channel);
            // Save writes the preference out at once, so the choice is restored by currentChannel
            // on the next run.
            PlayerPrefs.Save();
        }
    }

    public void UnsubscribeToChannel( TYPE_CHANNEL _typeChannel )
    {
    }

    private void SubscribeToChannelType(TYPE_CHANNEL _typeChannel, string _channelName)
    {
        string _stTypeChannel = _typeChannel.ToString();
        
        chat.SuscribeToChannel(_channelName, 0);
        // An existing key with a null list gets a fresh list before the name is appended.
        if(subscribedChannels.ContainsKey(_stTypeChannel))
        {
            if(subscribedChannels[_stTypeChannel] == null)
            {
                subscribedChannels[_stTypeChannel] = new List<string>();
            }

            subscribedChannels[_stTypeChannel].Add(_channelName);
        }
        else
        {
            List<string> channel = new List<string>();
            channel.Add(_channelName);
            subscribedChannels.Add(_stTypeChannel, channel);
        }
    }

    private void UnsubscribeToChannelType( TYPE_CHANNEL _typeChannel , string _channelName )
    {
        string _stTypeChannel = _typeChannel.ToString();

        // The chat unsubscribe runs whenever the kind has an entry, even if this name is not in
        // its list; Remove takes out only the first occurrence.
        if(subscribedChannels.ContainsKey(_stTypeChannel))
        {
            chat.UnsubscribeToChannel(_channelName);
            
            List<string> channels = subscribedChannels[_stTypeChannel];
            if(channels != null && channels.Contains(_channelName))
            {
                channels.Remove(_channelName);
            }
        }
    }

}
