using UnityEngine;
using Xunit;

// J30: the localization table's public calls, in process, with the asset shipped beside the game.
public class LocalizationTests
{
	class Listener : MonoBehaviour
	{
		public static string heard;
		void LocalizationLanguageChanged(string language) { heard = language; }
	}

	[Fact]
	public void TextsFollowDeviceLanguageFallBackAndSwitch()
	{
		Application.SetSystemLanguage(SystemLanguage.Spanish);
		LocalizationTable table = LocalizationTable.GetInstance();
		LocalizedString tap = table.GetByUserId("tap_to_begin");
		LocalizedString again = table.GetByUserId("play_again");

		Assert.Equal("toca para empezar", (string)tap);
		Assert.Equal("spanish", table.GetCurrentLanguage());
		Assert.Equal("play again", (string)again); // no Spanish text: the default language's

		new GameObject("listener").AddComponent<Listener>();
		Assert.False(table.SetCurrentLanguage("Portuguese"));
		Assert.Null(Listener.heard);
		Assert.Equal("spanish", table.GetCurrentLanguage());

		Assert.True(table.SetCurrentLanguage("portuguese"));
		Assert.Equal("portuguese", Listener.heard);
		Assert.Equal("toque para começar", tap + "");
	}

	[Fact]
	public void LoadedTableFallsBackFromAnUnsupportedMappingAndRemovesOnlyKnownIds()
	{
		LocalizationTable.GetInstance(); // the game's shared table stays the first one
		LocalizationTable table = (LocalizationTable)Resources.Load("LocalizationTable", typeof(LocalizationTable));
		table.systemLanguageMapping[1].tableLanguage = "catalan"; // Spanish devices get a language the table lacks
		Application.SetSystemLanguage(SystemLanguage.Spanish);

		Assert.Equal("tap to begin", table.GetString(table.GetByUserId("tap_to_begin").stringId));
		table.Remove("no such id");
		Assert.Equal(2, table.texts.Length);
	}
}
