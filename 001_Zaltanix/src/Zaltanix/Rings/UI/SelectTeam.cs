using UnityEngine;

namespace Zaltanix.Rings.UI {
    /// <summary>
    /// Its own Start and Update are empty, so all behaviour comes from BasePopupUI.
    /// </summary>
    public class SelectTeam : BasePopupUI {
        // Start is called before the first frame update
        void Start() {

        }

        // Update is called once per frame
        void Update() {

        }
    }

}
