/*
 * A value type holding a character instance's identity and template identifier, its level, current
 * experience and experience earned. The constructor copies each parameter into its matching field.
 */
using UnityEngine;

namespace Zaltanix.Rings.Battle{
    public struct DynamicCharacterPreBattleInfo
    {
        public string id; //Id de la instancia
        public string templateId; //Id en el set de datos
        public int level;
        public int xp;
        public int xpEarned;

        public DynamicCharacterPreBattleInfo(string id, string templateId, int level, int xp, int xpEarned)
        {
            this.id = id;
            this.templateId = templateId;
            this.level = level;
            this.xp = xp;
            this.xpEarned = xpEarned;
        }
    }
}
