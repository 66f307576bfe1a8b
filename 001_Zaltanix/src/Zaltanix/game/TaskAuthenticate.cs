/*
 * Startup task that may sign in through the social authentication system and then links that
 * account to the game user on the server. DoStart either completes at once or calls Authenticate.
 * Both callbacks complete the task, and a success also subscribes to LoginOkEvent. On that event
 * the task checks the link and creates it if the server reports it missing.
 */
using System;

using zaltanix.coreserver;
using zaltanix.coreserver.calls;

using Zaltanix.Core.Game.Authentication;

using Zaltanix.Messaging;
using Zaltanix.Kernel;
using zaltanix.kernel;

using zaltanix.corebase.user;
using zaltanix.coreserver.calls.user;

using Zenject;

namespace zaltanix.game
{
    public class TaskAuthenticate : zaltanix.taskmanager.Task
    {
        [Inject] IAuthenticationSystem _authenticateSystem;
        [Inject] UserModel _userModel;
        [Inject] CallFactory _callFactory;
        [Inject] IMessageBusGlobalSubscriber _messageBus;
        [Inject] protected CoreServerSettings serverSettings;

        protected override void DoStart()
        {
            UnityEngine.Debug.Log("#test# empieza auth ");
            if(serverSettings.AvoidSocialLinking){
                Complete();
                return;
            }

            // A device that has authenticated before but is not signed in now signs in again.
            // Otherwise only the first run tries. For example, a fresh install with both flags
            // false takes the next branch.
            if(PlayerPrefsX.GetBool("HasBeenAuthenticated", false) && !_authenticateSystem.IsAuthenticated())
            {
                _authenticateSystem.Authenticate(
                    OnAuthenticateSuccess,
                    OnAuthenticateFailed
                );
            }
            else if(!PlayerPrefsX.GetBool("HasTriedAuthentication", false))
            {
                // The flag is set before the attempt, so a failed first try is not repeated on
                // later starts.
                PlayerPrefsX.SetBool("HasTriedAuthentication", true);

                _authenticateSystem.Authenticate(
                    OnAuthenticateSuccess,
                    OnAuthenticateFailed
                );
            }
            else
            {
                Complete();
            }
        }

        void OnAuthenticateSuccess(string info)
        {
            // The link check waits for LoginOkEvent, which can arrive after this task has
            // completed.
            _messageBus.Subscribe<LoginOkEvent>(OnLoginOk);
            Complete();
        }

        void OnAuthenticateFailed(string info)
        {
            Complete();
        }

        void OnLoginOk(IMessageBusEvent message)
        {
            // Unsubscribing first means the handler runs only once per subscription.
            _messageBus.UnSubscribe<LoginOkEvent>(OnLoginOk);

            if (_userModel.IsUserModelLinked)
                return;

            if (!_authenticateSystem.IsAuthenticated())
                return;

            var call = _callFactory.Create<CallCheckLink>();
            call.id = _authenticateSystem.GetUserId();
            call.Call(
                reply =>
                {
                    return;
                },
                reply =>
                {
                    // Only the missing-link error leads to creating the link; every other reply is
                    // ignored.
                    if (reply.errorCode == ErrorCodes.SocialNetworkLinkDoesNotExist)
                    {
                        var linkCall = _callFactory.Create<CallUpdateLink>();
                        linkCall.idUser = _userModel.id_user;
                        linkCall.id = _authenticateSystem.GetUserId();
                        linkCall.socialNetwork = _authenticateSystem.SocialNetworkName;
                        linkCall.Call(
                            linkReply =>
                            {
                                return;
                            },
                            linkReply =>
                            {
                                return;
                            });
                    }

                    return;
                });
        }
    }
}
