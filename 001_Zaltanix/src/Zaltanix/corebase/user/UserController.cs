using System;
using System.Collections.Generic;
using UniRx;
using Zenject;

namespace zaltanix.corebase.user
{
	/// <summary>
	/// The client side holder of the local player's resources and nick. The subscriptions made through it are kept, so
	/// they can all be dropped at once on a restart.
	/// </summary>
	public class UserController
	{
		[Inject(Id = "localplayer")]
		private UserModel userModel;

		private List<IDisposable> localSubscriptions = new List<IDisposable>();

		public int GetResourceAmount(string resource)
		{
			ReactiveProperty<int> amount;
			if (resource != null && userModel.resources.TryGetValue(resource, out amount))
				return amount.Value;
			return 0;
		}

		public void AddResourceAmount(string resource, int amount)
		{
			ReactiveProperty<int> current = GetResource(resource);
			current.Value = current.Value + amount;
		}

		public void SpendResource(string resource, int amount)
		{
			AddResourceAmount(resource, -amount);
		}

		public string GetNick()
		{
			return userModel.nick.Value;
		}

		// A nick the player has not chosen yet is given as "name#number": the number is not shown.
		public string GetUINick()
		{
			string nick = GetNick();
			int mark = nick.IndexOf('#');
			return mark > 0 ? nick.Substring(0, mark) : nick;
		}

		public string GetIdUser()
		{
			return userModel.id_user;
		}

		public int GetElo()
		{
			return userModel.elo;
		}

		public IDisposable SubscribeLocal(string resource, Action<int> callback)
		{
			IDisposable subscription = GetResource(resource).Subscribe(callback);
			localSubscriptions.Add(subscription);
			return subscription;
		}

		public void UnSubscribeLocal(IDisposable subscription)
		{
			if (subscription == null)
				return;
			localSubscriptions.Remove(subscription);
			subscription.Dispose();
		}

		public void UnSubscribeLocalAll()
		{
			foreach (IDisposable subscription in localSubscriptions)
				subscription.Dispose();
			localSubscriptions.Clear();
		}

		private ReactiveProperty<int> GetResource(string resource)
		{
			ReactiveProperty<int> amount;
			if (!userModel.resources.TryGetValue(resource, out amount))
			{
				amount = new ReactiveProperty<int>();
				userModel.resources.Add(resource, amount);
			}
			return amount;
		}
	}
}
