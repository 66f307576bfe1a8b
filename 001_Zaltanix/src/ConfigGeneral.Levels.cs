using Zaltanix.Rings.Base;

public static partial class ConfigGeneral
{
	// A campaign level, from its key "<chapter>_<difficulty>_<number>" (e.g. CHAPTER1_EASY_3).
	public class LevelInfo
	{
		public string chapterKey;
		public RingsGameStaticModel.DIFFICULT_TYPE difficult;
		public int level;
	}

	public static LevelInfo GetLevelInfo(string _levelKey)
	{
		string[] parts = _levelKey.Split('_');
		int level;
		RingsGameStaticModel.DIFFICULT_TYPE difficult;
		if (parts.Length != 3 || !int.TryParse(parts[2], out level) || !System.Enum.TryParse(parts[1], out difficult))
			return null;
		return new LevelInfo { chapterKey = parts[0], difficult = difficult, level = level };
	}
}
