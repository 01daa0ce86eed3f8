// The player's bot: BotBase runs forward along z and carries the gameplay camera; the bot on it has
// three legs whose reference points slide across the 7 lanes (x 0..6), a head that rides on the
// middle leg, the inputs, the colliders that pick things up and get hit, and the decorations and
// utilities the garage sells. Ground: the road surface is y 0.5, where the bot lands.
// Bot colliders: each wheel (leg reference point, tagged "PlayerLeg") picks up "Scrap", "MagicBox",
// "Critter" and hits "Obstacle" and "Hole"; the head hits "Obstacle" (world y 1.35..1.65 with the
// legs open, 1.85..2.15 closed); the bot itself ("Player") fires road-wide triggers.
using System.Reflection;
using UnityEngine;

public partial class MainScene
{
	public Transform botBase;
	public BotController bot;
	public BotAnatomy anatomy;
	public WheelMoveCounter leftWheelCounter, middleWheelCounter, rightWheelCounter;
	public DoubleTapCounter doubleTapCounter;
	public Transform decorationsRoot;
	// The UI wires the HUD side of the jump: jump.jumpButton, jump.hudButton, jump.fuelMeter,
	// jump.startUtilityButtons. The utilities are for the UIUseUtility buttons and magic box prizes.
	public Jump jump;
	public Boost boost;
	public DoubleGems doubleGems;
	public Repair repair;
	// For SessionController.endGame.magicBoxPrizes: a boost for the next run, a revive, gems.
	public Utility[] magicBoxPrizes;

	void BuildBot()
	{
		botBase = Scenes.Obj("BotBase", null, 3, 0, 0).transform;
		gameplayCamera.transform.parent = botBase;

		GameObject go = Scenes.Obj("Bot", botBase, 0, 5.26f, 0);
		go.tag = "Player";
		bot = go.AddComponent<BotController>();
		anatomy = go.AddComponent<BotAnatomy>();
		BotTouchInput touch = go.AddComponent<BotTouchInput>();
		BotDiscreteInputs discrete = go.AddComponent<BotDiscreteInputs>();
		go.AddComponent<BotKeyboardInput>().keysets = new[] { new BotKeyboardInput.Keys() };
		go.AddComponent<BotOuyaInput>();
		go.AddComponent<BotMOGAInput>();
		TapCount taps = go.AddComponent<TapCount>();
		taps.toObject = go;
		taps.sendMessage = "DoubleTap";
		doubleTapCounter = go.AddComponent<DoubleTapCounter>();
		go.AddComponent<GarageBot>(); // the garage previews items on the player's own bot
		AudioSource motor = go.AddComponent<AudioSource>();
		motor.clip = Scenes.Clip("motor", 2);
		motor.loop = true;
		motor.enabled = false; // plays when the run turns it on
		go.AddComponent<VolumeControl>().soundType = VolumeControl.SoundType.Sound;
		go.AddComponent<Rigidbody>().isKinematic = true;
		Box(go, "Player", 0, new Vector3(0, 0.5f, 0), new Vector3(0.5f, 0.5f, 0.5f));
		Transform t = go.transform;

		bot.botBase = botBase;
		bot.running = false;
		bot.speed = 0;
		bot.maxSpeed = 16;

		// The head rides on the middle leg; its collider hits overhead bars unless the legs are open.
		GameObject head = Model("head", t, 0, 1);
		Material bodyMaterial = head.renderer.material = new Material("bot body");
		BoxCollider headBox = Box(head, "Untagged", 0, Vector3.zero, new Vector3(0.6f, 0.3f, 0.6f));
		head.AddComponent<BroadcastCollision>().collisions = new[] { Hit("Obstacle", "ObstacleHit") };
		anatomy.head = head.transform;
		anatomy.capShakeAmplitude = 0.02f;
		anatomy.capPerturbationCurve = Scenes.Ease();
		anatomy.headHandling = new BotAnatomy.HeadHandling { movementCurve = Scenes.Ease() };

		BotAnatomy.Leg[] legs = new BotAnatomy.Leg[3];
		BotTouchInput.WheelInput[] wheelInputs = new BotTouchInput.WheelInput[3];
		BotDiscreteInputs.Wheel[] discreteWheels = new BotDiscreteInputs.Wheel[3];
		BotController.Wheel[] wheels = new BotController.Wheel[3];
		WheelMoveCounter[] counters = new WheelMoveCounter[3];
		string[] names = { "left", "middle", "right" };
		for (int i = 0; i < 3; i++)
		{
			string n = names[i];
			GameObject leg = Scenes.Obj(n + " leg", t, 2 * (i - 1));
			GridSnap snap = leg.AddComponent<GridSnap>();
			snap.snapStep = new Vector3(1, 0, 0);
			snap.snapCurve = Scenes.Ease();
			counters[i] = leg.AddComponent<WheelMoveCounter>();
			// The wheel's own box (one lane) catches holes, pick-ups and obstacles.
			Box(leg, "PlayerLeg", 0, new Vector3(0, 0.2f, 0), new Vector3(0.3f, 0.6f, 0.3f));
			HoleDetector holes = leg.AddComponent<HoleDetector>();
			leg.AddComponent<BroadcastCollision>().collisions = new[] {
				Hit("Scrap", "AddOneScrap"), Hit("MagicBox", "AddMagicBox"), Hit("Critter", "KillCritter"), Hit("Obstacle", "ObstacleHit") };

			Transform cap = Scenes.Obj(n + " wheel cap", leg.transform, 0, 0.165f).transform;
			GameObject wheel = Model(n + " wheel", cap);
			wheel.transform.localScale = new Vector3(0.3f, 0.33f, 0.33f);
			Transform model = Model(n + " leg model", leg.transform, 0, 0.165f).transform;
			GameObject shadow = Model(n + " wheel shadow", leg.transform, 0, 0.01f);
			shadow.AddComponent<DontInheritRotation>();
			shadow.AddComponent<ExcludeFromBlink>();
			// A finger-sized box to grab the wheel by.
			BoxCollider proxy = Box(Scenes.Obj(n + " touch proxy", leg.transform), "Untagged", 0, new Vector3(0, 0.5f, 0), new Vector3(0.9f, 1.4f, 1));

			legs[i] = new BotAnatomy.Leg { referencePoint = leg.transform, model = model, wheel = wheel.transform, wheelPivot = cap, wheelCap = cap };
			wheelInputs[i] = new BotTouchInput.WheelInput { snapper = snap, referencePoint = leg.transform, touchProxy = proxy, model = wheel.renderer };
			discreteWheels[i] = new BotDiscreteInputs.Wheel { snapper = snap, referencePoint = leg.transform };
			wheels[i] = new BotController.Wheel { holeDetector = holes };
			if (i != 1)
			{
				// Outer legs: a shadow stretched between the wheels and a near-miss box a lane each side.
				GameObject legShadow = Model(n + " leg shadow", t, i - 1, 0.01f);
				legShadow.AddComponent<ExcludeFromBlink>();
				legs[i].legShadow = legShadow.transform;
				GameObject near = Scenes.Obj(n + " near miss", leg.transform);
				Box(near, "Untagged", 0, new Vector3(0, 0.5f, 0), new Vector3(1.6f, 0.6f, 0.8f));
				NearMissDetector detector = near.AddComponent<NearMissDetector>();
				detector.exclamationPlane = Model(n + " near miss sign", near.transform, 0, 1.5f).transform;
				detector.exclamationPlane.renderer.enabled = false;
			}
		}
		wheelInputs[1].touchProxy2 = headBox;
		Model("movement helper", legs[1].referencePoint, 0, 0.02f).AddComponent<MovementHelper>();
		anatomy.leftLeg = legs[0];
		anatomy.middleLeg = legs[1];
		anatomy.rightLeg = legs[2];
		touch.leftWheel = wheelInputs[0];
		touch.middleWheel = wheelInputs[1];
		touch.rightWheel = wheelInputs[2];
		discrete.leftWheel = discreteWheels[0];
		discrete.middleWheel = discreteWheels[1];
		discrete.rightWheel = discreteWheels[2];
		bot.leftWheel = wheels[0];
		bot.middleWheel = wheels[1];
		bot.rightWheel = wheels[2];
		leftWheelCounter = counters[0];
		middleWheelCounter = counters[1];
		rightWheelCounter = counters[2];

		// Jumping: thrusters light up and the jet sound plays through its own volume control.
		GameObject jet = Scenes.Obj("jump sound", t);
		AudioSource jetSound = jet.AddComponent<AudioSource>();
		jetSound.clip = Scenes.Clip("jump", 1);
		jetSound.loop = true;
		jetSound.playOnAwake = false;
		jetSound.enabled = false;
		VolumeControl jetVolume = jet.AddComponent<VolumeControl>();
		jetVolume.soundType = VolumeControl.SoundType.Sound;
		jetVolume.sourcesToConsider = new[] { jetSound };
		bot.jumpingParams = new BotController.Jumping {
			hoverTime = 0.5f, upCurve = AnimationCurve.EaseInOut(0, 0, 0.8f, 1), hoverCurve = Scenes.Ease(), downCurve = AnimationCurve.EaseInOut(0, 0, 0.8f, 1), sound = jetVolume,
			thrusters = new[] { Hidden("left thruster", head.transform, -0.25f, -0.2f).transform, Hidden("right thruster", head.transform, 0.25f, -0.2f).transform } };
		bot.deathParticles = Scenes.Obj("death particles", t).AddComponent<ParticleSystem>();
		bot.hitShakeParams = new Shaker.ShakeParams();

		BuildDecorations(t, head.transform, bodyMaterial);
	}

	// What the garage sells, under the bot where PlayerInventory and BotController look for it.
	void BuildDecorations(Transform t, Transform head, Material bodyMaterial)
	{
		decorationsRoot = Scenes.Obj("Decorations", t).transform;

		ActivateMesh hat = Decoration<ActivateMesh>("Hat_Top", BotDecoration.StoreCategory.PimpMyBot, 1, 500, 1, "top hat", "A classy top hat.");
		hat.meshesToActivate = new[] { Hidden("top hat", head, 0, 0.3f).renderer };

		MaterialSwap paint = Decoration<MaterialSwap>("Paint_Gold", BotDecoration.StoreCategory.PimpMyBot, 2, 1500, 2, "gold paint", "Shiny gold paint for your bot.");
		paint.meshesToSwap = new[] { head.renderer };
		paint.newMaterial = new Material("gold");
		paint.vanillaMaterial = bodyMaterial;

		jump = Decoration<Jump>("Jump", BotDecoration.StoreCategory.Upgrades, 3, 1000, 10, "jump jets", "Press jump to fly over holes. Uses one fuel per jump.");
		jump.cogs = new[] { new Jump._Cog { transform = Scenes.Obj("jump cog", head, 0, 0, -0.3f).transform } };

		FuelTank tank = Decoration<FuelTank>("FuelTank", BotDecoration.StoreCategory.Upgrades, 4, 750, 11, "fuel tank", "Two more jumps every run.");
		tank.fuelToGive = 2;
		tank.dependencies = new BotDecoration[] { jump };

		Armor light = Decoration<Armor>("Armor_Light", BotDecoration.StoreCategory.Upgrades, 5, 1000, 12, "light armor", "One more life every run.");
		Renderer plate = Hidden("armor plate", head, 0, 0, 0.35f).renderer;
		light.livesToGive = 1;
		light.meshesToActivate = new[] { plate };
		light.propsToDrop = new[] { new Armor._PropList { props = new[] { plate } } };

		Armor heavy = Decoration<Armor>("Armor_Heavy", BotDecoration.StoreCategory.Upgrades, 5, 2500, 13, "heavy armor", "Two more lives every run.");
		Renderer front = Hidden("heavy plate front", head, 0, 0, 0.35f).renderer, back = Hidden("heavy plate back", head, 0, 0, -0.35f).renderer;
		heavy.livesToGive = 2;
		heavy.meshesToActivate = new[] { front, back };
		heavy.propsToDrop = new[] { new Armor._PropList { props = new[] { front } }, new Armor._PropList { props = new[] { back } } };
		heavy.dependencies = new BotDecoration[] { light };

		boost = Decoration<Boost>("Boost_300m", BotDecoration.StoreCategory.Utilities, 6, 300, 20, "boost", "Start the run with a 300m boost.");
		boost.distance = 300;
		boost.effects = new[] { Hidden("boost flame", head, 0, -0.2f, -0.5f).renderer };
		boost.shakeParamsStart = new Shaker.ShakeParams();
		boost.shakeParamsEnd = new Shaker.ShakeParams();
		Use(boost, Utility._MomentToUse.SessionStart, "300m boost");

		doubleGems = Decoration<DoubleGems>("DoubleGems", BotDecoration.StoreCategory.Utilities, 7, 300, 21, "double gems", "Every gem counts twice this run.");
		Use(doubleGems, Utility._MomentToUse.SessionStart, "double gems");

		repair = Decoration<Repair>("Repair", BotDecoration.StoreCategory.Utilities, 8, 500, 22, "repair kit", "Revive where you crashed.");
		repair.effect = Scenes.Obj("repair effect", t).AddComponent<ParticleSystem>();
		Use(repair, Utility._MomentToUse.SessionEnd, "revive");

		Bundle pack = Decoration<Bundle>("Boost_300m_x3", BotDecoration.StoreCategory.Utilities, 9, 750, 23, "{0} x3", "Three of the {0} for the price of two and a half.");
		pack.bundleOf = boost;
		pack.quantity = 3;
		Use(pack, Utility._MomentToUse.OnBuy, "");

		// Magic box prizes: outside the store's catalogue, but under the bot where StartScript
		// turns on the ones due next run.
		Transform prizes = Scenes.Obj("MagicBoxPrizes", t).transform;
		Boost nextBoost = Scenes.Obj("Prize_Boost_300m", prizes).AddComponent<Boost>();
		nextBoost.distance = 300;
		nextBoost.effects = boost.effects;
		Use(nextBoost, Utility._MomentToUse.NextSession, "300m boost next run");
		GiveGems gems = Scenes.Obj("Prize_Gems", prizes).AddComponent<GiveGems>();
		gems.howMany = 250;
		Use(gems, Utility._MomentToUse.OnMagicBoxWin, "250 gems");
		magicBoxPrizes = new Utility[] { nextBoost, repair, gems };
	}

	T Decoration<T>(string name, BotDecoration.StoreCategory category, int group, int price, int order, string storeName, string description) where T : BotDecoration
	{
		T d = Scenes.Obj(name, decorationsRoot).AddComponent<T>();
		d.storeCategory = category;
		d.decorationGroup = group;
		d.storeOrderInList = order;
		d.storeIconName = name;
		// The store text is serialized but protected: set as the inspector would.
		Inspector(d, "storePrice", price);
		Inspector(d, "storeName", storeName);
		Inspector(d, "storeDescription", description);
		return d;
	}

	static void Inspector(BotDecoration d, string field, object value)
	{
		typeof(BotDecoration).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(d, value);
	}

	static void Use(Utility u, Utility._MomentToUse moment, string prizeName)
	{
		u.momentToUse = moment;
		u.magicBoxName = prizeName;
		u.prizeTexture = new Texture2D(64, 64) { name = u.name };
		u.enabled = false;
	}

	// A placeholder model that starts hidden (shown by a decoration, a jump or a boost).
	static GameObject Hidden(string name, Transform parent, float x, float y, float z = 0)
	{
		GameObject go = Model(name, parent, x, y, z);
		go.renderer.enabled = false;
		return go;
	}

	// A trigger config that sends message to the bot when a collider with that tag comes in.
	BroadcastCollision.CollisionConfig Hit(string tag, string message)
	{
		return new BroadcastCollision.CollisionConfig { onTrigger = true, ifTagEquals = tag, messageToSendOnEnter = message, receiver = bot.gameObject };
	}
}
