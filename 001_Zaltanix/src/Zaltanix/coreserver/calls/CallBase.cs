using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine;
using UnityEngine.Networking;
using zaltanix.coreserver.controllers;
using Zaltanix.Kernel;
using Zenject;

namespace zaltanix.coreserver.calls
{
	/// <summary>
	/// A request to the game server. The call names its command and adds its parameters; Call sends them as a JSON
	/// object (POST to the server's address and the command) and the JSON object that answers fills the call's public
	/// fields, and through them the models they hold (the player's data). An answer whose errorCode is not None, or no
	/// answer at all, ends in the fail callback.
	/// </summary>
	public class CallBase
	{
		private static readonly JsonSerializer answerSerializer = new JsonSerializer { ContractResolver = new AnswerContractResolver() };

		[JsonIgnore]
		public string command;

		[JsonProperty]
		public int errorCode = ErrorCodes.None;

		protected Dictionary<string, object> callParameters = new Dictionary<string, object>();

		[Inject]
		private CoreServerSettings coreServerSettings;

		[Inject]
		private ServerTimeController serverTimeController;

		[Inject]
		private IMessageBusGlobalSubscriber globalMessageBus;

		[Inject]
		private CallsRunner callsRunner;

		private Action<CallBase> actionOnOk;
		private Action<CallBase> actionOnFail;

		public void AddParameter(string name, string value)
		{
			callParameters[name] = value;
		}

		public void AddParameter<T>(string name, T value)
		{
			callParameters[name] = value;
		}

		public virtual void Call(Action<CallBase> actionOnOk = null, Action<CallBase> actionOnFail = null)
		{
			this.actionOnOk = actionOnOk;
			this.actionOnFail = actionOnFail;
			callsRunner.StartCoroutine(Send());
		}

		private IEnumerator Send()
		{
			string url = coreServerSettings.GetCommandUrl(command);
			byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(callParameters));
			using (UnityWebRequest request = new UnityWebRequest(url, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(body)))
			{
				request.SetRequestHeader("Content-Type", "application/json");
				yield return request.SendWebRequest();
				if (request.isNetworkError || request.isHttpError)
				{
					Debug.LogError("Server call " + command + " got no answer: " + request.error);
					errorCode = ErrorCodes.ServerUnreachable;
					OnTerminatedFail();
					yield break;
				}
				Receive(request.downloadHandler.text);
			}
		}

		private void Receive(string text)
		{
			JObject answer;
			try
			{
				answer = JObject.Parse(text);
			}
			catch (JsonException e)
			{
				Debug.LogError("Server call " + command + " got an answer that is not JSON: " + e.Message);
				errorCode = ErrorCodes.ServerUnreachable;
				OnTerminatedFail();
				return;
			}

			JToken serverTime;
			if (answer.TryGetValue("server_time", out serverTime))
			{
				serverTimeController.SetServerTimestamp((long)serverTime);
			}
			errorCode = ErrorCodes.None;
			using (JsonReader reader = answer.CreateReader())
			{
				answerSerializer.Populate(reader, this);
			}

			if (errorCode == ErrorCodes.None)
			{
				OnTerminatedOk();
			}
			else
			{
				OnTerminatedFail();
			}
		}

		protected virtual void OnTerminatedOk()
		{
			globalMessageBus.Notify(new OnCallBaseOk(this));
			if (actionOnOk != null)
			{
				actionOnOk(this);
			}
		}

		protected virtual void OnTerminatedFail()
		{
			Debug.LogWarning("Server call " + command + " failed with error code " + errorCode);
			if (actionOnFail != null)
			{
				actionOnFail(this);
			}
		}

		// The parameters a call takes are set-only properties: an answer never writes them.
		private class AnswerContractResolver : DefaultContractResolver
		{
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				if (!property.Readable && typeof(CallBase).IsAssignableFrom(property.DeclaringType))
				{
					property.Ignored = true;
				}
				return property;
			}
		}
	}
}
