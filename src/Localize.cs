using UnityEngine;
using System;

/// <summary>
/// The game's texts in the current language, from the tables of BRAVONORLocalizeText and StockLocalization.
/// </summary>
public class Localize
{
	public enum SupportedLanguages
	{
		Undefined,
		English,
		French,
		Spanish,
		German,
		Italian,
		Portuguese,
		Swedish,
		Dutch,
		Chinese,
		Japanese,
	}

	/// <summary>
	/// The per-language font a text uses, named by the keys font, outlinefont, smoothfont and customfont.
	/// </summary>
	public enum FontID
	{
		Font,
		OutlineFont,
		SmoothFont,
		CustomFont,
	}

	private static Localize instance;

	private SupportedLanguages currentLanguage = SupportedLanguages.English;

	/// <summary>
	/// The strings of the current language, with English for the keys it lacks.
	/// </summary>
	public Database currentDB;

	public event Action<SupportedLanguages> eventLanguageChange;

	public Localize()
	{
		currentDB = BuildLanguageDB(currentLanguage);
	}

	public static Localize Instance
	{
		get
		{
			if (instance == null)
				instance = new Localize();
			return instance;
		}
	}

	public SupportedLanguages CurrentLanguage
	{
		get { return currentLanguage; }
		set
		{
			if (value == currentLanguage || value == SupportedLanguages.Undefined)
				return;
			currentLanguage = value;
			currentDB = BuildLanguageDB(value);
			if (eventLanguageChange != null)
				eventLanguageChange(value);
		}
	}

	private static string LanguageCode(SupportedLanguages language)
	{
		switch (language)
		{
		case SupportedLanguages.French: return "fr";
		case SupportedLanguages.Spanish: return "es";
		case SupportedLanguages.German: return "de";
		case SupportedLanguages.Italian: return "it";
		case SupportedLanguages.Portuguese: return "pt";
		case SupportedLanguages.Swedish: return "sv";
		case SupportedLanguages.Dutch: return "nl";
		case SupportedLanguages.Chinese: return "zh";
		case SupportedLanguages.Japanese: return "jp";
		}
		return "en";
	}

	// The game's table for the language (null if it has none)
	private static Database GameLanguageDB(SupportedLanguages language)
	{
		return BRAVONORLocalizeText.DB.GetSubDB(LanguageCode(language), false);
	}

	// The game's strings before the stock ones, the language's before English
	private static Database BuildLanguageDB(SupportedLanguages language)
	{
		Database result = new Database();
		string code = LanguageCode(language);
		AddMissingStrings(result, BRAVONORLocalizeText.DB.GetSubDB(code, false));
		AddMissingStrings(result, StockLocalization.DB.GetSubDB(code, false));
		AddMissingStrings(result, BRAVONORLocalizeText.DB.GetSubDB("en", false));
		AddMissingStrings(result, StockLocalization.DB.GetSubDB("en", false));
		return result;
	}

	private static void AddMissingStrings(Database target, Database source)
	{
		if (source == null)
			return;
		source.EnumStringEntries((key, value) =>
		{
			if (!target.HasString(key))
				target.AddStringEntry(key, value);
			return true;
		});
	}

	public static string GetString(string key)
	{
		return GetString(key, null);
	}

	/// <summary>
	/// The text of the key in the current language (from the context's table first when one is given), or an empty string.
	/// </summary>
	public static string GetString(string key, string context)
	{
		Localize loc = Instance;
		if (!string.IsNullOrEmpty(context))
		{
			Database languageDB = GameLanguageDB(loc.currentLanguage);
			Database contextDB = languageDB == null ? null : languageDB.GetSubDB(context, false);
			if (contextDB != null && contextDB.HasString(key))
				return contextDB.GetStringValue(key, string.Empty);
		}
		return loc.currentDB.GetStringValue(key, string.Empty);
	}

	/// <summary>
	/// The text of the key with its %tokens% answered by the parser first, then by the string parsers of StringFormatter.
	/// </summary>
	public static string GetCustomFormattedString(string key, string context, StringFormatter.ParseString parser)
	{
		return StringFormatter.Instance.FormatString(GetString(key, context), parser);
	}

	/// <summary>
	/// The number with the language's thousands separator.
	/// </summary>
	public static string FormatInt(int value)
	{
		string digits = Math.Abs((long)value).ToString();
		string separator = GetString("thousands");
		System.Text.StringBuilder result = new System.Text.StringBuilder();
		if (value < 0)
			result.Append('-');
		for (int i = 0; i < digits.Length; ++i)
		{
			if (i > 0 && (digits.Length - i) % 3 == 0)
				result.Append(separator);
			result.Append(digits[i]);
		}
		return result.ToString();
	}

	/// <summary>
	/// Applies the language's scalex/scaley entries for the text (a sub-table named after its textID) to the object's scale.
	/// </summary>
	public void LocalizeTransforms(FontID font, GameObject obj, string textID, string contextID)
	{
		Database languageDB = GameLanguageDB(currentLanguage);
		if (languageDB == null || string.IsNullOrEmpty(textID))
			return;
		Database textDB = languageDB.GetSubDB(textID, false);
		if (textDB == null)
			return;
		Vector3 scale = obj.transform.localScale;
		scale.x *= textDB.GetFloatValue("scalex", 1.0f);
		scale.y *= textDB.GetFloatValue("scaley", 1.0f);
		obj.transform.localScale = scale;
	}
}
