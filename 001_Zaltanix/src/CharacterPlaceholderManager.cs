/*
 * Picks which of the inspector-assigned transforms stands for a character, given its class type
 * and template id. GetTransform first asks GetSpecificTransform whether the template id names a
 * boss variant. Only if none matches does it fall back to a switch on the class type, and any type
 * not listed gets defaultTransform. All fields are public and set in the editor, so an unassigned
 * field makes the matching call return null.
 */
using UnityEngine;
using RingsCharacter = Zaltanix.Rings.RingsCharacter;

public class CharacterPlaceHolderManager : MonoBehaviour {

	public Transform defaultTransform;
	public Transform beholder;
	public Transform bird;
	public Transform golem;
	public Transform slime;
	public Transform tiger;
	public Transform valkyria;
	public Transform jungler;
	public Transform inventor;
	public Transform beholderBoss;
	public Transform birdBoss;
	public Transform minibat;
	public Transform minirobot;
	public Transform rocky;
	public Transform plant;
	public Transform minidragon;
	public Transform foxgun;
	public Transform monk;
	public Transform mushroom;
	public Transform minidragonBoss;
	public Transform geek;
	public Transform psychic;
	public Transform minibatBoss;
	/// <summary>
	/// Boss detection is a case-sensitive substring test on the template id, so "ZONE_BIRDBOSS_01"
	/// matches but "birdboss" does not. None of the four markers contains another, so their order
	/// does not change the result. A null id throws NullReferenceException. A null return means no
	/// boss override applies.
	/// </summary>
	public Transform GetSpecificTransform(string _idTemplate)
	{
        if (_idTemplate.Contains("BIRDBOSS"))
        {
            return birdBoss;
        }
        if (_idTemplate.Contains("BEHOLDERBOSS"))
        {
            return beholderBoss;
        }
        if (_idTemplate.Contains("MINIDRAGONBOSS"))
        {
            return minidragonBoss;
        }
        if (_idTemplate.Contains("MINIBATBOSS"))
        {
            return minibatBoss;
        }

        return null;
    }
    public Transform GetTransform(RingsCharacter.CLASS_TYPE _type, string _idTemplate)
    {
        // The boss check runs before the class switch. For example, a BIRD with template
        // "BIRDBOSS_1" gets birdBoss rather than bird. If birdBoss itself is unassigned, the null
        // test fails and the switch result is used instead.
        Transform placeHolder = GetSpecificTransform(_idTemplate);
        if (placeHolder != null)
        {
            return placeHolder;
        }

        switch (_type)
        {
            case RingsCharacter.CLASS_TYPE.BEHOLDER:
                placeHolder = beholder;
                break;
            case RingsCharacter.CLASS_TYPE.BIRD:
                placeHolder = bird;
                break;
            case RingsCharacter.CLASS_TYPE.GOLEM:
                placeHolder = golem;
                break;
            case RingsCharacter.CLASS_TYPE.SLIME:
                placeHolder = slime;
                break;
            // The LION class type is served by the field named tiger.
            case RingsCharacter.CLASS_TYPE.LION:
                placeHolder = tiger;
                break;
            case RingsCharacter.CLASS_TYPE.VALKYRIA:
                placeHolder = valkyria;
                break;
            case RingsCharacter.CLASS_TYPE.JUNGLER:
                placeHolder = jungler;
                break;
            case RingsCharacter.CLASS_TYPE.INVENTOR:
                placeHolder = inventor;
                break;
            case RingsCharacter.CLASS_TYPE.MINIBAT:
                placeHolder = minibat;
                break;
            case RingsCharacter.CLASS_TYPE.MINIROBOT:
                placeHolder = minirobot;
                break;
            case RingsCharacter.CLASS_TYPE.PLANT:
                placeHolder = plant;
                break;
            case RingsCharacter.CLASS_TYPE.ROCKY:
                placeHolder = rocky;
                break;
            case RingsCharacter.CLASS_TYPE.MINIDRAGON:
                placeHolder = minidragon;
                break;
            case RingsCharacter.CLASS_TYPE.FOXGUN:
                placeHolder = foxgun;
                break;
            case RingsCharacter.CLASS_TYPE.MONK:
                placeHolder = monk;
                break;
            case RingsCharacter.CLASS_TYPE.MUSHROOM:
                placeHolder = mushroom;
                break;
            case RingsCharacter.CLASS_TYPE.GEEK:
                placeHolder = geek;
                break;
            case RingsCharacter.CLASS_TYPE.PSYCHIC:
                placeHolder = psychic;
                break;
            // Any class type without its own case, such as one added to the enum later, falls back
            // to defaultTransform.
            default:
                placeHolder = defaultTransform;
                break;
        }

        return placeHolder;
    }
}
