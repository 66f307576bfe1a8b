/*
 * Sets the fields named id and templateId through reflection, so the character dynamic model can
 * be built with chosen ids.
 */
using zaltanix.core.model.character;
using Zaltanix.Rings.RingsCharacter;
using System.Reflection;
using Zaltanix.Rings.Characters;

public class RingsCharacterDynamicModelFake : RingsCharacterDynamicModel
{
    public RingsCharacterDynamicModelFake(string id, string templateId)
    {
        // GetField without binding flags finds only public fields.
        FieldInfo field = typeof(RingsCharacterDynamicModelFake).GetField("id");
        field.SetValue(this, id);
        field = typeof(RingsCharacterDynamicModelFake).GetField("templateId");
        field.SetValue(this, templateId);
    }
}
