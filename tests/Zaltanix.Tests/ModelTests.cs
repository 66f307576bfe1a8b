using System.Linq;
using Xunit;
using zaltanix.corebase;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Items;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.RPG;
using Zaltanix.RPG.Stats;
using Zenject;

namespace Zaltanix.Tests
{
    // The game data loaded at boot, read back through the game's own models.
    public class ModelTests : EngineTest
    {
        static IWarehouse<RingsCharacterModel> Heroes { get { return ProjectContext.Instance.Container.Resolve<IWarehouse<RingsCharacterModel>>(); } }

        [Fact]
        public void WarehousesHoldThePlayersDataFromTheServerWithTheirStaticTemplates()
        {
            Boot(() => Log.Contains("Kernel: scene Game_Rings ready"));
            var hero = Heroes.Find("HERO_FIRE_WARRIOR");
            Assert.Equal("HERO_FIRE_WARRIOR", hero.TemplateId);
            Assert.Equal(ELEMENT_TYPE.FIRE, hero.ElementType);
            var ring = ProjectContext.Instance.Container.Resolve<IWarehouse<ItemRing>>().Find("it_ring_hp");
            Assert.Equal(250, ring.Template.SellPrice);
        }

        [Fact]
        public void HeroStatsComeFromBaseLevelCurveAndEquippedRingsAndFollowTheLevel()
        {
            Boot(() => Log.Contains("Kernel: scene Game_Rings ready"));
            var hero = Heroes.Find("HERO_FIRE_WARRIOR");
            var staticModel = (RingsCharacterStaticModel)hero.Template;
            hero.dynamicModel.level = 0;
            IStat hp = hero.GetStat(StatType.HP), def = hero.GetStat(RingsStatType.DEF), agi = hero.GetStat(RingsStatType.AGI);

            // ring_hp_1 in slot 0: HP +4%, DEF +40, AGI +2
            Assert.Equal(hp.GetBaseValue() * 1.04f, hp.GetCurrentValue(), 2);
            Assert.Equal(def.GetBaseValue() + 40f, def.GetCurrentValue(), 3);
            Assert.Equal(agi.GetBaseValue() + 2f, agi.GetCurrentValue(), 3);

            float levelOneHp = hp.GetBaseValue();
            hero.dynamicModel.level = hero.MaxLevel;
            hp = hero.GetStat(StatType.HP);
            Assert.Equal(levelOneHp + staticModel.HP[1] - staticModel.HP[0], hp.GetBaseValue(), 2);
            Assert.Equal(hp.GetBaseValue() * 1.04f, hp.GetCurrentValue(), 2);
        }

        [Fact]
        public void TemporaryModifierIsUndoneExactlyAndPermanentOneStays()
        {
            Boot(() => Log.Contains("Kernel: scene Game_Rings ready"));
            var factory = ProjectContext.Instance.Container.Resolve<StatModifierFactory>();
            var atk = new Stat(RingsStatType.ATK, 100f);

            var buff = factory.CreateMultModifier(RingsStatType.ATK, "buff", 0.3f);
            buff.ApplyTo(atk);
            Assert.Equal(130f, atk.GetCurrentValue(), 3);
            buff.UnApplyFrom(atk);
            Assert.Equal(100f, atk.GetCurrentValue(), 3);

            var hit = factory.CreateSubModifier(RingsStatType.ATK, "hit", 25f, true);
            hit.ApplyTo(atk);
            hit.UnApplyFrom(atk);
            Assert.Equal(75f, atk.GetCurrentValue(), 3);
        }
    }
}
