using System.Linq;
using UnityEngine;
using Xunit;
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.UI;
using Zenject;

namespace Zaltanix.Tests
{
    // The designers' tools driven as the host's typed lines drive them.
    public class DesignerToolsTests : EngineTest
    {
        void BootToMainMenu()
        {
            Button3D.disabledByTutorial = false;
            Boot(() => MenuProvider.GetMenu<BaseMenuUI>(TYPE_MENU.GameMenuUI)?.uiElement.isVisible == true);
        }

        void Fill(string name, string text)
        {
            bool done = false;
            RunUntil(() => done || (done = Host.Player.Fill(name, text)));
        }

        [Fact]
        public void TheStartedProgramShowsTheLogoThenItsEndBootsTheGame()
        {
            Host.Game.Start(Host.Game.RepoRoot(), logos: true);
            EngineLoop.RunFrame(0.05f);
            Assert.Contains("[LogosCanvas]", Host.Player.Screen());
            Assert.False(ProjectContext.HasInstance);
            RunUntil(() => Log.Contains("Kernel: scene Game_Rings ready"));
            Assert.Null(GameObject.Find("LogosCanvas"));
            Assert.Equal(1, Log.Count(l => l == "Kernel: entering scene Start_Rings"));
        }

        [Fact]
        public void TheBattleEditorSavesAnEditedWaveOfTheChosenLevelAndEntersItAsABattle()
        {
            BootToMainMenu();
            Press("BattleEditorButton");
            Fill("zoneLevelDropdown", "CHAPTER1_EASY_2");
            Press("LoadLevelButton");
            Fill("enemiesWidget/scroller/Container/Cell 0/templateIdInput", "ENEMY_GOLEM");
            Fill("playerCharactersWidget/scroller/Container/Cell 0/idInput", "HERO_FIRE_WARRIOR");
            Press("SaveCustomLevelButton");
            Assert.True(PlayerPrefs.GetString("savedEditorBattleLevel").Contains("ENEMY_GOLEM"), Host.Player.Screen() + PlayerPrefs.GetString("savedEditorBattleLevel"));

            Press("EnterButton");
            RunUntil(() => Log.Contains("Kernel: scene Battle_Rings ready") && !Object.FindObjectOfType<BattleManager>().pendingCallStart);
            Assert.True(Log.Any(l => l.StartsWith("[Kongregate] event play_starts") && l.Contains("map_name=CHAPTER1_EASY_2")), string.Join("\n", Log.Where(l => l.Contains("play_starts") || l.Contains("Kernel"))));
            Assert.Contains(Log, l => l.StartsWith("#InitBattle#  Added character ENEMY_GOLEM"));
            Assert.DoesNotContain(Log, l => l.Contains("Server call User/StartLevel failed"));
        }

        [Fact]
        public void TheSkillsTestLaunchesACharactersProjectileAtItsTargetDummy()
        {
            BootToMainMenu();
            UnityEngine.SceneManagement.SceneManager.LoadScene(Host.DesignerTools.SkillsTestScene);
            RunUntil(() => Object.FindObjectOfType<zaltanix.game.test.SkillsAnimationTestController>() != null);
            Press("Chars");
            Press("Character 3");
            Press("Skills");
            Press("SkillsTestMenu/Scroller/Container/1");
            Zaltanix.Rings.RingsCharacter.Projectile shot = null;
            RunUntil(() => (shot = Object.FindObjectOfType<Zaltanix.Rings.RingsCharacter.Projectile>()) != null);
            var dummy = zaltanix.game.test.SkillsAnimationTestController._instance.target.transform.position;
            float distance = Vector3.Distance(shot.transform.position, dummy);
            EngineLoop.RunFrame(0.02f);
            Assert.True(shot == null || Vector3.Distance(shot.transform.position, dummy) < distance);
            RunUntil(() => shot == null);
            Assert.DoesNotContain(Log, l => l.Contains("Exception"));
        }
    }
}
