/*
 * Four exploration actions each create their own server call from the CallFactory and pass it to
 * DoCall, which routes the server result to optional success and failure callbacks. None of them
 * sets fields on the call before it is sent.
 */
using System;
using Zaltanix.Rings.Calls.Explorer;
using zaltanix.coreserver.calls;
using Zenject;
namespace Zaltanix.Rings.Systems.ExplorerSystem
{
    public class ExplorerSystem
    {

        [Inject]CallFactory _callFactory;

        public ExplorerSystem () : base()
        {
        }

		public void SendExplorer(Action OnSuccess, Action <int> OnFail)
		{
			SendExplorerCall call = _callFactory.Create<SendExplorerCall>();


			DoCall(call,OnSuccess,OnFail);
		}
		
		public void EndExploration(Action OnSuccess, Action <int> OnFail)
		{
			EndExplorationCall call = _callFactory.Create<EndExplorationCall>();
			
			
			DoCall(call,OnSuccess,OnFail);
		}
		
		public void WatchVideo(Action OnSuccess, Action <int> OnFail)
		{
			WatchVideoCall call = _callFactory.Create<WatchVideoCall>();
			
			
			DoCall(call,OnSuccess,OnFail);
		}
		
		public void FastForward(Action OnSuccess, Action <int> OnFail)
		{
			FastForwardCall call = _callFactory.Create<FastForwardCall>();
			
			
			DoCall(call,OnSuccess,OnFail);
		}



        /// <summary>
        /// OnFail receives the error code read from the call that was sent, and either callback may
        /// be null.
        /// </summary>
        private void DoCall(CallBase call, Action OnSuccess, Action<int> OnFail)
        {
            call.Call((CallBase callObject) =>
            {
                if (OnSuccess != null) OnSuccess();
            },
        	(CallBase callObject) =>
            {
            	if (OnFail != null) OnFail(call.errorCode);
            });
        }
    }
}
