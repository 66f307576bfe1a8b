/*
 * Named stat identifiers for the game's RPG layer, each a shared static StatType built from its
 * own string name.
 */
using Zaltanix.RPG.Stats;

namespace Zaltanix.Rings.RPG
{

    public class RingsStatType : StatType 
	{
        /// <summary>
        /// Protected, so there are no RingsStatType instances of its own. The class only groups the
        /// fields below.
        /// </summary>
        protected RingsStatType( string name ) : base( name ) {}
        /// <summary>
        /// Each field is a base StatType, not a RingsStatType. The first group is numeric
        /// attributes.
        /// </summary>
        public static readonly StatType ATK         = new StatType( "ATK" );
        public static readonly StatType DEF         = new StatType( "DEF" );
        public static readonly StatType INTE        = new StatType( "INTE" );
        public static readonly StatType AGI         = new StatType( "AGI" );
        public static readonly StatType MAG_DEF     = new StatType( "MAG_DEF" );
        public static readonly StatType CRIT        = new StatType( "CRIT" );
        public static readonly StatType CRIT_DMG    = new StatType( "CRIT_DMG" );

        /// <summary>
        /// The fields from here on are combat-state stats such as shields, sleep, stun and
        /// provocation, alongside the numeric ones above.
        /// </summary>
        public static readonly StatType BARRIER_HP      = new StatType( "BARRIER_HP" );
        public static readonly StatType INVULNERABLE    = new StatType( "INVULNERABLE" );
        public static readonly StatType CONFUSSION      = new StatType( "CONFUSSION" );
        public static readonly StatType SLEEP           = new StatType( "SLEEP" );
        public static readonly StatType DEFERRED_DAMAGE = new StatType("DEFERRED_DAMAGE");
        public static readonly StatType PROGRESS        = new StatType("PROGRESS");
        public static readonly StatType STUNNED         = new StatType("STUNNED");
        public static readonly StatType PROVOKED        = new StatType("PROVOKED");
        public static readonly StatType PROVOKER        = new StatType("PROVOKER");
        public static readonly StatType SHIELD          = new StatType("SHIELD");
        public static readonly StatType INMUNE_TO_DEBUFF= new StatType("INMUNE_TO_DEBUFF");



    }
}
