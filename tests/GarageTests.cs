/*
 * Works through the garage screens with button clicks and arrow keys: item lists and their preview
 * rows, buying with gems, locked and unaffordable items, equipping decorations on the bot, the gem
 * pack and the free offer. Tests that look at scene objects or set the billing plugin's answer run
 * in this process through Start and InProcess. The rest run the game as a separate process with
 * Game.Run, often twice on one prefs file to show that purchases and offers outlast a restart.
 * Expected gem totals follow from the seeded totalCoins entry minus prices or plus rewards.
 */
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

// J23-J27: the garage's lists, previews, purchases, equipment, the gem pack and the free offer.
public class GarageTests
{
	/// <summary>
	/// Used only in the Game.Run command strings, because a new process starts at the splash, while
	/// InProcess.Play already steps past it.
	/// </summary>
	const string Landing = "wait 3; ";
	const string Garage = "click pulldown button; wait 1; click _dropdown_Button_GARAGE_BUTTONKEYS; wait 1; ";

	[Fact]
	public void BrowseListsAndPreviewsOnTheGarageBot()
	{
		Start("i totalCoins 600");
		string list = InProcess.Do(Garage + "click __garage_pimpmybot_BUTTONKEYS; wait 1; show");
		Assert.Contains("__item_1/name_text: top hat", list);
		Assert.Contains("__item_1/price_text: 500", list);
		Assert.Contains("__item_1/new_text: new", list);
		Assert.Contains("__item_2/name_text: gold paint", list);
		Assert.DoesNotContain("description_text", list);
		// Rows are stacked downward, so the first item sits above the second.
		Assert.True(InProcess.Find("__item_1").localPosition.y > InProcess.Find("__item_2").localPosition.y);
		// The hat stays hidden on the bot until it is previewed.
		Assert.False(InProcess.Find("top hat").renderer.enabled);

		// the hat, then the paint (its button is below the hat's buy button)
		string hat = InProcess.Do("click preview_button_BUTTONKEYS; wait 1; show");
		Assert.Contains("__item_1/description/description_text: A classy top hat.", hat);
		Assert.Contains("__item_1/tap_to_preview: tap to close", hat);
		Assert.True(InProcess.Find("top hat").renderer.enabled);
		// Two down arrows move from the hat's buy button to the paint's preview button, and Return
		// presses it, which takes the hat off and puts the paint on.
		InProcess.Do("key DownArrow; key DownArrow; key Return; wait 1");
		Assert.False(InProcess.Find("top hat").renderer.enabled);
		Assert.Equal("gold", InProcess.Find("head").renderer.sharedMaterial.name);

		InProcess.Do("click garage back; wait 1");
		// Leaving the garage puts the bot's own material back, so a preview does not last.
		Assert.Equal("bot body", InProcess.Find("head").renderer.sharedMaterial.name);

		// the hat was affordable when seen, the paint was not
		string again = InProcess.Do(Garage + "click __garage_list_back_pimpmybot_BUTTONKEYS; wait 1; click __garage_pimpmybot_BUTTONKEYS; wait 1; show");
		// "new" goes away only for the item that was affordable when seen, 600 gems against the
		// hat's 500, while the paint keeps it.
		Assert.DoesNotContain("__item_1/new_text", again);
		Assert.Contains("__item_2/new_text: new", again);
		// the refilled list's preview button opens and closes its own row
		string closed = InProcess.Do("click preview_button_BUTTONKEYS; wait 1; click preview_button_BUTTONKEYS; wait 1; show");
		Assert.Contains("__item_1/tap_to_preview: tap to preview", closed);
		Assert.DoesNotContain("description_text", closed);
	}

	[Fact]
	public void BuyWithGemsSurvivesRestart()
	{
		string prefs = Game.SavedPrefs("i totalCoins 1400");
		string utilities = Landing + Garage + "click __garage_utilities_BUTTONKEYS; wait 1; ";
		// the boost, then the boost x3 bundle three items below
		string output = Game.Run(utilities + "click preview_button_BUTTONKEYS; click buy_button; wait 1; show; " +
			"key DownArrow; key DownArrow; key DownArrow; key Return; wait 1; click buy_button; wait 1; show", prefs);
		// Value looks for " name: " with a space in front, so "state: " is put back before
		// shows[1] to give its first field that space.
		string[] shows = output.Split("state: ");
		Assert.Contains("sound: shop buy", output);
		Assert.Contains("__item_20/owned_text: owned: 1", shows[0]);
		// 1400 minus 300 for the single boost leaves 1100.
		Assert.Equal(1100, Game.Value("state: " + shows[1], "total gems"));
		Assert.Contains("__item_20/owned_text: owned: 4", shows[1]);
		// The three-boost bundle costs 750 and adds three, so owned goes from 1 to 4 and gems from
		// 1100 to 350.
		Assert.Equal(350, Game.Value(Game.LastState(output), "total gems"));

		// A second process on the same prefs file shows that the count and the gems were saved.
		string restarted = Game.Run(utilities + "show", prefs);
		Assert.Contains("__item_20/owned_text: owned: 4", restarted);
		Assert.Contains("garage gems: 350", restarted);
	}

	[Fact]
	public void LockedOrTooDearItemsTakeNothing()
	{
		// Down and Return open the locked item, whose buy button must do nothing; then the first
		// row's item costs more than 900 gems, which brings up the not-enough-gems popup, and its
		// yes opens the more gems screen.
		string output = Game.Run(Landing + Garage + "click __garage_upgrades_BUTTONKEYS; wait 1; key DownArrow; key Return; wait 1; click buy_button; wait 1; show; " +
			"click preview_button_BUTTONKEYS; click buy_button; wait 1; show; click Button_moreGems_yes_BUTTONKEYS; wait 1; show",
			Game.SavedPrefs("i totalCoins 900"));
		string[] shows = output.Split("state: ");
		Assert.Contains("__item_11/description/buy_button/equip_button_text: locked", shows[0]);
		Assert.Contains("__item_11/description/description_text: locked. buy jump jets to unlock.", shows[0]);
		Assert.Contains("not enough gems question: not enough gems! get more?", shows[1]);
		Assert.Contains("more gems title: more gems", shows[2]);
		Assert.DoesNotContain("sound: shop", output);
		// No shop sound and 900 gems left, so neither attempt took anything.
		Assert.Equal(900, Game.Value(Game.LastState(output), "total gems"));
	}

	[Fact]
	public void EquippedItemsGoOnTheRun()
	{
		// The equipped list maps a slot number to an item; the heavy armour is owned but
		// unequipped, while the light armour holds slot 5.
		Start("s ownedDecorations Jump|FuelTank|Armor_Light|Armor_Heavy|Hat_Top", "s equippedDecorations 1=Hat_Top|4=FuelTank|5=Armor_Light");
		// the fuel tank: unequip (the jump goes with it), equip (which equips the jump again); then the heavy armour
		string tank = InProcess.Do(Garage + "click __garage_upgrades_BUTTONKEYS; wait 1; key DownArrow; key Return; wait 1; show; click buy_button; wait 1; show; ");
		// Unequipping the fuel tank also clears the jump, read here from the static inventory.
		Assert.False(PlayerInventory.hasJump);
		// Equipping the tank again brings the jump back; two rows down, the heavy armour is then
		// equipped for the run checked below.
		tank += InProcess.Do("click buy_button; wait 1; show; key DownArrow; key DownArrow; key Return; wait 1; click buy_button; wait 1; show");
		string[] shows = tank.Split("state: ");
		Assert.Contains("__item_11/description/buy_button/equip_button_text: unequip", shows[0]);
		Assert.Contains("__item_11/description/buy_button/equip_button_text: equip", shows[1]);
		Assert.Contains("sound: shop unequip", tank);
		Assert.Contains("__item_11/description/buy_button/equip_button_text: unequip", shows[2]);
		Assert.Contains("__item_13/description/buy_button/equip_button_text: unequip", shows[3]);
		Assert.True(PlayerInventory.hasJump);

		string run = InProcess.Do("click garage back; click pulldown button; wait 1; click start trigger; wait 5; show");
		Assert.Equal(2, Game.Value(Game.LastState(run), "lives"));
		Assert.Equal(2, Game.Value(Game.LastState(run), "jumps"));
		Assert.True(InProcess.Find("top hat").renderer.enabled);
		// Only the heavy armour's plate shows and the light armour's is hidden, so equipping one
		// armour replaces the other.
		Assert.True(InProcess.Find("heavy plate front").renderer.enabled);
		Assert.False(InProcess.Find("armor plate").renderer.enabled);
	}

	[Fact]
	public void GemPackAnswersUnpaidUnlessTheStorePays()
	{
		Start("i totalCoins 100");
		// With the billing plugin's default answer, the gem pack first shows a wait label, then
		// after 2 seconds the failure message, and adds no gems.
		string unpaid = InProcess.Do(Garage + "click __garage_moregems_BUTTONKEYS; wait 1; click gem pack; show; wait 2; show");
		string[] shows = unpaid.Split("state: ");
		Assert.Contains("please wait label: please wait...", shows[0]);
		Assert.Contains("purchase error message: " + Prime31.IABPlugin.FailedAnswer, shows[1]);
		Assert.Equal(100, Game.Value(Game.LastState(unpaid), "total gems"));

		// answersPaid is static, so the finally block sets it back to keep paid answers from
		// reaching other tests.
		Prime31.IABPlugin.answersPaid = true;
		try
		{
			InProcess.Do("click purchase ok; wait 1; click gem pack");
			InProcess.TapOn("gem pack"); // behind "please wait"
			string paid = InProcess.Do("wait 6; show");
			Assert.DoesNotContain("purchase error message", paid);
			// The 100 seeded gems plus the pack's 5000.
			Assert.Equal(5100, Game.Value(Game.LastState(paid), "total gems"));
		}
		finally
		{
			Prime31.IABPlugin.answersPaid = false;
		}
	}

	[Fact]
	public void FreeOfferPaysOnceAndStaysHidden()
	{
		string prefs = Game.SavedPrefs();
		// The free offer prints a url; the app pause and resume around it come before the 500 gems
		// are checked.
		string offer = Landing + Garage + "click __garage_moregems_BUTTONKEYS; wait 1; click free offer; app pause; app resume; wait 3; show; ";
		string output = Game.Run(offer + "app pause; app resume; wait 3; show", prefs);
		Assert.Contains("url: ", output);
		// After a second pause and resume the total is still 500, so the offer pays only once.
		Assert.Equal(500, Game.Value(output.Split("state: ")[1], "total gems"));
		Assert.Equal(500, Game.Value(Game.LastState(output), "total gems"));

		string restarted = Game.Run(offer, prefs);
		// After a restart the offer prints no url and the saved 500 gems stay.
		Assert.DoesNotContain("url: ", restarted);
		Assert.Equal(500, Game.Value(Game.LastState(restarted), "total gems"));
	}

	// ---- in-process, to look at the bot and to make the billing stand-in pay ----

	static void Start(params string[] prefs)
	{
		InProcess.Play(Game.SavedPrefs(prefs));
	}
}
