using System.Linq;
using UnityEngine;
using Xunit;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Calls.Arena;
using Zaltanix.Rings.UI;
using Zenject;

namespace Zaltanix.Tests
{
    // The menus as the player meets them: the host's typed touches (Host.Player) on the game booted into its main menu.
    public class MenuTests : EngineTest
    {
        void BootToMainMenu()
        {
            Boot(() => Visible(TYPE_MENU.GameMenuUI));
        }

        static T Resolve<T>()
        {
            return ProjectContext.Instance.Container.Resolve<T>();
        }

        // pressed at once: what the test presses is on the screen already
        new void Press(string name)
        {
            Assert.True(Host.Player.Press(name), name + " is not on the screen:\n" + Host.Player.Screen());
            EngineLoop.RunFrame(0.05f);
        }

        [Fact]
        public void HeroesMenuOpenedThroughMenuProviderListsThePlayersHeroesWithTheirLevels()
        {
            BootToMainMenu();
            MenuProvider.GoNextMenu(MenuProvider.GetMenu<BaseMenuUI>(TYPE_MENU.CharactersMenuUI));
            RunUntil(() => Visible(TYPE_MENU.CharactersMenuUI));

            var model = (RingsGameDynamicModel)ProjectContext.Instance.Container.ResolveId<IGameDynamicModel>("localplayer");
            var heroes = model.GetSortedCharacters();
            var screen = Host.Player.Screen();
            Assert.NotEmpty(heroes);
            // (a hero's level shows from 1; one not recruited yet shows 0)
            foreach (var hero in heroes)
                Assert.Contains("(button) CharacterWidget(Clone) \"" + (hero.Level + 1) + "\" \"" + hero.LocalizedName.ToUpper() + "\"", screen);
            Assert.Contains("countLabel: " + heroes.Count(h => h.Level >= 0) + " / ", screen);
            Assert.Contains("\"FIRE WARRIOR\"", screen);
            Assert.False(Visible(TYPE_MENU.GameMenuUI));
        }

        [Fact]
        public void ResourcesBarFollowsThePlayersResources()
        {
            BootToMainMenu();
            var user = Resolve<UserController>();
            Assert.Contains("amountLabel: " + user.GetResourceAmount("gems") + "\n", Host.Player.Screen());

            user.AddResourceAmount("gems", 35);
            EngineLoop.RunFrame(0.05f);
            Assert.Contains("amountLabel: " + (user.GetResourceAmount("gems")) + "\n", Host.Player.Screen());
        }

        [Fact]
        public void PressingPlayOpensTheMapAndAChapterShowsItsLevelsAndTheEnergy()
        {
            BootToMainMenu();
            Press("PLAY");
            RunUntil(() => Visible(TYPE_MENU.MapMenuUI));
            Assert.Contains("(button) Chapter1 \"0%\" \"The Shore\"", Host.Player.Screen());

            Press("Chapter1");
            RunUntil(() => Visible(TYPE_MENU.ChapterMenuUI));
            var screen = Host.Player.Screen();
            Assert.Contains("currentEnergyText: " + Resolve<UserController>().GetResourceAmount("energy") + "\n", screen);
            Assert.Contains("levelText: Level 4", screen);
            Assert.False(Visible(TYPE_MENU.MapMenuUI));
        }

        [Fact]
        public void SettingTheArenaDefenseCallsTheServerThenShowsTheRivalsTheSeasonsRewardsAndTheShop()
        {
            BootToMainMenu();
            Press("ARENA");
            RunUntil(() => Visible(TYPE_MENU.SetDefenseMenu));
            Assert.Contains("(button) okButton [locked]", Host.Player.Screen());

            Press("CharacterInfoWidgetHERO_FIRE_WARRIOR");
            Press("okButton");
            RunUntil(() => Visible(TYPE_MENU.ArenaMenuUI));
            Assert.True(Resolve<ArenaSystem>().IsDefenseReady());
            var model = (RingsGameDynamicModel)ProjectContext.Instance.Container.ResolveId<IGameDynamicModel>("localplayer");
            RunUntil(() => model.arena.rivals.Any(r => Host.Player.Screen().Contains("Name: " + r.nick.Split('#')[0])));

            // the seasons page: the first daily reward is 3000 gold and no items
            Press("SeasonsButton");
            var first = MenuProvider.GetMenu<ArenaMenuUI>(TYPE_MENU.ArenaMenuUI).seasonArea.dailyRewards[0].resourceWidgets[0];
            Assert.Equal("3K", first.amountLabel.text);

            // new rivals set the arena up again, and its shop button still opens the shop once
            MenuProvider.GetMenu<ArenaMenuUI>(TYPE_MENU.ArenaMenuUI).LoadNewRivals();
            RunUntil(() => Log.Count(l => l == "Analytics: design CLICK:ARENA") == 3);
            Press("shopButton");
            RunUntil(() => Visible(TYPE_MENU.ShopMenuUI));
            Assert.Single(Log, l => l == "Analytics: design CLICK:STORE");
        }

        [Fact]
        public void LeavingTheArenaDefenseEmptyShowsTheGamesPopup()
        {
            BootToMainMenu();
            Press("ARENA");
            RunUntil(() => Visible(TYPE_MENU.SetDefenseMenu));
            Press("SetDefenseMenu/closeButton");

            Assert.True(Visible(TYPE_MENU.MultiPopupUI));
            Assert.Contains("titleLabel: Set your defense", Host.Player.Screen());
            Press("acceptAlertButton");
            Assert.False(Visible(TYPE_MENU.MultiPopupUI));
            Assert.True(Visible(TYPE_MENU.SetDefenseMenu));
        }

        [Fact]
        public void PlayingALevelWithoutEnoughEnergyShowsTheGamesPopupInsteadOfTheTeam()
        {
            BootToMainMenu();
            var user = Resolve<UserController>();
            user.SpendResource("energy", user.GetResourceAmount("energy") - 1);
            Press("PLAY");
            Press("Chapter1");
            RunUntil(() => Visible(TYPE_MENU.ChapterMenuUI));
            Press("playButton");

            Assert.True(Visible(TYPE_MENU.MultiPopupUI));
            var screen = Host.Player.Screen();
            Assert.Contains("titleLabel: Not enough energy", screen);
            Assert.Contains("messageLabel: You need more energy to play this level.", screen);
            Assert.False(Visible(TYPE_MENU.BattleCharacterSelectionMenuUI));
        }

        void OpenFirstHero()
        {
            Press("HEROES");
            RunUntil(() => Visible(TYPE_MENU.CharactersMenuUI));
            Press("CharacterWidget(Clone)");
            RunUntil(() => Visible(TYPE_MENU.OneCharMenuUI));
        }

        [Fact]
        public void TheRolesPopupSelectsTheRoleOfTheHeroShown()
        {
            BootToMainMenu();
            OpenFirstHero();
            Press("RolButton");

            Assert.True(Visible(TYPE_MENU.RolesPopup));
            var selected = MenuProvider.GetMenu<RolesPopup>(TYPE_MENU.RolesPopup).GetComponentsInChildren<RolEntry>()
                .Where(e => e.transform.Find("Background").gameObject.activeSelf).Select(e => e.RoleName);
            Assert.Equal(new[] { Player.GetSortedCharacters()[0].ROL.ToString() }, selected);
        }

        [Fact]
        public void ARingSlotBelowTheRingsLevelShowsTheGamesPopupInsteadOfTheRingsMenu()
        {
            BootToMainMenu();
            Player.GetMainCharacter().level = 0;
            OpenFirstHero();
            Press("RingSlot0");

            Assert.True(Visible(TYPE_MENU.MultiPopupUI));
            var screen = Host.Player.Screen();
            Assert.Contains("titleLabel: Ring slot locked", screen);
            Assert.Contains("messageLabel: This slot opens at level 3.", screen);
            Assert.False(Visible(TYPE_MENU.RingsMenuUI));
        }
    }
}
