/*
 * Holds the game's translated texts as entries with an id and one unit per language. A string is
 * found by entry id, then by the unit for the current language, with a fallback to the default
 * language. The current language starts unset, so the first GetString detects it from the device
 * through the language mappings. SetCurrentLanguage broadcasts LocalizationLanguageChanged to
 * every root object. The shared instance is either the first table constructed or the asset loaded
 * from Resources.
 */
using UnityEngine;
public class LocalizationTable : ScriptableObject
{
	// Scriptable Object that contains a table with all game strings
	// Supports more than one language
	public string[] supportedLanguages = new string[]{ "english", "spanish", "portuguese" };
	public string defaultLanguage = "english";
	public SystemLanguageMapping[]	systemLanguageMapping;
	public LocalizedText[]			texts;
	private string			currentLanguage;
	public static string localizationTableAsssetPath = "Assets/Localization/Resources/";

	static LocalizationTable instance = null;

	// autofill values
	public LocalizationTable()
	{
		if( instance == null )
			instance = this;

		if( supportedLanguages == null || supportedLanguages.Length == 0 )
		{
			supportedLanguages = new string[1];
			supportedLanguages[0] = "english";
		}

		// If defaultLanguage is not supported, english is taken when listed, otherwise the first
		// supported language: with {"spanish","portuguese"} the default becomes "spanish".
		if( DevoidUtil.GetIndexOf( defaultLanguage, supportedLanguages ) == -1 )
		{
			if( DevoidUtil.GetIndexOf( "english", supportedLanguages ) != -1 )
			{
				defaultLanguage = "english";
			}
			else
			{
				defaultLanguage = supportedLanguages[0];
			}
		}
		
		if( systemLanguageMapping == null || systemLanguageMapping.Length == 0 )
		{
			systemLanguageMapping = new SystemLanguageMapping[1];
			systemLanguageMapping[0] = new SystemLanguageMapping();
			systemLanguageMapping[0].systemLanguage	= SystemLanguage.English;
			systemLanguageMapping[0].tableLanguage	= "english";
		}

		if( texts == null || texts.Length == 0 )
		{
			texts = new LocalizedText[1];
			texts[0] = new LocalizedText();
			texts[0].id = GenerateNewID();
			// The engine's Random may not be called from a ScriptableObject constructor.
			texts[0].userId = "new_string_id"+new System.Random().Next( 0, 100000 ).ToString();
			texts[0].units = new LocalizedUnit[1];
			texts[0].units[0] = new LocalizedUnit();
			texts[0].units[0].text = "Example Text";
			texts[0].units[0].lang = systemLanguageMapping[0].tableLanguage;
		}
	}

	public string GetCurrentLanguage()
	{
		return currentLanguage;
	}

	/// <summary>
	/// Names must match supportedLanguages exactly, so "English" fails against "english"; a
	/// rejected name leaves the language unchanged and sends no broadcast.
	/// </summary>
	public bool SetCurrentLanguage( string newLanguage )
	{
		if( DevoidUtil.GetIndexOf( newLanguage, supportedLanguages ) == -1 )
			return false;

		currentLanguage = newLanguage;
		DevoidUtil.BroadcastAll( "LocalizationLanguageChanged", currentLanguage, SendMessageOptions.DontRequireReceiver );
		
		return true;
	}

	public static LocalizationTable GetInstance()
	{
		if( instance == null )
		{
			// The asset must be named LocalizationTable and sit in a Resources folder for this
			// load to find it.
			instance = Resources.Load( "LocalizationTable", typeof(LocalizationTable) ) as LocalizationTable;
			Debug.Log( "ingame loaded "+instance );
		}
		return instance;
	}

	[System.Serializable]
	public class SystemLanguageMapping
	{
		public SystemLanguage systemLanguage;
		public string tableLanguage;
	}

	[System.Serializable]
	public class LocalizedUnit
	{
		public string lang;
		public string text;
		public LocalizedUnit()
		{
			lang = LocalizationTable.GetInstance().defaultLanguage;
			text = string.Empty;
		}
	}

	[System.Serializable]
	public class LocalizedText
	{
		public string id;
		public string userId;
		public LocalizedUnit[] units;
	}


	/// <summary>
	/// Builds one label per entry, userId followed by its default-language text in parentheses;
	/// texts over 30 characters are cut to 25 plus "...", so a 40-character text shows 25
	/// characters and the ellipsis.
	/// </summary>
	public string[] GetUberStringArray()
	{
		string[] retVal = new string[texts.Length];
		
		for( int i = 0; i < texts.Length; i++ )
		{
			for( int j = 0; j < texts[i].units.Length; j++ )
			{
				if( texts[i].units[j].lang.Equals( defaultLanguage ) )
				{
					string ss = texts[i].units[j].text;
					if( ss.Length > 30 )
						ss = ss.Substring(0, 25)+"...";
					retVal[i] = texts[i].userId+" ("+ss+")";
					break;
				}
			}
			// When no unit is in the default language, the first unit's text is used uncut, so
			// every entry needs at least one unit.
			if( retVal[i] == null )
				retVal[i] = texts[i].userId+" ("+texts[i].units[0].text+")";
		}
		
		return retVal;
	}

	public void DetectSystemLanguage()
	{
		foreach( SystemLanguageMapping slm in systemLanguageMapping )
		{
			// A mapping to a language the table does not support falls through to the default.
			if( slm.systemLanguage.Equals( Application.systemLanguage ) && SetCurrentLanguage( slm.tableLanguage ) )
			{
				return;
			}
		}
		
		SetCurrentLanguage( defaultLanguage );
		return;
	}

	public LocalizedText GetAtPosition( int pos )
	{
		return texts[pos];
	}

	public LocalizedText GetByInternalId( string id )
	{
		foreach( LocalizedText t in texts )
		{
			if( t.id.Equals( id ) )
				return t;
		}
		return null;
	}

	/// <summary>
	/// When several entries share the userId, the last one's id is kept because the loop does not
	/// stop at the first match.
	/// </summary>
	public LocalizedString GetByUserId( string userId )
	{
		LocalizedString s = new LocalizedString();
		
		foreach( LocalizedText t in texts )
		{
			if( userId.Equals( t.userId ) )
				s.stringId = t.id;
		}
		if( s.stringId != null )
			return s;
		
		return null;
	}

	public int GetIndexOf( string id )
	{
		for( int i = 0; i < texts.Length; i++ )
		{
			if( texts[i].id.Equals( id ) )
				return i;
		}
		return -1;
	}

	/// <summary>
	/// The requested language is lowercased before comparing, so unit languages must be stored
	/// lowercase. A missing unit falls back once to the default language, where the equality check
	/// ends the recursion; an unknown id gives null.
	/// </summary>
	public string GetStringInLanguage( string id, string lang )
	{
		foreach( LocalizedText t in texts )
		{
			if( t.id.Equals( id ) )
			{
				foreach( LocalizedUnit u in t.units )
				{
					if( u.lang.Equals( lang.ToLower() ) )
					{
						return u.text;
					}
				}
				if( lang == defaultLanguage )
					return null;
				return GetStringInLanguage( id, defaultLanguage );
			}
		}
		
		return null;	// We won't even return "" as a fallback, strong exception we be thrown in strings depending on return value
	}

	public string GetString( string id )
	{
		// currentLanguage is null until set and GetIndexOf finds no match for it, so the first
		// call runs detection.
		if( DevoidUtil.GetIndexOf( currentLanguage, supportedLanguages ) == -1 )
			DetectSystemLanguage();
		return GetStringInLanguage( id, currentLanguage );
	}

	public void Remove( string id )
	{
		if( GetIndexOf( id ) == -1 )
			return;
		LocalizedText[] newTexts = new LocalizedText[texts.Length-1];
		int n = 0;
		for( int i = 0; i < texts.Length; i++ )
		{
			if( texts[i].id.Equals( id ) )
				continue;
			newTexts[n] = texts[i];
			n++;
		}
		texts = newTexts;
	}

	public string GenerateNewID()
	{
		return System.Guid.NewGuid().ToString();
	}

	/// <summary>
	/// Copies into an array one slot longer and appends an entry with a fresh GUID id and a random
	/// userId suffix from 0 to 99999, so suffixes can repeat.
	/// </summary>
	public LocalizedText Add( string defaultText = "", string defaultLang = null )
	{
		LocalizedText[] newTexts = new LocalizedText[texts.Length+1];
		for( int i = 0; i < texts.Length; i++ )
			newTexts[i] = texts[i];
		LocalizedText aLt = new LocalizedText();
		aLt.id = GenerateNewID();
		aLt.units = new LocalizedUnit[1];
		aLt.units[0] = new LocalizedUnit();
		aLt.units[0].text = defaultText;
		aLt.userId = "new_string_id" + UnityEngine.Random.Range( 0, 100000 ).ToString();
		if( defaultLang == null )
			aLt.units[0].lang = GetInstance().defaultLanguage;
		else
			aLt.units[0].lang = defaultLang;
		newTexts[newTexts.Length-1] = aLt;
		texts = newTexts;
		
		return aLt;
	}
}
