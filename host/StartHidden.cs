// What a DoozyUI element set to start hidden does in a scene: its object wakes with the scene (its components get
// Awake, as the menus' widgets expect before the game first shows them), then hides until the game shows it; with
// afterStart, its components also get Start first (lists whose entries set themselves up once, in Start).
using UnityEngine;

namespace Host
{
    [DefaultExecutionOrder(32000)]
    public class StartHidden : MonoBehaviour
    {
        public bool afterStart;

        void Awake()
        {
            if (!afterStart) gameObject.SetActive(false);
        }

        void Start()
        {
            if (afterStart) gameObject.SetActive(false);
        }
    }
}
