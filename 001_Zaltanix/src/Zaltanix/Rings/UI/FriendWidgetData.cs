/*
 * Packs what a FriendWidget needs to draw one friend row, together with the callbacks the row
 * invokes. The constructor copies nick, level and last connection from the friend and loads the
 * hexagon avatar icon through the asset provider. It also keeps the friend, countdown, static
 * model and provider so the widget can set up its gift button.
 */
using System;
using Zaltanix.Core.Game.AssetsProviders;
using zaltanix.coreserver.friends;
using UnityEngine;

namespace Zaltanix.Rings.UI
{
	public class FriendWidgetData : BaseWidgetData
	{
		public string nick;
		public int level;
		public Sprite icon;
		public Action<FriendWidget> OnDeleteSelected;
		public Action<FriendWidget> OnDeleteDeselected;
		public Action<string> OnAddFriendClicked;
        public Action<FriendWidget> OnSendGift;
		public int lastConnection;
		/// <summary>
		/// FriendWidget subtracts lastConnection from this value and reads the difference as
		/// seconds.
		/// </summary>
		public int serverTimeStamp;
		public zaltanix.chat.PhotonChatController.statusChat statusChat;
        public zaltanix.coreserver.friends.Friend friend;
        public CountDown countDown;

        public zaltanix.corebase.IGameStaticModel staticModel;
        public IAssetProvider assetProvider;

        public FriendWidgetData (IAssetProvider assetProvider,int _serverTimeStamp, zaltanix.coreserver.friends.Friend friend, zaltanix.chat.PhotonChatController.statusChat _statusChat,
		                         Action<FriendWidget> _OnDeleteSelected,
		                         Action<FriendWidget> _OnDeleteDeselected,
        Action<string> _OnAddFriendClicked,
        Action<FriendWidget> _OnSendGift,
        CountDown _countDown,
        zaltanix.corebase.IGameStaticModel gameStaticModel)
		{
            this.assetProvider = assetProvider;
            this.friend = friend;
            // These values are copied once, at construction, so a later change to the friend's
            // level or last connection shows only when new data is built. todayGifted, by
            // contrast, is read from the friend on each refresh.
            nick = friend.Nick;
			level = friend.Level;
			lastConnection = friend.LastConnection;
			serverTimeStamp = _serverTimeStamp;
			statusChat = _statusChat;
            icon = assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconCharacter(friend.Avatar, ConfigResources.TYPE_ICON.HEXAGON), false, CleanType.DONT_CLEAN);
			OnDeleteSelected = _OnDeleteSelected;
			OnDeleteDeselected = _OnDeleteDeselected;
			OnAddFriendClicked = _OnAddFriendClicked;
            OnSendGift = _OnSendGift;
            countDown = _countDown;
            staticModel = gameStaticModel;
		}
	}
}
