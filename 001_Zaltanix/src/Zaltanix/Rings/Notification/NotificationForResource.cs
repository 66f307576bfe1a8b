/*
 * Component holding only an injected static model under the "localplayer" id.
 */
using UnityEngine;
using zaltanix.corebase;
using Zenject;

namespace Zaltanix.Rings.Notification
{
	public class NotificationForResource : MonoBehaviour {
        [Inject(Id="localplayer")]
        private IGameStaticModel _staticModel;
    }
}
