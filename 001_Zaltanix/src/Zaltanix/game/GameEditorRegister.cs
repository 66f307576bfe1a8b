/*
 * On Start, registers five menus with the GameEditor singleton through their static instances.
 * GameEditor.instance and the five menu instances must already be set when this object's Start
 * runs.
 */
using UnityEngine;
using zaltanix.game.ui;

namespace zaltanix.game {

    public class GameEditorRegister : MonoBehaviour {

        void Start() {
            var gameEditor = zaltanix.gameeditor.GameEditor.instance;
            gameEditor.RegisterMenu(TestUIGameEditorMenu.instance);
            gameEditor.RegisterMenu(TestUIGameEditorMenu2.instance);
            gameEditor.RegisterMenu(CoreServerGameEditorMenu.instance);
            gameEditor.RegisterMenu(InAppGameEditorMenu.instance);
            gameEditor.RegisterMenu(PlayerInfoGameEditorMenu.instance);
        }
    }
}
