// The languages of the localization texts, a typed enum: each language reads Resources/Localization/<its name>.
// EN and English are other names of ENGLISH_US.
public class LanguageCode
{
	public static readonly LanguageCode ENGLISH_US = new LanguageCode("ENGLISH_US");
	public static readonly LanguageCode SPANISH = new LanguageCode("SPANISH");
	public static readonly LanguageCode GERMAN = new LanguageCode("GERMAN");
	public static readonly LanguageCode PORTUGUESE = new LanguageCode("PORTUGUESE");
	public static readonly LanguageCode RUSSIAN = new LanguageCode("RUSSIAN");
	public static readonly LanguageCode ITALIAN = new LanguageCode("ITALIAN");
	public static readonly LanguageCode FRENCH = new LanguageCode("FRENCH");
	public static readonly LanguageCode CHINESE = new LanguageCode("CHINESE");
	public static readonly LanguageCode CHINESE_SIMPLIFIED = new LanguageCode("CHINESE_SIMPLIFIED");
	public static readonly LanguageCode Japanese = new LanguageCode("JAPANESE");
	public static readonly LanguageCode EN = ENGLISH_US;
	public static readonly LanguageCode English = ENGLISH_US;

	private readonly string name;

	private LanguageCode(string name)
	{
		this.name = name;
	}

	public override string ToString()
	{
		return name;
	}
}
