using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.Calls.Battle;
using Zaltanix.Rings.Gameplay.Buff;
using Zaltanix.Rings.Gameplay.Effect;
using Zaltanix.Rings.Gameplay.Skill;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.RPG;
using Zaltanix.Rings.RPG.TurnManager;
using Zaltanix.Rings.UI;
using Zaltanix.RPG.Stats;
using Zenject;

namespace Zaltanix.Tests
{
    // Battles as the player meets them (the host's typed touches on the booted game, against the game server's
    // stand-in), and the battle's rules on the characters of a battle whose clock is stopped.
    public class BattleTests : EngineTest
    {
        static readonly string[] Team = { "HERO_FIRE_WARRIOR", "HERO_NATURE_HEALER", "HERO_WATER_MAGE" };

        public BattleTests()
        {
            // a fresh start of the game: a tutorial run by another test may have left the 3D buttons blocked
            Button3D.disabledByTutorial = false;
        }

        static DiContainer C { get { return ProjectContext.Instance.Container; } }
        static BattleManager Battle { get { return Object.FindObjectOfType<BattleManager>(); } }
        void Wait(float seconds)
        {
            int frames = 0;
            RunUntil(() => ++frames > seconds / 0.05f);
        }

        void BootToMainMenu()
        {
            Boot(() => Visible(TYPE_MENU.GameMenuUI));
        }

        // From the main menu to the first level of the first chapter, with its team chosen.
        void EnterFirstLevel()
        {
            BootToMainMenu();
            Press("PLAY");
            Press("Chapter1");
            Press("playButton");
            ChooseTeamAndFight();
        }

        void ChooseTeamAndFight()
        {
            RunUntil(() => Visible(TYPE_MENU.BattleCharacterSelectionMenuUI));
            foreach (var hero in Team) Press("CharacterInfoWidget" + hero);
            RunUntil(() => !Host.Player.Screen().Contains("fightButton [locked]"));
            Press("fightButton");
            RunUntil(() => Battle != null && Battle.battleRunning);
        }

        void PlayOnAutoToTheEnd()
        {
            Press("AutoButton");
            Press("SpeedButton");
            Press("SpeedButton");
            RunUntil(() => Visible(TYPE_MENU.EndBattleMenu));
        }

        // The characters of a battle whose clock is stopped before its first turn.
        RingsBattleCharacterController Hero(string id)
        {
            return Battle.GetActiveCharacterById(id);
        }

        List<RingsBattleCharacterController> Enemies()
        {
            return Battle.GetAllCharactersByTargetType(Team[0], EffectTargetType.ENEMY_ALL);
        }

        void EnterFrozenBattle()
        {
            EnterFirstLevel();
            Time.timeScale = 0f;
        }

        [Fact]
        public void CampaignLevelIsPlayedOnAutoThroughItsWavesAndTheKillsWinItOnTheServer()
        {
            EnterFirstLevel();
            // the start call pays the level's energy
            RunUntil(() => !Battle.pendingCallStart);
            Assert.Equal(60 - 4, C.Resolve<UserController>().GetResourceAmount("energy"));
            PlayOnAutoToTheEnd();

            Assert.Contains(Log, l => l.StartsWith("#Turn# enemy_slime_enemy") && l.Contains(" -> hero_"));
            Assert.Contains(Log, l => l.StartsWith("#Turn# hero_") && l.Contains(" -> enemy_minibat_enemy"));
            Assert.Contains("#WaveFinished# Wave finished", Log);
            // the server counts the level won only when the kills of every wave were sent
            Assert.Equal(1, Player.GetProgressByTemplateId("CHAPTER1_EASY").currentLevel);
            // the end screen shows the level, the loot one icon after another, and the experience
            RunUntil(() => Host.Player.Screen().Contains("nameText: GOLD\n"));
            Assert.Contains("titelLabel: The Shore - ", Host.Player.Screen());
            Assert.True(Player.GetCharacter(Team[0]).xp > 0 || Player.GetCharacter(Team[0]).level > 0);

            Press("quitButton");
            RunUntil(() => Log.Contains("Kernel: scene Game_Rings ready") && Visible(TYPE_MENU.ChapterMenuUI));
        }

        [Fact]
        public void PlayerChoosesSkillAndTargetThenPausesSpeedsUpGoesAutoAndLeaves()
        {
            EnterFirstLevel();
            // the fastest hero waits for the player: its skill is chosen, then the second enemy is touched
            RunUntil(() => Hero("HERO_WATER_MAGE").waitingForSkillFlag);
            Press("Skill0");
            var target = Enemies().Last().view.name;
            Press(target);
            RunUntil(() => Log.Any(l => l.StartsWith("#Turn# hero_water_mage") && l.Contains("SK_WATER_BOLT -> " + target + ": DAMAGE")));

            Press("PauseButton");
            Assert.Equal(0f, Time.timeScale);
            Assert.Contains("[PauseBattleMenu]", Host.Player.Screen());
            Press("Continue");
            Assert.True(Time.timeScale >= 1f);
            float speed = Time.timeScale;
            Press("SpeedButton");
            Assert.True(Time.timeScale > speed);

            Press("AutoButton");
            int chosen = Log.Count(l => l.StartsWith("#PROGRESS# ----SKILL CHOSEN"));
            RunUntil(() => Log.Count(l => l.StartsWith("#PROGRESS# ----SKILL CHOSEN")) > chosen + 3);

            Press("PauseButton");
            Press("Leave");
            RunUntil(() => Visible(TYPE_MENU.EndBattleMenu));
            Assert.Contains("Analytics: design PLAY:CAMPAIGNRESULT:CHAPTER1_EASY_1:DEFEAT", Log);
            Assert.Equal(0, Player.GetProgressByTemplateId("CHAPTER1_EASY")?.currentLevel ?? 0);
        }

        [Fact]
        public void WithTheServerGoneTheBattleStillEndsOnItsEndScreen()
        {
            BootToMainMenu();
            Press("PLAY");
            Press("Chapter1");
            Press("playButton");
            Zaltanix.Server.GameServer.Stop();
            ChooseTeamAndFight();
            PlayOnAutoToTheEnd();
            Assert.Contains(Log, l => l.StartsWith("Server call User/StartLevel got no answer"));
            Assert.Contains(Log, l => l.StartsWith("Server call User/EndLevel got no answer"));
        }

        [Fact]
        public void ArenaBattleIsFoughtAgainstTheRivalsTeamAndChangesTheElo()
        {
            BootToMainMenu();
            Press("ARENA");
            RunUntil(() => Visible(TYPE_MENU.SetDefenseMenu));
            Press("CharacterInfoWidgetHERO_FIRE_WARRIOR");
            Press("okButton");
            RunUntil(() => Visible(TYPE_MENU.ArenaMenuUI));
            RunUntil(() => Player.arena.rivals.Count > 0 && Host.Player.Screen().Contains("Name: " + Player.arena.rivals[0].nick.Split('#')[0]));
            var rival = Player.arena.rivals[0];
            Press("Rival0/button");
            ChooseTeamAndFight();
            Assert.Equal(rival.characters.Count, Enemies().Count);
            Assert.Equal(BattleType.ARENA, Battle.GetBattleConfig().battleType);

            PlayOnAutoToTheEnd();
            Assert.Equal(10 - 1, C.Resolve<UserController>().GetResourceAmount("arena_tickets"));
            Assert.NotEqual(1000, C.Resolve<UserController>().GetElo());
            Press("quitButton");
            RunUntil(() => Log.Contains("Kernel: scene Game_Rings ready") && Visible(TYPE_MENU.ArenaMenuUI));
        }

        [Fact]
        public void TowerFloorIsFoughtFromTheTowerAndLeadsBackToIt()
        {
            BootToMainMenu();
            Press("TowerButton");
            RunUntil(() => Visible(TYPE_MENU.TowerMenu));
            Press("FightButton");
            ChooseTeamAndFight();
            Assert.True(Battle.GetBattleConfig().isTower);
            // the heroes who climbed a floor rest before the next one
            RunUntil(() => !Battle.pendingCallStart);
            // asking for the dead of a team leaves its roster whole
            var roster = Battle.GetBattleConfig().localPlayer.team.battleCharacters;
            Battle.GetDeadCharactersForTeam(Battle.GetBattleConfig().localPlayer.team.teamId, true);
            Assert.Equal(Team.Length, roster.Count);
            Assert.All(Team, id => Assert.True(((RingsCharacterDynamicModel)Player.GetCharacter(id)).TowerNextAvailableTime > 0));

            PlayOnAutoToTheEnd();
            Press("quitButton");
            RunUntil(() => Log.Count(l => l == "Kernel: scene Tower_Rings ready") == 2 && Visible(TYPE_MENU.TowerMenu));
        }

        [Fact]
        public void BossSummonedWithTheRuneOfTheChaptersLastLevelIsFoughtFromItsZone()
        {
            BootToMainMenu();
            // the chapter's last level, won, gives the dragon's rune
            WinLevelWithTheGamesCalls("CHAPTER1_EASY_4", "ENEMY_SLIME", "ENEMY_SLIME", "ENEMY_MINIBAT", "ENEMY_SLIME", "ENEMY_MINIBAT",
                "ENEMY_GOLEM", "ENEMY_MINIBAT", "BOSS_DRAGON");
            Assert.Equal(1, C.Resolve<UserController>().GetResourceAmount("boss_runes_1"));

            // the boss altar is built from its card of the building menu, then its rune summons the dragon
            Press("BuildButton");
            RunUntil(() => Host.Player.Screen().Contains("\"INVOCATION_BOSS\""));
            var cards = Host.Player.Screen().Split('\n').Where(l => l.Contains("(button) BuildingCardWidget(Clone)")).ToList();
            Press("BuildingCardWidget(Clone)#" + (cards.FindIndex(l => l.Contains("\"INVOCATION_BOSS\"")) + 1));
            // once built and the camera back, the altar is touched
            Wait(6f);
            Press("INVOCATION_BOSS");
            Press("summonWidgets0/button");
            RunUntil(() => Player.GetBoss("BOSS_DRAGON") != null);
            Assert.Equal(0, C.Resolve<UserController>().GetResourceAmount("boss_runes_1"));
            // the altar's animation, then the camera's flight to the boss appearing on its island, end with the menu back
            RunUntil(() => Visible(TYPE_MENU.SummonBossMenuUI) && MenuProvider.GetMenu<SummonBossMenuUI>(TYPE_MENU.SummonBossMenuUI).closeButton.interactable);
            Assert.DoesNotContain("ANIMHELPER NULL", Log);

            // the summoned boss opens its zone from the map
            Press("SummonBossMenuUI/closeButton");
            Wait(2f);
            Press("PLAY");
            Press("Boss1");
            RunUntil(() => Visible(TYPE_MENU.ChapterMenuUI));
            Press("playButton");
            ChooseTeamAndFight();
            Assert.True(Battle.GetBattleConfig().isBoss);
            Assert.Equal("BOSS_DRAGON", Enemies().Single().StaticID);
            PlayOnAutoToTheEnd();
            Assert.Contains(Log, l => l.StartsWith("#Turn# boss_dragon_enemy"));
        }

        // A level started and ended with its kills by the battle's own calls, as a battle makes them.
        void WinLevelWithTheGamesCalls(string level, params string[] enemies)
        {
            var config = new BattleConfig { levelName = level, realCharacters = Team.ToList() };
            var killed = new Dictionary<string, DynamicCharacterPreBattleInfo>();
            foreach (var enemy in enemies)
                killed.Add(enemy + killed.Count, new DynamicCharacterPreBattleInfo(enemy + killed.Count, enemy, 5, 0, 0));
            var calls = C.Resolve<BattleCallsSystem>();
            bool started = false, ended = false;
            calls.StartBattle(config, () => started = true, null);
            RunUntil(() => started);
            calls.EndBattle(config, killed, level, ConfigGameplay.BATTLE_RESULT.VICTORY, (r, i, p) => ended = true, null);
            RunUntil(() => ended);
        }

        [Fact]
        public void ImprovedSkillOpensAndWonLevelsRaiseThePlayerWithTheLevelUpPopup()
        {
            BootToMainMenu();
            var factory = C.Resolve<ModelFactory>();
            var skill = ((RingsCharacterDynamicModel)Player.GetCharacter(Team[0])).GetSkillByID("SK_BURNING_BLADES");
            Assert.True(WidgetHelpers.IsDynamicSkillBlocked(factory, skill));
            bool improved = false;
            Assert.Equal(0, C.Resolve<global::Rings.System.SkillSystems.SkillSystem>().ImproveSkill(skill.id, Team[0], factory, ok => improved = ok));
            RunUntil(() => improved);
            skill = ((RingsCharacterDynamicModel)Player.GetCharacter(Team[0])).GetSkillByID("SK_BURNING_BLADES");
            Assert.Equal(1, skill.level);
            Assert.False(WidgetHelpers.IsDynamicSkillBlocked(factory, skill));

            // each won level gives the main character experience: the fifth one its next level
            int level = Player.GetMainCharacter().level;
            for (int i = 0; i < 5; i++)
                WinLevelWithTheGamesCalls("CHAPTER1_EASY_1", "ENEMY_SLIME", "ENEMY_SLIME", "ENEMY_MINIBAT", "ENEMY_SLIME", "ENEMY_MINIBAT");
            RunUntil(() => Visible(TYPE_MENU.LevelUpPopupUI));
            Assert.Equal(level + 1, Player.GetMainCharacter().level);
            Assert.Contains(Log, l => l.StartsWith("[Kongregate] event player_level_ups"));
        }

        [Fact]
        public void DesignerToolsOpenTheBattleEditorAndPlayACharactersAnimationInTheSkillsTest()
        {
            BootToMainMenu();
            Press("BattleEditorButton");
            Assert.Contains("[BattleEditorMenu]", Host.Player.Screen());

            // the skills test scene, as designers open it: the characters list, then the chosen one's animations
            UnityEngine.SceneManagement.SceneManager.LoadScene(Host.DesignerTools.SkillsTestScene);
            RunUntil(() => Object.FindObjectOfType<zaltanix.game.test.SkillsAnimationTestController>() != null);
            Press("Chars");
            Press("Character 1");
            Press("Skills");
            Assert.Contains("(button) 0 \"attack\"", Host.Player.Screen());
            Press("SkillsTestMenu/Scroller/Container/0");
            var warrior = GameObject.Find("hero_fire_warrior").GetComponent<Animator>();
            Assert.True(warrior.GetCurrentAnimatorStateInfo(0).IsName("Attack"));
            RunUntil(() => Log.Contains("#Animation# DoParticles 0"));
        }

        // The character shown by the designers' skills test, whose animations run their events without a battle.
        AnimationEventHandler CharacterInTheSkillsTest()
        {
            BootToMainMenu();
            UnityEngine.SceneManagement.SceneManager.LoadScene(Host.DesignerTools.SkillsTestScene);
            RunUntil(() => Object.FindObjectOfType<zaltanix.game.test.SkillsAnimationTestController>()?.currentCharacter != null);
            return Object.FindObjectOfType<zaltanix.game.test.SkillsAnimationTestController>().currentCharacter.animationEvent;
        }

        [Fact]
        public void AnAttackFinishedByItsClipDropsTheEventsOfItsListStillWaiting()
        {
            var character = CharacterInTheSkillsTest();
            // the clip finishes the attack at 0.9 s, before a finish event of its list
            character.animationConfig.First(c => c.visual == ConfigAnimation.ANIMATION_TYPE.ATTACK).eventsList
                .Add(new AnimationConfigModel.ExternalEvent { typeEvent = ConfigAnimation.TYPE_EVENT.FINISH, secondsTime = 2f });
            int finished = 0;
            character.PlayAnim(ConfigAnimation.ANIMATION_TYPE.ATTACK, null, false, () => finished++);
            Wait(3f);
            Assert.Equal(1, finished);
        }

        [Fact]
        public void AnimationEventsShowAndHideTheirGroupOfObjects()
        {
            var character = CharacterInTheSkillsTest();
            var sword = new GameObject("Sword");
            sword.SetActive(false);
            character.animObjects.groupGameObjects = new[] { new AnimationObjects.GroupGameObjects { list = { sword } } };
            character.ExternalEventAnimation(ConfigAnimation.TYPE_EVENT.GAMEOBJECT_ON, 0);
            Assert.True(sword.activeSelf);
            character.ExternalEventAnimation(ConfigAnimation.TYPE_EVENT.GAMEOBJECT_OFF, 0);
            Assert.False(sword.activeSelf);
        }

        [Fact]
        public void ASavedTeamEndingWithAHeroNotOwnedStillLetsTheFightStart()
        {
            PlayerPrefsX.SetStringArray("CAMPAING_CHARACTERS_BUILD2", new[] { "HERO_FIRE_WARRIOR", "HERO_DARK_ROGUE" });
            BootToMainMenu();
            Press("PLAY");
            Press("Chapter1");
            Press("playButton");
            RunUntil(() => Visible(TYPE_MENU.BattleCharacterSelectionMenuUI));
            Wait(1f); // the saved team is shown hero after hero
            Press("fightButton");
            RunUntil(() => Battle != null && Battle.battleRunning);
        }

        [Fact]
        public void TurnsGoFirstToTheFastestAndComeBackSoonerToIt()
        {
            var turns = new TurnManager { test = true };
            turns.AddCharacter("slow", 40);
            turns.AddCharacter("fast", 130);
            turns.AddCharacter("mid", 70);
            var order = Enumerable.Range(0, 6).Select(i =>
            {
                var next = turns.NextTurn()[0];
                turns.SetCharacterProgress(next.id, 0, false);
                return next.id;
            }).ToList();
            Assert.Equal(new[] { "fast", "mid", "fast", "fast", "slow", "mid" }, order);
        }

        [Fact]
        public void NatureBeatsWaterWaterBeatsFireFireBeatsNatureAndLightAndDarknessBeatEachOther()
        {
            Assert.Equal(ConfigGameplay.ELEMENT_COMPARISION.STRONGER, ConfigGameplay.CompareElements(ELEMENT_TYPE.NATURE, ELEMENT_TYPE.WATER));
            Assert.Equal(ConfigGameplay.ELEMENT_COMPARISION.STRONGER, ConfigGameplay.CompareElements(ELEMENT_TYPE.WATER, ELEMENT_TYPE.FIRE));
            Assert.Equal(ConfigGameplay.ELEMENT_COMPARISION.STRONGER, ConfigGameplay.CompareElements(ELEMENT_TYPE.FIRE, ELEMENT_TYPE.NATURE));
            Assert.Equal(ConfigGameplay.ELEMENT_COMPARISION.WEAKER, ConfigGameplay.CompareElements(ELEMENT_TYPE.WATER, ELEMENT_TYPE.NATURE));
            Assert.Equal(ConfigGameplay.ELEMENT_COMPARISION.STRONGER, ConfigGameplay.CompareElements(ELEMENT_TYPE.LIGHT, ELEMENT_TYPE.DARKNESS));
            Assert.Equal(ConfigGameplay.ELEMENT_COMPARISION.STRONGER, ConfigGameplay.CompareElements(ELEMENT_TYPE.DARKNESS, ELEMENT_TYPE.LIGHT));
            Assert.Equal(ConfigGameplay.ELEMENT_COMPARISION.EQUAL, ConfigGameplay.CompareElements(ELEMENT_TYPE.FIRE, ELEMENT_TYPE.LIGHT));
            Assert.Equal(ConfigGameplay.ELEMENT_COMPARISION.EQUAL, ConfigGameplay.CompareElements(ELEMENT_TYPE.NONE, ELEMENT_TYPE.WATER));
        }

        [Fact]
        public void SkillDamageFallsOnDefenseRisesWithTheElementsAdvantageAndACriticalHit()
        {
            EnterFrozenBattle();
            var healer = Hero("HERO_NATURE_HEALER");
            var warrior = Hero("HERO_FIRE_WARRIOR");
            var slime = Enemies()[0];
            float def = slime.GetStatValue(RingsStatType.DEF);
            float Expected(float power, float element) { return Mathf.Round(power * power / (power + def) * element); }

            float hp = slime.GetStatValue(StatType.HP);
            slime.ApplyDamage(warrior, slime, "", 100f, SkillResultIsCritical.NORMAL);
            Assert.Equal(hp - Expected(100f, ConfigGameplay.ELEMENT_WEAKER_DAMAGE), slime.GetStatValue(StatType.HP));

            // a shield halves what gets through
            slime.ApplyStatModifier(new StatModifierFactory().CreateAddModifier(RingsStatType.SHIELD, "shield", 1f, false, EStatValueType.BASIC_TYPE));
            hp = slime.GetStatValue(StatType.HP);
            slime.ApplyDamage(warrior, slime, "", 100f, SkillResultIsCritical.NORMAL);
            Assert.Equal(hp - Expected(100f, ConfigGameplay.ELEMENT_WEAKER_DAMAGE * ConfigGameplay.SHIELD_DAMAGE), slime.GetStatValue(StatType.HP));
            slime.ApplyStatModifier(new StatModifierFactory().CreateSubModifier(RingsStatType.SHIELD, "shield", 1f, false, EStatValueType.BASIC_TYPE));

            // the healer's basic skill, certain to be critical, resolved through its animation events
            healer.ApplyStatModifier(new StatModifierFactory().CreateAddModifier(RingsStatType.CRIT, "crit", 100f, false, EStatValueType.BASIC_TYPE));
            float power = 2f * healer.GetStatValue(RingsStatType.INTE) * (1f + healer.GetStatValue(RingsStatType.CRIT_DMG) / 100f);
            hp = slime.GetStatValue(StatType.HP);
            Time.timeScale = 1f;
            Object.FindObjectOfType<SceneContext>().Container.Resolve<SkillManager>().SetTurnOwner(healer);
            healer.ChooseSKill(healer.GetSkillBasicAttack(), new EffectTarget(healer, new List<RingsBattleCharacterController> { slime }, 0f));
            RunUntil(() => Log.Any(l => l.StartsWith("#Turn# hero_nature_healer") && l.EndsWith("SUCCESS CRITICAL")));
            Assert.Equal(Mathf.Max(0f, hp - Expected(power, ConfigGameplay.ELEMENT_STRONGER_DAMAGE)), Mathf.Max(0f, slime.GetStatValue(StatType.HP)));
        }

        [Fact]
        public void DebuffsHoldOnlyOnTargetsNeitherInvulnerableNorImmune()
        {
            EnterFrozenBattle();
            var warrior = Hero("HERO_FIRE_WARRIOR");
            var slimes = Enemies();
            Assert.True(ConfigGameplay.CanApplyDebuff(warrior, slimes[0]));
            slimes[0].ApplyStatModifier(new StatModifierFactory().CreateAddModifier(RingsStatType.INVULNERABLE, "inv", 1f, false, EStatValueType.BASIC_TYPE));
            slimes[1].ApplyStatModifier(new StatModifierFactory().CreateAddModifier(RingsStatType.INMUNE_TO_DEBUFF, "imm", 1f, false, EStatValueType.BASIC_TYPE));
            foreach (var slime in slimes)
            {
                Assert.False(ConfigGameplay.CanApplyDebuff(warrior, slime));
                slime.CreateBuff(warrior, Result(EffectType.ATTACK_DEBUFF, slime, 2));
                Assert.Empty(slime.Buffs);
            }
            Assert.Equal(0f, ConfigGameplay.CalculateFinalDamage(500f, 0f, warrior.GetElementType(), slimes[0]));
        }

        [Fact]
        public void AHeroImmuneToDebuffsStillTakesABuff()
        {
            EnterFrozenBattle();
            var warrior = Hero("HERO_FIRE_WARRIOR");
            warrior.ApplyStatModifier(new StatModifierFactory().CreateAddModifier(RingsStatType.INMUNE_TO_DEBUFF, "imm", 1f, false, EStatValueType.BASIC_TYPE));
            warrior.CreateBuff(Hero("HERO_NATURE_HEALER"), Result(EffectType.ATTACK_BUFF, warrior, 2));
            Assert.Equal(EffectType.ATTACK_BUFF, warrior.Buffs.Single().EffectType);
        }

        [Fact]
        public void PoisonStacksWhileAStatBuffKeepsOneWithTheLongerDuration()
        {
            EnterFrozenBattle();
            var healer = Hero("HERO_NATURE_HEALER");
            var slime = Enemies()[0];
            slime.CreateBuff(healer, Result(EffectType.POISON_DEBUFF, slime, 2, 0.05f));
            slime.CreateBuff(healer, Result(EffectType.POISON_DEBUFF, slime, 2, 0.05f));
            Assert.Equal(2, slime.Buffs.Count(b => b.EffectType == EffectType.POISON_DEBUFF));

            var warrior = Hero("HERO_FIRE_WARRIOR");
            float atk = warrior.GetStatValue(RingsStatType.ATK);
            warrior.CreateBuff(healer, Result(EffectType.ATTACK_BUFF, warrior, 1));
            warrior.CreateBuff(healer, Result(EffectType.ATTACK_BUFF, warrior, 3));
            var buff = warrior.Buffs.Single();
            Assert.Equal(3, buff.DurationValue);
            Assert.Equal(atk * (1f + ConfigGameplay.BASE_STAT_MODIFIER), warrior.GetStatValue(RingsStatType.ATK), 3);
        }

        [Fact]
        public void DefenseDebuffLowersTheTargetsDefense()
        {
            EnterFrozenBattle();
            var slime = Enemies()[0];
            float def = slime.GetStatValue(RingsStatType.DEF);
            slime.CreateBuff(Hero("HERO_FIRE_WARRIOR"), Result(EffectType.DEFENSE_DEBUFF, slime, 2));
            Assert.Equal(def * (1f - ConfigGameplay.BASE_STAT_MODIFIER), slime.GetStatValue(RingsStatType.DEF), 3);
        }

        [Fact]
        public void ExecuteHitsATargetBelowHalfItsLifeTwiceAsHardAsOneAboveIt()
        {
            EnterFrozenBattle();
            var warrior = Hero("HERO_FIRE_WARRIOR");
            var slimes = Enemies();
            warrior.ApplyStatModifier(new StatModifierFactory().CreateAddModifier(RingsStatType.CRIT, "crit", 100f, false, EStatValueType.BASIC_TYPE));
            slimes[1].ApplyStatModifier(new StatModifierFactory().CreateSubMultModifier(StatType.HP, "hp", 0.6f, true));
            var execute = C.Resolve<EffectControllerFactory>().CreateEffectController("EF_EXECUTE", 0);
            float Hit(RingsBattleCharacterController slime) { return execute.Execute(Battle, warrior, new EffectTarget(warrior, new List<RingsBattleCharacterController> { slime }, 0f)).Single().amount; }
            Assert.Equal(2f * Hit(slimes[0]), Hit(slimes[1]), 3);
        }

        [Theory]
        [InlineData("EF_BERSERK", "HP&ATK%50=50%SK_SLASH")]
        [InlineData("EF_EXECUTE", "HP%50&ATK%50%SK_SLASH&ATK%50%SK_SLASH")]
        [InlineData("EF_DRAGON_BREATH", "ATK%50%SK_SLASH&4%15")]
        public void AttackThatKillsQueuesItsOnDeathSkill(string effect, string parameters)
        {
            EnterFrozenBattle();
            var warrior = Hero("HERO_FIRE_WARRIOR");
            var slime = Enemies()[0];
            C.Resolve<ModelFactory>().GetEffectModel(effect).Parameters = new[] { parameters };
            var attack = C.Resolve<EffectControllerFactory>().CreateEffectController(effect, 0);
            var skills = Object.FindObjectOfType<SceneContext>().Container.Resolve<SkillManager>();
            Assert.False(skills.HasSkillsInQueue());
            attack.Execute(Battle, warrior, new EffectTarget(warrior, new List<RingsBattleCharacterController> { slime }, 0f));
            Assert.True(skills.HasSkillsInQueue());
        }

        [Fact]
        public void AiAimsAtTheEnemyItsElementBeatsAndThenAtTheWeakest()
        {
            EnterFrozenBattle();
            var slimes = Enemies();
            var stronger = new[] { ConfigGameplay.ELEMENT_COMPARISION.STRONGER };
            var weakest = new List<StatOperator> { new StatOperator { oper = TYPE_OPERATOR.LESS, stat = STAT_TYPE.HP } };
            slimes[1].ApplyStatModifier(new StatModifierFactory().CreateSubModifier(StatType.HP, "hp", 50f, true, EStatValueType.BASIC_TYPE));

            // the healer's nature beats the slimes' water: the weaker slime; the warrior's fire does not: any enemy
            Assert.Same(slimes[1], Hero("HERO_NATURE_HEALER").AIController.SelectTarget(EffectTargetType.ENEMY, ELEMENT_TYPE.NONE, stronger, weakest));
            Assert.Same(slimes[1], Hero("HERO_FIRE_WARRIOR").AIController.SelectTarget(EffectTargetType.ENEMY, ELEMENT_TYPE.NONE, stronger, weakest));
            var teammate = Hero("HERO_WATER_MAGE").AIController.SelectTarget(EffectTargetType.TEAM, ELEMENT_TYPE.NONE, new ConfigGameplay.ELEMENT_COMPARISION[0], weakest);
            Assert.True(teammate.Owner.local);
            Assert.Same(Hero("HERO_WATER_MAGE"), Hero("HERO_WATER_MAGE").AIController.SelectTarget(EffectTargetType.ME, ELEMENT_TYPE.NONE, null, null));
        }

        [Fact]
        public void AiLifeConditionsAtExactlyTheirPercentHoldOnlyWhenOrEqual()
        {
            EnterFrozenBattle();
            var warrior = Hero("HERO_FIRE_WARRIOR");
            StatOperatorValue Full(TYPE_OPERATOR oper) { return new StatOperatorValue { oper = oper, stat = STAT_TYPE.HP, percent = 100 }; }
            bool Holds(TYPE_OPERATOR oper) { return warrior.AIController.AcomplishRequirements(new List<StatOperatorValue> { Full(oper) }, ELEMENT_TYPE.NONE, null, ELEMENT_TYPE.NONE, null); }
            // the warrior is at full life
            Assert.True(Holds(TYPE_OPERATOR.MORE_OR_EQUAL));
            Assert.True(Holds(TYPE_OPERATOR.LESS_OR_EQUAL));
            Assert.False(Holds(TYPE_OPERATOR.MORE));
            Assert.False(Holds(TYPE_OPERATOR.LESS));
            // a heal leaves the target's whole life
            Assert.True(warrior.AIController.PrecalculateHit(warrior, Hero("HERO_NATURE_HEALER").GetSkillByName("SK_BLOOM"), Full(TYPE_OPERATOR.MORE_OR_EQUAL)));
        }

        static SkillResultTarget Result(EffectType type, RingsBattleCharacterController target, int duration, float amount = 0f)
        {
            return new SkillResultTarget(type, target, amount, amount > 0f, SkillResultPermanent.PERMANENT, duration, 0, 0, 0,
                SkillResultSuccess.SUCCESS, SkillResultIsCritical.REGULAR, SkillResultApplyMode.ONCE);
        }
    }
}
