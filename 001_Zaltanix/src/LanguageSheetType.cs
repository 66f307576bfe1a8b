// The sheets of the localization texts, a typed enum read by EnumBaseType.
public class LanguageSheetType
{
	public static readonly LanguageSheetType BUILDER = new LanguageSheetType("BUILDER");
	public static readonly LanguageSheetType MESSAGES = new LanguageSheetType("MESSAGES");
	public static readonly LanguageSheetType ITEMS = new LanguageSheetType("ITEMS");
	public static readonly LanguageSheetType NOTIFICATIONS = new LanguageSheetType("NOTIFICATIONS");
	public static readonly LanguageSheetType CHARACTERS = new LanguageSheetType("CHARACTERS");
	public static readonly LanguageSheetType QUESTS = new LanguageSheetType("QUESTS");
	public static readonly LanguageSheetType CHAPTERS = new LanguageSheetType("CHAPTERS");
	public static readonly LanguageSheetType LANGUAGES = new LanguageSheetType("LANGUAGES");
	public static readonly LanguageSheetType STATS = new LanguageSheetType("STATS");
	public static readonly LanguageSheetType BATTLE = new LanguageSheetType("BATTLE");
	public static readonly LanguageSheetType BUFFS = new LanguageSheetType("BUFFS");
	public static readonly LanguageSheetType LEVELUP = new LanguageSheetType("LEVELUP");
	public static readonly LanguageSheetType SKILLS = new LanguageSheetType("SKILLS");
	public static readonly LanguageSheetType TUTORIAL = new LanguageSheetType("TUTORIAL");

	private readonly string name;

	private LanguageSheetType(string name)
	{
		this.name = name;
	}

	public override string ToString()
	{
		return name;
	}
}
