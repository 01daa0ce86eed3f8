/*
 * Refers to a table entry by internal id and caches its text with the language it was read in.
 * ToString fetches again whenever the table's current language differs from the cached one, so a
 * language change needs no notification. The + operators and the implicit string cast all go
 * through ToString.
 */
using UnityEngine;

[System.Serializable]
public class LocalizedString
{
	// Each time the localization language is changed,
	// the current cached string is removed and the next look up will get the new value from the table
	
	// string id that references the table entry
	public string stringId;
	
	// current string value
	private string cachedText;
	private string cachedLang;
	
	public LocalizedString()
	{
	}
	
	public void SetDirty()
	{
		cachedText = null;
	}
	
	public override string ToString()
	{
		// Before any language is set both values are null and match, but cachedText is still null,
		// so the fetch below runs anyway.
		if( cachedLang != LocalizationTable.GetInstance().GetCurrentLanguage() )
			SetDirty();
		
		if( cachedText == null )
		{
			cachedText = LocalizationTable.GetInstance().GetString(stringId);
			cachedLang = LocalizationTable.GetInstance().GetCurrentLanguage();
		}
		return cachedText;
	}

	public string GetInLanguage( string lang )
	{
		return LocalizationTable.GetInstance().GetStringInLanguage( stringId, lang );
	}
	
	
	
	// To appeal to e.g. UILabel text parameter, which is a string
	
	
	// on (LocalizedString + string)
	public static string operator + ( LocalizedString ls, string s )
	{
		return ls.ToString() + s;			// dynamic string, will get the updated value, costs processing power
	}
	
	// on ( LocalizedString + LocalizedString )
	public static string operator + ( LocalizedString lsa, LocalizedString lsb )
	{
		return lsa.ToString() + lsb.ToString();
	}
	
	
	
	// Implicit casts
	
	// so that we can avoid the (to expensive) explicit .ToString() overload when feeding our labels
	// c# warnings advice not to use implicit casts often, but hey, it's just work :-)
	public static implicit operator string ( LocalizedString ls )
	{
		if( ls == null )
			return null;
		return ls.ToString();
	}
}
