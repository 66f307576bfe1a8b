// The designers' tools of the CG_DEBUG build: the battle editor, opened by the main menu's debug button, with its
// controls (a campaign level loaded, its waves edited, saved and entered as a battle), and the skills test scene
// (SkillsTest, which designers open directly, the host's `scene SkillsTest`): every character view on its stand, the
// test UI whose Chars and Skills buttons open the characters list (ProjectilesTestMenu) and the animations list
// (SkillsTestMenu); a character of the list is shown, and an animation of the list plays on it with its events, its
// particles and its projectile (flying at the first view, the target dummy).
using System.Linq;
using DoozyUI;
using EnhancedUI.EnhancedScroller;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using zaltanix.game.test;
using zaltanix.game.testui;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.UI;
using Zenject;

namespace Host
{
    public static class DesignerTools
    {
        public const string SkillsTestScene = "SkillsTest";

        public static void Register()
        {
            EngineLoop.RegisterScene(SkillsTestScene, BuildSkillsTest);
        }

        /// <summary>The main menu's debug button that opens the battle editor (GameMenuUI.battleEditorMenu).</summary>
        public static void EditorButton(GameMenuUI menu)
        {
            Build.UIObject("BattleEditorButton", menu.transform).AddComponent<Button>().onClick.AddListener(() => menu.battleEditorMenu.Initialize());
        }

        /// <summary>
        /// The battle editor's controls, as its prefab links them: the dropdowns (battle scene, zone, difficulty, zone level,
        /// random team and enemies by class), the load, save and enter buttons, the waves list (add, remove, a wave's row
        /// selects it, its terrain section) and the two enemy lists (the player's team and the selected wave's enemies, with
        /// the boss toggle), whose rows edit an enemy's template and level.
        /// </summary>
        public static void EditorControls(BattleEditorMenu editor, System.Action<Component, string, UnityEngine.Events.UnityAction> onClick)
        {
            editor.levelSceneDropdown.onValueChanged.AddListener(editor.OnLevelSceneDropdownValueChanged);
            editor.zoneDropdown.onValueChanged.AddListener(editor.OnZoneDropdownValueChanged);
            editor.difficultDropdown.onValueChanged.AddListener(editor.OnDifficultDropdownValueChanged);
            editor.zoneLevelDropdown.onValueChanged.AddListener(editor.OnZoneLevelDropdownValueChanged);
            editor.teamClassDropdown.onValueChanged.AddListener(editor.OnTeamClassOptionChanged);
            editor.enemyClassDropdown.onValueChanged.AddListener(editor.OnEnemyClassOptionChanged);
            onClick(editor, "LoadLevelButton", editor.OnLoadDropDownLevelButtonClick);
            onClick(editor, "LoadCampaignLevelButton", editor.OnLoadCampaignLevelButtonClick);
            onClick(editor, "LoadCustomLevelButton", editor.OnLoadCustomLevelButtonClick);
            onClick(editor, "SaveCustomLevelButton", editor.OnSaveCustomLevelButtonClick);
            onClick(editor, "RandomTeamButton", editor.FindTeamList);
            onClick(editor, "RandomEnemiesButton", editor.FindRandomEnemyList);
            onClick(editor, "EnterButton", editor.OnEnterButtonClick);
            onClick(editor, "EnterLevelButton", editor.OnEnterLevelButtonClick);
            onClick(editor, "GameSceneButton", editor.GoGameScene);

            var waves = editor.battleWavesWidget;
            waves.cellViewPrefab = Build.Prefab<BattleWaveEditorWidget>("BattleWaveEditorWidget",
                w => UnityEventTools.AddPersistentListener((w.button = Build.Ensure<Button>(w.gameObject)).onClick, w.OnButtonClick)).gameObject;
            waves.terrainSectionInput.onEndEdit.AddListener(waves.OnTerrainSectionInputEndEdit);
            onClick(waves, "AddWaveButton", waves.OnAddBattleWaveButtonClick);
            onClick(waves, "RemoveWaveButton", waves.OnRemoveBattleWaveButtonClick);
            var row = Build.Prefab<EnemyEditorWidget>("EnemyEditorWidget",
                w => UnityEventTools.AddPersistentListener(Build.UIObject("RemoveButton", w.transform).AddComponent<Button>().onClick, w.OnRemoveButtonClick)).gameObject;
            editor.enemiesWidget.shouldShowBossToggle = true;
            foreach (var enemies in new[] { editor.playerCharactersWidget, editor.enemiesWidget })
            {
                enemies.cellViewPrefab = row;
                onClick(enemies, "AddCharacterButton", enemies.OnAddBattleOnlyCharacterButtonClick);
                onClick(enemies, "AddAccountCharacterButton", enemies.OnAddAccountCharacterButtonClick);
            }
        }

        static void BuildSkillsTest(Scene scene)
        {
            // the views as the scene holds them (no scene context injects them: their animation handlers get the project's
            // asset provider)
            var actors = Build.Object("Actors");
            var assets = ProjectContext.Instance.Container.Resolve<IAssetProvider>();
            foreach (var view in CharacterViews.Names)
            {
                var actor = Object.Instantiate(Resources.Load<GameObject>(view), actors.transform);
                actor.name = view;
                Build.Set(actor.GetComponent<AnimationEventHandler>(), "<_assetProvider>k__BackingField", assets);
            }

            var canvas = Build.UIObject("TestCanvas", null);
            canvas.AddComponent<Canvas>();
            var widget = Build.Prefab<ProjectileTestWidget>("TestListWidget", w =>
            {
                w.text = Build.UIObject("Text", w.transform).AddComponent<TMPro.TextMeshProUGUI>();
                UnityEventTools.AddPersistentListener(w.gameObject.AddComponent<Button>().onClick, w.OnClickWidget);
            });
            var characters = List<ProjectilesTestMenu>(canvas.transform, widget, m => m.Initialize);
            var skills = List<SkillsTestMenu>(canvas.transform, widget, m => m.Initialize);

            var ui = Build.UIObject("SkillsAnimationTestUI", canvas.transform).AddComponent<SkillsAnimationTestUI>();
            ui.uiElement = Build.UIElementOn(ui.gameObject);
            ui.buttonPlay = Status(ui, "Play", null);
            ui.buttonTrail = Status(ui, "Trail", null);
            ui.buttonParticles = Status(ui, "Particles", null);
            ui.buttonProjectiles = Status(ui, "Projectiles", null);
            ui.buttonChars = Status(ui, "Chars", characters.uiElement);
            ui.buttonSkills = Status(ui, "Skills", skills.uiElement);
            ui.buttonStart = Status(ui, "Start", null);
            ui.buttonStart.button.onClick.AddListener(ui.OnButtonClickStart);

            Build.Add<SkillsAnimationTestController>(Build.Object("SkillsAnimationTestController"), ("menu", ui), ("actorsParent", actors),
                ("projectilesParent", Build.Object("Projectiles")), ("target", actors.transform.GetChild(0).GetComponent<RingsBattleCharacterView>()),
                ("ENABLED_BUTTON_SPRITE", Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero)),
                ("DISABLED_BUTTON_SPRITE", Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero)));
        }

        // A list menu with its scroller and cell prefab, hidden; showing it fills it (Initialize).
        static T List<T>(Transform canvas, ProjectileTestWidget widget, System.Func<T, UnityEngine.Events.UnityAction> initialize) where T : MonoBehaviour
        {
            var go = Build.UIObject(typeof(T).Name, canvas);
            var element = Build.UIElementOn(go);
            var menu = go.AddComponent<T>();
            Build.Set(menu, "uiElement", element);
            Build.Set(menu, "scroller", Build.UIObject("Scroller", go.transform).AddComponent<EnhancedScroller>());
            Build.Set(menu, "cellViewPrefab", widget);
            element.useInAnimationsStartEvents = true;
            element.onInAnimationsStart.AddListener(initialize(menu));
            go.SetActive(false);
            return menu;
        }

        static SkillsAnimationTestUI.ButtonStatus Status(SkillsAnimationTestUI ui, string name, UIElement menu)
        {
            var status = new SkillsAnimationTestUI.ButtonStatus
            {
                button = Build.UIObject(name, ui.transform).AddComponent<Button>(), uiElement = menu,
            };
            status.button.image = status.button.gameObject.AddComponent<Image>();
            status.button.onClick.AddListener(status.ButtonOnClick);
            return status;
        }
    }
}
