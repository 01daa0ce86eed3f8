// The main scene's garage, opened from the landing pull-down and the end menu: a menu with one tab
// per store category, whose ListFiller fills a clipped list from a template item; the mission
// unlocks it sells; the not-enough-gems popup; the more-gems screen with a gem pack (Google
// billing) and the free offer. Items are previewed on the GarageBot (the player's bot, Bot.cs).
using UnityEngine;

public partial class MainScene
{
	public GameObject garage;

	void BuildGarage()
	{
		SessionController._Garage g = session.garage;
		garage = Scenes.Obj("garage", ui, 0, 0, -20);
		Transform t = garage.transform;
		// Taps on the garage's empty space must not reach the landing's start trigger behind it.
		BoxCollider blocker = garage.AddComponent<BoxCollider>();
		blocker.center = new Vector3(0, 0, 5);
		blocker.size = new Vector3(4000, 4000, 1);
		foreach (GameObject open in new[] { session.landing.garageButton, session.endGame.garageButton })
		{
			Scenes.Toggle(open, garage);
			ClickSends(open, session.gameObject, "GarageOpened");
		}
		Scenes.Label("garage title", t, "garage", 0, 320);
		g.totalGemsLabel = Scenes.Label("garage gems", t, "" + PlayerInventory.totalCoins, 500, 320);
		g.backButton = GarageBackButton("garage back", t, garage, -540, 320, "back");
		g.backButton.AddComponent<UIButtonShopBack>();
		ClickSends(g.backButton, session.gameObject, "GarageClosed");

		// One mission unlock per current mission slot, among the utilities.
		for (int i = 0; i < 3; i++)
		{
			UnlockMission unlock = Decoration<UnlockMission>("UnlockMission_" + i, BotDecoration.StoreCategory.Utilities, 30 + i, 250, 30 + i, "complete mission", "Complete it now: {0}");
			unlock.missionIndex = i;
			unlock.storeIconName = "mission";
			Use(unlock, Utility._MomentToUse.OnBuy, "");
		}

		// The menu gives way to a category's list and comes back with the list's close button. The
		// more-gems screen goes over the lists, like the popup that offers it when gems are short.
		GameObject menu = Scenes.Obj("garage menu", t);
		TweenAlpha fade = menu.AddComponent<TweenAlpha>();
		fade.to = 0;
		fade.duration = 0.2f;
		fade.enabled = false;
		GameObject moreGems = Scenes.Obj("more gems", t, 150, 0, -15);
		Transform m = moreGems.transform;
		GameObject openMoreGems = Scenes.Button("__garage_moregems_BUTTONKEYS", menu.transform, -480, -100, "more gems");
		openMoreGems.AddComponent<UIButtonKeys>();
		Scenes.Toggle(openMoreGems, moreGems);
		ClickSends(openMoreGems, session.gameObject, "RestoreMoreGemsBackButtonKeys");
		Scenes.Label("more gems title", m, "more gems", 0, 250);
		GarageBackButton("__garage_moreGems_back_BUTTONKEYS", m, moreGems, 0, -250, "back");

		GameObject popup = Scenes.Obj("not enough gems", t, 0, 0, -30);
		Scenes.Label("not enough gems question", popup.transform, "not enough gems! get more?", 0, 60);
		GameObject notEnoughGems = Scenes.Obj("not enough gems toggle", t);
		Scenes.Toggle(notEnoughGems, popup);
		GameObject yes = Scenes.Button("Button_moreGems_yes_BUTTONKEYS", popup.transform, -100, -40, "yes");
		yes.AddComponent<UIButtonKeys>();
		Scenes.Toggle(yes, popup);
		Scenes.Toggle(yes, moreGems);
		ClickSends(yes, session.gameObject, "SetMoreGemsBackButtonToBuy");
		GarageBackButton("Button_moreGems_nope_BUTTONKEYS", popup.transform, popup, 100, -40, "no");

		string[] keys = { "pimpmybot", "upgrades", "utilities" };
		string[] titles = { "pimp my bot", "upgrades", "utilities" };
		for (int i = 0; i < 3; i++)
		{
			GameObject tab = Scenes.Button("__garage_" + keys[i] + "_BUTTONKEYS", menu.transform, -480, 180 - 80 * i, titles[i]);
			tab.AddComponent<UIButtonKeys>();
			GameObject list = Scenes.Obj("garage list " + keys[i], t, 150, 0, -5);
			Scenes.Toggle(tab, list);
			MenuTween(tab, menu, AnimationOrTween.Direction.Forward);
			GameObject back = GarageBackButton("__garage_list_back_" + keys[i] + "_BUTTONKEYS", list.transform, list, -630, -200, "close");
			back.AddComponent<UIButtonShopBack>();
			MenuTween(back, menu, AnimationOrTween.Direction.Reverse);
			UIPanel panel = Scenes.Obj("list panel", list.transform).AddComponent<UIPanel>();
			panel.clipping = UIDrawCall.Clipping.SoftClip;
			panel.clipRange = new Vector4(0, -30, 900, 600);
			panel.clipSoftness = Vector2.zero;
			GameObject table = Scenes.Obj("list table", panel.transform);
			UITable layout = table.AddComponent<UITable>();
			layout.columns = 1;
			layout.sorted = true; // by "__item_<store order>"
			layout.padding = new Vector2(0, 4);
			ListFiller filler = table.AddComponent<ListFiller>();
			filler.tableTarget = layout;
			filler.panelTarget = panel.gameObject.AddComponent<UIDraggablePanel_devoid>();
			filler.templateItem = GarageItem(panel.gameObject, notEnoughGems);
			filler.category = (BotDecoration.StoreCategory)i;
			filler.plainFont = filler.numberFont = Scenes.Font;
			filler.listBackButton = back.transform;
			filler.previewButtonKey = "preview_button_BUTTONKEYS"; // ShopTweenFiller's name for it
			table.AddComponent<ShopTweenFiller>();
			ClickSends(tab, table, "Fill");
		}

		// The gem pack, bought through the Google billing plug-in, and its popups.
		GameObject pack = Scenes.Button("gem pack", m, -150, 50, "5000 gems");
		pack.AddComponent<UILastKey>(); // before its keys: notes the arrow that may land on a claimed (squashed) free offer
		pack.AddComponent<UIButtonKeys>();
		StoreKitPurchaseButton purchase = pack.AddComponent<StoreKitPurchaseButton>();
		pack.AddComponent<AndroidIABPurchaseButton>().storeController = Scenes.Obj("AndroidIABController").AddComponent<AndroidIABController>();
		purchase.flyingGemsOrigin = pack.transform;
		purchase.flyingGemsTarget = g.totalGemsLabel.transform;
		GameObject bg = Scenes.Sprite("purchase bg", t, "dark", 1280, 720).gameObject;
		bg.transform.localPosition = new Vector3(0, 0, -25);
		bg.AddComponent<BoxCollider>(); // keeps taps from the gem pack behind the popups
		purchase.bgButton = PopupToggle("purchase bg toggle", bg);
		GameObject wait = Scenes.Obj("please wait", t, 0, 0, -35);
		Scenes.Label("please wait label", wait.transform, "please wait...");
		purchase.pleaseWaitButton = PopupToggle("please wait toggle", wait);
		GameObject error = Scenes.Obj("purchase error", t, 0, 0, -35);
		purchase.errorLabel = Scenes.Label("purchase error message", error.transform, "", 0, 40);
		purchase.errorButton = PopupToggle("purchase error toggle", error);
		GameObject ok = Scenes.Button("purchase ok", error.transform, 0, -40, "ok");
		ok.AddComponent<UIButtonKeys>();
		Scenes.Toggle(ok, error);
		Scenes.Toggle(ok, bg);
		purchase.tryAgainButton = ok.transform;

		// The free offer: its page opens, and the gems come when the player returns to the game.
		GameObject offer = Scenes.Button("free offer", m, 150, 50, "500 free gems");
		offer.AddComponent<UIButtonKeys>();
		offer.AddComponent<UIButtonOpenURL>().url = "https://example.com/free-gems-offer";
		TweenScale squash = offer.AddComponent<TweenScale>();
		squash.to = Vector3.one * 0.001f;
		squash.duration = 0.3f;
		squash.enabled = false;
		FreeOfferButton free = offer.AddComponent<FreeOfferButton>();
		free.flyingGemsOrigin = offer.transform;
		free.flyingGemsTarget = g.totalGemsLabel.transform;
	}

	// One store item as ListFiller copies it: the preview button opens the description (closing the
	// others through ShopTweenFiller) with the buy/equip button; the keys are ListFiller's.
	Transform GarageItem(GameObject panel, GameObject notEnoughGems)
	{
		GameObject item = Scenes.Obj("item");
		item.layer = Scenes.GuiLayer;
		Transform t = item.transform;
		ListItem listItem = item.AddComponent<ListItem>();
		listItem.notEnoughGemsGambiButton = notEnoughGems;
		GameObject preview = Scenes.Button("preview_button_BUTTONKEYS", t);
		preview.GetComponent<BoxCollider>().size = new Vector3(460, 60, 1);
		preview.AddComponent<UIButtonKeys>();
		preview.AddComponent<UIButtonMetric>();
		GameObject description = Scenes.Obj("description", t, 480, 0);
		Scenes.Toggle(preview, description);
		ClickSends(preview, item, "OpenClose");
		preview.AddComponent<EnsureDescriptionVisible>().target = panel;
		Scenes.Sprite("item_icon", t, "", 50, 50, -190);
		for (int i = 0; i < 3; i++)
			Scenes.Sprite("item_icon_small" + (i + 1), t, "", 20, 20, -215 + 25 * i).enabled = false;
		Scenes.Sprite("mission_icon", t, "", 50, 50, -190).enabled = false;
		ItemText("name_text", t, "", -40, 10, 24);
		listItem.tapToPreview = ItemText("tap_to_preview", t, "", -40, -16, 16);
		ItemText("new_text", t, "new", -190, 26, 16);
		ItemText("price_text", t, "", 170, 10, 24);
		ItemText("owned_text", t, "owned", 170, -14, 16);
		Model("gem_mesh", t, 210, 10);
		ItemText("description_text", description.transform, "", 0, 20, 20).lineWidth = 360;
		GameObject buy = Scenes.Button("buy_button", description.transform, 0, -40);
		buy.AddComponent<UIButtonKeys>();
		buy.AddComponent<UIButtonMetric>();
		ClickSends(buy, item, "Buy");
		ItemText("equip_button_text", buy.transform, "buy", 0, 0, 24);
		return Scenes.Prefab(item).transform;
	}

	static UILabel ItemText(string name, Transform parent, string text, float x, float y, float size)
	{
		UILabel label = Scenes.Label(name, parent, text, x, y);
		label.transform.localScale = new Vector3(size, size, 1);
		return label;
	}

	// A back button: it hides its screen, and the Back key presses it while it is the newest one shown.
	static GameObject GarageBackButton(string name, Transform parent, GameObject screen, float x, float y, string text)
	{
		GameObject go = Scenes.Button(name, parent, x, y, text);
		go.AddComponent<UILastKey>();
		go.AddComponent<UIButtonKeys>();
		go.AddComponent<UIBackButtonKeys>();
		Scenes.Toggle(go, screen);
		return go;
	}

	// Hides (forward) or shows again (reverse) the garage menu.
	static void MenuTween(GameObject button, GameObject menu, AnimationOrTween.Direction direction)
	{
		UIButtonTween bt = button.AddComponent<UIButtonTween>();
		bt.tweenTarget = menu;
		bt.playDirection = direction;
		bt.ifDisabledOnPlay = AnimationOrTween.EnableCondition.EnableThenPlay;
		bt.disableWhenFinished = AnimationOrTween.DisableCondition.DisableAfterForward;
	}

	// An object whose OnClick shows or hides the popup, for the code that opens popups by message.
	static Transform PopupToggle(string name, GameObject popup)
	{
		GameObject go = Scenes.Obj(name, popup.transform.parent);
		Scenes.Toggle(go, popup);
		return go.transform;
	}

	// A click on the button sends functionName to target.
	static void ClickSends(GameObject button, GameObject target, string functionName)
	{
		UIButtonMessage message = button.AddComponent<UIButtonMessage>();
		message.target = target;
		message.functionName = functionName;
	}
}
