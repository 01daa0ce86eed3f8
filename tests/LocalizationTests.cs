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
}
