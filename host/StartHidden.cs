// What a DoozyUI element set to start hidden does in a scene: its object wakes with the scene (its components get
// Awake, as the menus' widgets expect before the game first shows them), then hides until the game shows it.
using UnityEngine;

namespace Host
{
    [DefaultExecutionOrder(32000)]
    public class StartHidden : MonoBehaviour
    {
        void Awake()
        {
            gameObject.SetActive(false);
        }
    }
}
