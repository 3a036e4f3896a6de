// The engine's part that the Unity editor's scenes did: scene 0 (splash) and scene 1 (menus,
// round, game over, shops) built in code, with every object the scripts' public fields name.
// The camera is orthographic, 70 units from centre to top.
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		Engine.RegisterScene(0, BuildSplash);
		Engine.RegisterScene(1, BuildMain);
	}

	#region building blocks
	static GameObject Make(string name, Transform parent, float x, float y, float z = 0f)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static Transform Sprite(string name, Transform parent, float x, float y)
	{
		GameObject go = Make(name, parent, x, y);
		go.AddComponent<MeshRenderer>();
		return go.transform;
	}

	static Transform Box(string name, Transform parent, float x, float y, float width, float height, string label = null)
	{
		Transform item = Sprite(name, parent, x, y);
		item.gameObject.AddComponent<BoxCollider>().size = new Vector3(width, height, 10f);
		if (label != null) item.gameObject.AddComponent<TextMesh>().text = label;
		return item;
	}

	static TextMesh Text(string name, Transform parent, float x, float y, string text = "")
	{
		TextMesh mesh = Make(name, parent, x, y).AddComponent<TextMesh>();
		mesh.text = text;
		return mesh;
	}

	static AudioSource Sound(string name, Transform parent)
	{
		return Make(name, parent, 0f, 0f).AddComponent<AudioSource>();
	}

	static Transform MakeCamera(float x, float y)
	{
		GameObject go = Make("Main Camera", null, x, y, -50f);
		go.tag = "MainCamera";
		go.AddComponent<Camera>().orthographicSize = 70f;
		return go.transform;
	}

	static Platform MakePlatform(string name, Transform parent, float radius)
	{
		Transform item = Box(name, parent, 100f, 300f, 2f * radius, 3f);
		Platform platform = item.gameObject.AddComponent<Platform>();
		platform.platformRadius = radius;
		platform.platformCenter = Box("Centre", item, 0f, 0f, 2f, 3f).gameObject.AddComponent<PlatformCenter>();
		return platform;
	}
	#endregion

	static void BuildSplash()
	{
		MakeCamera(0f, 0f);
		GameObject splash = Make("Splash", null, 0f, 0f);
		splash.AddComponent<SplashSceneScript>().loadingElipse = Text("Loading", splash.transform, 0f, -20f, "...");
		splash.AddComponent<UnityAnalyticsIntegration>();
	}

	static void BuildMain()
	{
		Transform camera = MakeCamera(100f, 20f);
		GameObject hero = Make("Hero", null, 100f, 0f);
		GameControl game = hero.AddComponent<GameControl>();
		game.heroRenderer = hero.AddComponent<MeshRenderer>();
		hero.AddComponent<BoxCollider>().size = new Vector3(6f, 8f, 10f);
		game.handTransform = Make("Hand", hero.transform, 0f, 0f).transform;
		game.heroRopeLineRenderer = Make("Rope", hero.transform, 0f, 0f).AddComponent<LineRenderer>();
		game.lineMaterial = game.heroRopeLineRenderer.sharedMaterial;

		#region hook, water, platforms
		Transform hookItem = Box("Hook", null, 120f, 0f, 3f, 3f);
		hookItem.gameObject.tag = "Hook";
		Hook hook = hookItem.gameObject.AddComponent<Hook>();
		hook.emitter = hookItem.gameObject.AddComponent<ParticleEmitter>();
		hook.soundWaterEntry = Sound("SplashIn", hookItem).transform;
		hook.soundWaterExit = Sound("SplashOut", hookItem).transform;
		game.grappleHook = hookItem;
		game.grappleHookLineConnectionPoint = Make("HookRopePoint", hookItem, -1.5f, 0f).transform;

		Transform waterItem = Box("Water", null, 100f, -101f, 300f, 100f);
		waterItem.gameObject.tag = "Water";
		waterItem.GetComponent<BoxCollider>().size = new Vector3(300f, 100f, 40f);
		game.theWater = waterItem.gameObject.AddComponent<WaterLevel>();
		waterItem.gameObject.AddComponent<WaterSurface>();
		game.waterEmitter = Make("WaterEmitter", null, 100f, 0f).AddComponent<ParticleEmitter>();

		game.platformMasterParent = Make("Platforms", null, 0f, 0f).transform;
		game.tinyPlatformMaster = MakePlatform("PlatformTiny", game.platformMasterParent, 4f);
		game.smallPlatformMaster = MakePlatform("PlatformSmall", game.platformMasterParent, 6f);
		game.mediumPlatformMaster = MakePlatform("PlatformMedium", game.platformMasterParent, 8f);
		game.largePlatformMaster = MakePlatform("PlatformLarge", game.platformMasterParent, 10f);
		game.heightMarker = Sprite("HeightMarker", null, 100f, -500f);
		game.heightMarkerText = Text("HeightMarkerText", game.heightMarker, 0f, 3f);
		game.strawberryMaster = Box("Strawberry", null, 100f, -500f, 4f, 4f);
		#endregion

		#region riding with the camera
		game.backgroundTexture = Sprite("Background", camera, 0f, 0f);
		game.foregroundTexture = Sprite("Foreground", camera, 0f, -50f);
		game.scoreIngamePanelParent = Make("ScorePanel", camera, 30f, 60f, 50f).transform;
		game.score3DText = Text("Score", game.scoreIngamePanelParent, 0f, 0f).transform;
		game.strawberryCountPanelParent = Make("BerryPanel", camera, -30f, 60f, 50f).transform;
		game.strawberryCount3DText = Text("BerryCount", game.strawberryCountPanelParent, 0f, 0f).transform;
		game.gameOverText = Text("GameOverText", camera, 0f, 30f, "GAME OVER").transform;
		game.tutorialPopup = Text("Tutorial", camera, 10f, 10f, "TAP TO THROW").transform;
		game.tutorialPopupIconOn = Sprite("TutorialIconOn", game.tutorialPopup, 0f, -6f);
		game.tutorialPopupIconOff = Sprite("TutorialIconOff", game.tutorialPopup, 0f, -6f);
		#endregion

		#region main menu
		Transform menu = Make("MainMenu", null, 100f, 20f).transform;
		game.mainMenuLayerParent = menu;
		game.playButton = Box("Play", menu, 0f, 40f, 24f, 10f, "PLAY");
		game.shopButton = Box("Characters", menu, -22f, 25f, 18f, 8f, "CHARACTERS");
		game.shopBuyStrawberryButton = Box("Berries", menu, 22f, 25f, 18f, 8f, "BERRIES");
		game.leaderboardButton = Box("Leaderboard", menu, -22f, 10f, 18f, 8f, "SCORES");
		game.soundButtonOn = Box("SoundOn", menu, 22f, 10f, 18f, 8f, "SOUND ON");
		game.soundButtonOff = Box("SoundOff", menu, 22f, 10f, 18f, 8f, "SOUND OFF");
		#endregion

		#region game over menu
		Transform anchor = Make("GameOverAnchor", camera, 0f, 72.5f, 50f).transform;
		Transform over = Make("GameOverMenu", anchor, 0f, -72.5f).transform;
		game.gameOverMenuLayerParent = over;
		game.gameOverBackpanelNormal = Sprite("Backpanel", over, 0f, 10f);
		game.gameOverBackpanelExtendedToEarnVC = Sprite("BackpanelExtended", over, 0f, 5f);
		game.gameOverScore3DText = Text("LastScore", over, -15f, 35f).transform;
		game.gameOverBestScore3DText = Text("BestScore", over, 15f, 35f).transform;
		game.gameOverReplayButton = Box("Replay", over, -20f, 15f, 16f, 10f, "REPLAY");
		game.gameOverRecordButton = Box("Record", over, 0f, 15f, 16f, 10f);
		game.gameOverRecordButtonIconOn = Sprite("RecordIconOn", game.gameOverRecordButton, 0f, 2f);
		game.gameOverRecordButtonIconOff = Sprite("RecordIconOff", game.gameOverRecordButton, 0f, 2f);
		game.gameOverRecordButtonIconTextOn = Text("RecordTextOn", game.gameOverRecordButton, 0f, -3f, "STOP").transform;
		game.gameOverRecordButtonIconTextOff = Text("RecordTextOff", game.gameOverRecordButton, 0f, -3f, "REC").transform;
		game.gameOverRecordIndicatorBG = Sprite("RecordIndicatorBG", game.gameOverRecordButton, 5f, 4f);
		game.gameOverRecordIndicatorFG = Sprite("RecordIndicatorFG", game.gameOverRecordButton, 5f, 4f);
		game.gameOverMenuButton = Box("Menu", over, 20f, 15f, 16f, 10f, "MENU");
		game.gameOverShareButton = Box("Share", over, 0f, 2f, 16f, 8f, "SHARE");
		game.gameOverEarnVCButton = Box("EarnBerries", over, 0f, -12f, 40f, 8f, "WATCH A VIDEO FOR BERRIES");
		game.gameOverEarnVCIcon1 = Sprite("EarnIcon1", game.gameOverEarnVCButton, -15f, 0f);
		game.gameOverEarnVCIcon2 = Sprite("EarnIcon2", game.gameOverEarnVCButton, -15f, 0f);
		game.gameOverEarnVCPlayIcon1 = Sprite("EarnPlayIcon1", game.gameOverEarnVCButton, 15f, 0f);
		game.gameOverEarnVCPlayIcon2 = Sprite("EarnPlayIcon2", game.gameOverEarnVCButton, 15f, 0f);
		game.gameOverEarnVCButtonPressed = Sprite("EarnedBerries", over, 0f, -12f);
		game.gameOverEarntAmmountText = Text("EarnedText", game.gameOverEarnVCButtonPressed, 0f, 0f).transform;
		game.gameOverEarnVCRewardEmitter = Make("RewardEmitter", over, 0f, -12f).AddComponent<ParticleEmitter>();
		#endregion

		#region sounds
		Transform sounds = Make("Sounds", null, 0f, 0f).transform;
		game.soundGrapple = Sound("Grapple", sounds).transform;
		game.soundSwoosh = Sound("Swoosh", sounds).transform;
		game.soundSuccess = Sound("Success", sounds).transform;
		game.soundDrowning = Sound("Drowning", sounds).transform;
		game.soundThrow = Sound("Throw", sounds).transform;
		game.soundRetract = Sound("Retract", sounds).transform;
		game.soundButtonPress = Sound("ButtonPress", sounds).transform;
		game.soundDeath = Sound("Death", sounds).transform;
		game.soundCollect = Sound("Collect", sounds).transform;
		game.soundWobble = Sound("Wobble", sounds).transform;
		game.soundWater = Sound("WaterSound", sounds).transform;
		game.soundVideoReward = Sound("VideoReward", sounds).transform;
		#endregion

		#region character shop
		GameObject characters = Make("CharacterShop", null, -300f, 20f);
		ShopScript shop = characters.AddComponent<ShopScript>();
		game.theShop = shop;
		shop.shopStrawberryCountText = Text("ShopBerryCount", characters.transform, 0f, 60f);
		shop.closeButton = Box("CloseShop", characters.transform, 0f, -50f, 20f, 8f, "CLOSE").gameObject;
		shop.buttonSoundClick = Sound("Click", characters.transform);
		shop.buttonSoundLocked = Sound("Locked", characters.transform);
		shop.buttonSoundUnlock = Sound("Unlock", characters.transform);
		Transform characterButton = Box("CharacterButton", characters.transform, -19f, 35f, 16f, 15f);
		CharacterSelectButton select = characterButton.gameObject.AddComponent<CharacterSelectButton>();
		select.foregroundImage = Sprite("Face", characterButton, 0f, 2f);
		select.priceText = Text("Price", characterButton, 0f, -4f).transform;
		select.currencyImage = Sprite("PriceBerry", characterButton, 5f, -4f);
		shop.characterButtonMaster = select;
		#endregion

		#region pack shop
		GameObject packs = Make("PackShop", null, -185f, 20f);
		ShopBuyPackScript packShop = packs.AddComponent<ShopBuyPackScript>();
		game.theShopBuyPack = packShop;
		packShop.shopStrawberryCountText = Text("PackBerryCount", packs.transform, 0f, 60f);
		packShop.closeButton = Box("ClosePacks", packs.transform, 0f, -50f, 20f, 8f, "CLOSE").gameObject;
		packShop.soundButtonClick = Sound("PackClick", packs.transform).transform;
		packShop.soundCaChing = Sound("CaChing", packs.transform).transform;
		packShop.contactingServerLoadingScreen = Text("ContactingStore", packs.transform, 0f, -35f, "CONTACTING STORE").transform;
		Transform packButton = Box("PackButton", packs.transform, 0f, 35f, 40f, 11f);
		PurchasePackButton pack = packButton.gameObject.AddComponent<PurchasePackButton>();
		pack.priceText = Text("PackPrice", packButton, 12f, 0f).transform;
		pack.unitsText = Text("PackUnits", packButton, -6f, 0f).transform;
		pack.currencyImage = Sprite("PackBerry", packButton, 0f, 0f);
		for (int i = 0; i < pack.icons.Length; i++) pack.icons[i] = Sprite("PackIcon" + i, packButton, -16f, 0f);
		pack.savingTab = Sprite("SavingTab", packButton, 16f, 4f);
		pack.savingText = Text("Saving", pack.savingTab, 0f, 0f);
		pack.savingTextShadow = Text("SavingShadow", pack.savingTab, 0.2f, -0.2f);
		packShop.purchaseStrawberryButtonMaster = pack;
		#endregion
	}
}
