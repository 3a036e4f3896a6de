/*
 * Runs one scene of a hook-throwing climbing game with its main menu, two shop screens and
 * game-over menu, all steered by the GameMode state machine that Update checks each frame. Start
 * lays out the scene and either jumps straight into a run, when the replay flag is set, or leaves
 * the player on the menu. A run loops through SPINNING and THROWING, then CLIMBING on a hit or
 * RETRACTING on a miss, and back to SPINNING. Touching water starts drowning, which leads to
 * ShowGameOverMenu. Three game-over buttons reload the scene, so intent crosses the reload through
 * GameData flags and static fields, and most button presses act only after a short tint delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameControl : MonoBehaviour {


    #region ENUM
    /// <summary>
    /// MENU, SHOP_CHARACTER, SHOP_PACK and GAME_OVER_MENU are screens; THROWING, RETRACTING,
    /// SPINNING and CLIMBING are phases of a run. ChangeMenuTo moves the camera only for the first
    /// three. Update checks the two shops before anything else and returns early for them.
    /// </summary>
    public enum GameMode {
        MENU = 0,
        SHOP_CHARACTER,
        SHOP_PACK,
        GAME_OVER_MENU,
        THROWING,
        RETRACTING,
        SPINNING,
        CLIMBING
    }
    #endregion

    #region CONSTS
    const bool debugEnabled = false;
    const bool debugButtons = false;
    const bool debugVideoRewards = false;
    const bool debugVideoSharing = false;
    const bool debugGameplay = false;
    const bool debugScreenCapture = false;
    const bool debugScore = false;
    const bool debugSpinning = false;

    const bool playWobbleSound = false;
    const bool playDeathSound = false;

    const bool pulseEarnVCButton = false;
    const bool blinkEarnVCButton = true;

    /// <summary>
    /// Build index reloaded by the back key and by the replay, menu and share buttons. Reloading
    /// rebuilds this component, so only static fields and GameData carry over into the next Start.
    /// </summary>
    const int sceneMain = 1;
    /// <summary>
    /// Start sets Time.maximumDeltaTime to 1 / 15, about 0.067 s, so one slow frame cannot advance
    /// hook, climb or lerp movement further than that.
    /// </summary>
    const float minFPS = 15.0f;

	const float videoRecordingIndicatorRotateSpeed = 120.0f;

	/// <summary>
	/// Local y of the game-over menu layer. ShowGameOverMenu uses the shifted-up value when the
	/// earn VC button and its taller backpanel are shown, and the normal value otherwise.
	/// </summary>
	const float gameOverMenuHeightNormal = -72.5f;
	const float gameOverMenuHeightShiftedUp = -65.0f;

    /// <summary>
    /// Vertical gap between player and camera during climbing: each climbing frame sets the camera
    /// y to the player y plus 20.
    /// </summary>
    const float cameraToPlayerOffsetY = 20.0f;
	/// <summary>
	/// Camera x for the main menu and the two shops. Start pairs each with the camera's starting y
	/// and z, and ChangeMenuTo moves the camera to the matching position.
	/// </summary>
	const float mainMenuPosX = 100.0f;
	const float packShopPosX = -185.0f;
	const float charShopPosX = -300.0f;
	
    /// <summary>
    /// Filled with the video reward amount in RewardForVideo and shown on the game-over menu after
    /// a rewarded video.
    /// </summary>
    const string earntForVideoRewardFormat = "EARNT {0} BERRIES";
    const string rateGameUrl = "https://play.google.com/store/apps/details?id=com.fendaro.hookhero";

    // earn vc icon anim types
    const float earnVCAnimTime = 0.75f;
    static Color earnVCButtonColorNormal = Color.white;
    static Color earnVCButtonColorDim = new Color(0.75f, 0.75f, 0.75f);

    // tutorial
    const float tutorialPlatformDegreePoint = 82.5f;
    /// <summary>
    /// Start places the first-game platform at x 110 and at the player's y plus 50, a fixed easy
    /// spot. During that first game the spin pauses once the hook's z angle reaches
    /// tutorialPlatformDegreePoint, 82.5 degrees.
    /// </summary>
    static Vector2 tutorialPlatformPosition = new Vector2(110.0f, 50.0f);
    const float tutorialIconBlinkInterval = 0.75f;
    const float recordIconBlinkInterval = 0.6f;

    /// <summary>
    /// Inset from a platform's right edge when the hook lands on its right side. With a platform at
    /// x 100 and radius 10 the limit is 109.25, and any hook x at or past it counts as an edge
    /// grab. The left side uses the bare edge, 90.
    /// </summary>
    const float wobbleRange = 0.75f;

    // height marker
    static Color heightMarkerColorBestScore = new Color(1.0f, 0f, 0f, 0.5f);
    /// <summary>
    /// Horizontal padding passed to SetTransformRelativeToCorner when placing the BEST label;
    /// ShowHeightMarker restores the label's own local y afterwards.
    /// </summary>
    const float heightMarkerTextPaddingX = 5;
    const float heightMarkerTextPaddingY = 3;
    const string heightMarkerTextBestScore = "BEST";

    // GUI Popups & Text
    const string buttonTextRateApp = "Rate it now";
    /// <summary>
    /// These labels double as identifiers. HandleAlertButtonClickedEvent switches on the text of
    /// the clicked button, so each label must match, character for character, the one passed when
    /// the popup or alert is shown.
    /// </summary>
    const string buttonTextContinueRecording = "Return";
    const string buttonTextZeroGamesShareRecording = "Share Recording";
    const string buttonTextNoInternetDiscardRecording = "Discard Recording";
    #endregion

    #region SERVERS PARAMS
    /// <summary>
    /// Tuning values shared by all instances and kept across scene reloads; the numbers here are
    /// only starting values until RefreshServerParameters stores new ones. Easy mode starts the
    /// spin at spinVelocityStartingEasy and normal mode at spinVelocityStarting, and both rise
    /// toward spinVelocityMax.
    /// </summary>
    static float spinVelocityStartingEasy = 250.0f;
    static float spinVelocityStarting = 250.0f;
    static float spinVelocityMax = 380.0f;

    /// <summary>
    /// ResetGameSettings picks easy mode while the saved best score is below this. With the default
    /// of 5, a best of 4 plays easy and a best of 5 does not.
    /// </summary>
    static int bestScoreBeforeNormalMode = 5;
    static float spinVelocityIncrement = 20.0f;

    /// <summary>
    /// Seconds a thrown hook flies before it turns back. At 150 units per second, the default 0.6 s
    /// carries it about 90 units.
    /// </summary>
    static float hookMissedDelay = .6f;
    /// <summary>
    /// If more than this many seconds passed between reaching two platforms, the water is shifted
    /// to maxWaterDistanceEasy below the reached platform; otherwise it goes to
    /// maxWaterDistanceHard below it.
    /// </summary>
    static float timeBeforeHardWater = 3.0f;


    static float platformsBeforeMediumWidth = 3.0f; // must reach this number of platforms(score) before medium width,
    static float platformsBeforeHardWidth = 6.0f; // must reach this number of platforms(score) before smallest width,
    /// <summary>
    /// With the reached platform at y 300, a slow climb puts the water at 300 - 90 = 210 and a
    /// quick one at 300 - 120 = 180.
    /// </summary>
    static float maxWaterDistanceEasy = 90f;
    static float maxWaterDistanceHard = 120f;
	
	static bool showGameOverPopupWhenEarnVCShown = false;

	// rate game
    static bool rate_incentivizedRateEnabled = false;
    static int rate_minGamesBeforePopup = 15;

    /// <summary>
    /// Re-reads every tuning value through ServerConfig, passing in each field's current value with
    /// its string key and storing the result back into the same field. It is static and touches no
    /// scene objects, so it does not depend on a GameControl being in the scene.
    /// </summary>
    public static void RefreshServerParameters()
    {
        spinVelocityStartingEasy = ServerConfig.GetFloatFromPlayerPrefs(spinVelocityStartingEasy, "game_hookSpinVelocityStartingEasy");
        spinVelocityStarting = ServerConfig.GetFloatFromPlayerPrefs(spinVelocityStarting, "game_hookSpinVelocityStarting");
        bestScoreBeforeNormalMode = ServerConfig.GetIntFromPlayerPrefs(bestScoreBeforeNormalMode, "game_bestScoreBeforeNormalMode");
        spinVelocityMax = ServerConfig.GetFloatFromPlayerPrefs(spinVelocityMax, "game_hookSpinVelocityMax");
        spinVelocityIncrement = ServerConfig.GetFloatFromPlayerPrefs(spinVelocityIncrement, "game_hookSpinVelocityIncrement");

        hookMissedDelay = ServerConfig.GetFloatFromPlayerPrefs(hookMissedDelay, "game_hookMissedDelay");
        platformsBeforeMediumWidth = ServerConfig.GetFloatFromPlayerPrefs(platformsBeforeMediumWidth, "game_platformsBeforeMediumWidth");
        platformsBeforeHardWidth = ServerConfig.GetFloatFromPlayerPrefs(platformsBeforeHardWidth, "game_platformsBeforeHardWidth");

        timeBeforeHardWater = ServerConfig.GetFloatFromPlayerPrefs(timeBeforeHardWater, "game_timeBeforeHardWater");
        maxWaterDistanceEasy = ServerConfig.GetFloatFromPlayerPrefs(maxWaterDistanceEasy, "game_maxWaterDistanceEasy");
        maxWaterDistanceHard = ServerConfig.GetFloatFromPlayerPrefs(maxWaterDistanceHard, "game_maxWaterDistanceHard");

        showGameOverPopupWhenEarnVCShown = ServerConfig.GetBoolFromPlayerPrefs(showGameOverPopupWhenEarnVCShown, "showGameOverPopupWhenEarnVCShown");

        rate_incentivizedRateEnabled = ServerConfig.GetBoolFromPlayerPrefs(rate_incentivizedRateEnabled, "rate_incentivizedRateEnabled");
        rate_minGamesBeforePopup = ServerConfig.GetIntFromPlayerPrefs(rate_minGamesBeforePopup, "rate_minGamesBeforePopup");
    }
    #endregion

    #region INSPECTOR OBJECTS
    /// <summary>
    /// The hook. It spins about handTransform on the z axis while SPINNING and on the menu. It is
    /// pushed along its own right axis while THROWING, pulled back along its left axis while
    /// RETRACTING, and dropped 9999 units when drowning starts.
    /// </summary>
    public Transform grappleHook = null;
	/// <summary>
	/// The player's end of the rope line is drawn to this point.
	/// </summary>
	public Transform grappleHookLineConnectionPoint = null;
    public Transform handTransform = null;
    public Renderer heroRenderer = null;
    /// <summary>
    /// Two-vertex line set up in Start. Update writes both ends on each frame that gets past its
    /// early returns, and OnDrownStart collapses both ends onto the hook's connection point.
    /// </summary>
    public LineRenderer heroRopeLineRenderer = null;
	public Material lineMaterial = null;

    // menus
    public Transform mainMenuLayerParent = null;
    public Transform playButton = null;
    public Transform shopButton = null;
	public Transform shopBuyStrawberryButton = null;
    public Transform soundButtonOn = null;
    public Transform soundButtonOff = null;
    public Transform leaderboardButton = null;

    /// <summary>
    /// Hidden in Start and shown by ShowGameOverMenu, which also picks between the normal and
    /// extended backpanels.
    /// </summary>
    public Transform gameOverMenuLayerParent = null;
	public Transform gameOverBackpanelNormal = null;
    public Transform gameOverBackpanelExtendedToEarnVC = null;
	public Transform gameOverRecordButton = null;
	public Transform gameOverRecordButtonIconOn = null;
	public Transform gameOverRecordButtonIconOff = null;
	public Transform gameOverRecordButtonIconTextOn = null;
	public Transform gameOverRecordButtonIconTextOff = null;
	public Transform gameOverRecordIndicatorBG = null;
	public Transform gameOverRecordIndicatorFG = null;
    public Transform gameOverReplayButton = null;
    public Transform gameOverMenuButton = null;
    public Transform gameOverShareButton = null;
    public Transform gameOverEarnVCButton = null;
    public Transform gameOverEarnVCButtonPressed = null;
    public Transform gameOverEarnVCIcon1 = null;
    public Transform gameOverEarnVCIcon2 = null;
    public Transform gameOverEarnVCPlayIcon1 = null;
    public Transform gameOverEarnVCPlayIcon2 = null;
    public Transform gameOverEarntAmmountText = null;
    public ParticleEmitter gameOverEarnVCRewardEmitter = null;

    public Transform scoreIngamePanelParent = null;
    public Transform strawberryCountPanelParent = null;

    // sounds
    public Transform soundGrapple = null;
    public Transform soundSwoosh = null;
    public Transform soundSuccess = null;
    public Transform soundDrowning = null;
    public Transform soundThrow = null;
    public Transform soundRetract = null;
    public Transform soundButtonPress = null;
    public Transform soundDeath = null;
    public Transform soundCollect = null;
    public Transform soundWobble = null;
    public Transform soundWater = null;
    public Transform soundVideoReward = null;

    // platform stuff
    public Platform tinyPlatformMaster = null;
    /// <summary>
    /// The four platforms are reused for the whole run: GetNextPlatform picks one and the code
    /// moves it into place instead of creating new ones. The platform just reached stays where it
    /// is, and GetUniquePlatform keeps it from being picked again on the very next pick.
    /// </summary>
    public Platform smallPlatformMaster = null;
    public Platform mediumPlatformMaster = null;
    public Platform largePlatformMaster = null;
    public Transform heightMarker = null;  // the line rendering the height above the current platform that the best game was achieved at
    public TextMesh heightMarkerText = null;

    public Transform platformMasterParent = null;
    public Platform currentPlatform = null;
    /// <summary>
    /// The platform being aimed at. After a landing it is replaced by a different master, which is
    /// moved above the one just reached.
    /// </summary>
    public Platform nextPlatform = null;

    // shop
    public ShopScript theShop = null;
    public ShopBuyPackScript theShopBuyPack = null;

    public Transform score3DText = null;
    public Transform strawberryCount3DText = null;
    public Transform gameOverScore3DText = null;
    public Transform gameOverBestScore3DText = null;
    public Transform gameOverText = null;
    public Transform backgroundTexture = null;
    public Transform foregroundTexture = null;
    public ParticleEmitter waterEmitter;

    public Transform strawberryMaster = null;
    public WaterLevel theWater = null;

    // tutorial popup and its blinking icons
    public Transform tutorialPopup = null;
    public Transform tutorialPopupIconOn = null;
    public Transform tutorialPopupIconOff = null;

    public Color c1 = Color.yellow;
    public Color c2 = Color.red;
    public int lengthOfLineRenderer = 20;
    #endregion

    #region PUBLIC VARS
    private int currentScore = 0;
    private int bestScore = 0;

    /// <summary>
    /// Static so they survive the scene reloads between games of one recording. StartVideoRecording
    /// resets gamesThisRecording, StartNewGame counts it up while recording, and ShowGameOverMenu
    /// folds each finished game into the best score and the berry total.
    /// </summary>
    private static int highestScoreThisRecording = 0;
    private int currentCurrencyEarnt = 0;
    private static int totalCurrencyEarntThisRecording = 0;

    private static int gamesThisRecording = 0;
    
    /// <summary>
    /// Degrees per second of the hook's spin. ResetHookSpinVelocity sets it, and each landing
    /// raises it up to spinVelocityMax.
    /// </summary>
    private float spinVelocity;
    /// <summary>
    /// Where the current throw started. RETRACTING ends once the hook comes within 3 units of it,
    /// and the hook then snaps back here.
    /// </summary>
    public Vector3 hookStartThrowPos;
    private float hookMissedTimer = 0.0f;

    /// <summary>
    /// The swoosh plays when the hook's z angle rises past 310 degrees; rotationRangeHit latches it
    /// to once per revolution.
    /// </summary>
    private float spinSoundDegreePoint = 310;
    private float spinSoundDelay = 370;


    private bool playedWobbleOnce = true;

    /// <summary>
    /// destinationPoint is the resting spot 7.5 units above the platform, and destinationLerpPoint
    /// is one unit higher. Climbing lerps toward the higher point, so the player crosses
    /// destinationPoint's y in a finite number of frames and is then snapped onto it. Lerping
    /// toward the resting spot itself would only ever approach it.
    /// </summary>
    private float destXPos;
    private Vector3 destinationPoint;
    private Vector3 destinationLerpPoint;


    private Quaternion hookStartRotation;

    /// <summary>
    /// -0.2 on an edge grab and 0 otherwise; it lowers both climb targets slightly.
    /// </summary>
    private float wobbleYOffset;

    /// <summary>
    /// Set when the hook lands past the usable edge of a platform, on the right or the left. While
    /// either is set the player rocks about z; otherwise z is zeroed each frame. Both are cleared
    /// on the next hook.
    /// </summary>
    private bool wobbleLHS = false;
    private bool wobbleRHS = false;

    private bool drowning = false;

    /// <summary>
    /// Drowning pose. finishDrownPos is 2 units above where the water was hit. The player turns to
    /// -90 degrees on z over fallTime, 0.3 s, after which fallen switches to bobbing.
    /// </summary>
    private Vector3 finishDrownPos;
    private Vector3 finishDrownRotation = new Vector3(0.0f, 0.0f, -90.0f);
    private float fallTimer = 0.0f;
    private float fallTime = 0.3f;
    private Vector3 bobOffset;
    private Vector3 bobPos1;
    private Vector3 bobPos2;
    private Vector3 moveTo;
    private bool fallen = false;

    private Vector3 mainMenuPosition;
    private Vector3 packShopPosition;
    private Vector3 charShopPosition;

    /// <summary>
    /// One timer serves every button. PressButton zeroes it, UpdatePressTimeAndCheckIfElapsed adds
    /// frame time, and the action runs once more than 0.3 s has built up. The pressed flags below
    /// record which button is waiting.
    /// </summary>
    Color buttonDownColor = new Color(0.75f, 0.75f, 0.75f, 1.0f);
    Color buttonUpColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    float buttonPressedDelay = 0.3f;
    float buttonPressedTimer = 0.0f;
    bool playButtonPressed = false;
    bool shopButtonPressed = false;
	bool shopBuyStrawberryButtonPressed = false;
    bool earnVCButtonPressed = false;
    bool replayButtonPressed = false;
	bool recordButtonPressed = false;
    bool menuButtonPressed = false;
    bool shareButtonPressed = false;
    bool leaderboardButtonPressed = false;

    /// <summary>
    /// earnVCAnimTimer counts down from earnVCAnimTime, 0.75 s, and earnVCBlinkState picks which
    /// icon pair is visible.
    /// </summary>
    bool showingEarnVCButton = false;
    private float earnVCAnimTimer = 0;
    private bool earnVCBlinkState;

    /// <summary>
    /// Tutorial icon blink state, plus whether the first game is paused waiting for the player's
    /// tap.
    /// </summary>
    private float tutorialIconBlinkTimer;
    private bool tutorialIconBlinkState;
    private bool gamePausedFromTutorial = false;

    private float earnVCButtonColorPulseTime = 0;

	/// <summary>
	/// Record icon blink, which flips every recordIconBlinkInterval, 0.6 s, while a recording runs.
	/// </summary>
	private float recordIconBlinkTimer;
	private bool recordIconBlinkState;
    
	/// <summary>
	/// Time.time of the last landing, compared with timeBeforeHardWater on the next one. It starts
	/// at 0, so the first landing measures from scene load.
	/// </summary>
	private float timeReachedNewPlatform;

    /// <summary>
    /// Usable edge x, worked out when the hook lands; see wobbleRange for the numbers.
    /// </summary>
    private float maxRadiusXPos;

    #endregion

    #region PRIVATE VARS
    /// <summary>
    /// Starts at -1, so DisplayCurrentHero loads a texture on its first call for any non-negative
    /// character ID.
    /// </summary>
    private int currentlyDisplayedHeroNumber = -1;
	/// <summary>
	/// Static, so once cleared it stays false across scene reloads. The banner and start-menu
	/// interstitial are shown on the first Start of the process and skipped on later reloads.
	/// </summary>
	private static bool mainMenuLaunchedFromFreshStart = true;

    /// <summary>
    /// Drowning motion. randomInterval is chosen in OnDrownStart between frequencyMin and
    /// frequencyMax and sets the frequency of the rocking; magnitude scales the per-frame vertical
    /// bob.
    /// </summary>
    private float frequencyMin = 1f;
    private float frequencyMax = 2f;
    private float magnitude = 0.09f;
    
    private float foregroundScrollSpeed = 0.05f;

    /// <summary>
    /// True when the saved play count is zero at Start. It blocks throwing until the tutorial
    /// pause, and the first throw after that pause clears it.
    /// </summary>
    private bool firstGame = false;
    /// <summary>
    /// Set by TryOfferToRateGame; while it is true, ShowGameOverMenu skips the game-over
    /// interstitial.
    /// </summary>
    private bool showingRateOffer = false;
	
    public GameMode currentGameMode = GameMode.MENU;
    /// <summary>
    /// Swoosh latch; see spinSoundDegreePoint.
    /// </summary>
    bool rotationRangeHit = false;

    /// <summary>
    /// drownTimer counts up to drownDelay, 1 s, before the game-over menu appears on its own.
    /// </summary>
    private float randomInterval;
    private float drownTimer = 0;
    private float drownDelay = 1.0f;

    /// <summary>
    /// Collected-berry effect: the berry rises at 50 units per second and fades out over
    /// strawberryDelay, 1 s.
    /// </summary>
    private bool showingStrawberry = false;
    private float strawberryTimer = 0.0f;
    private float strawberryDelay = 1.0f;
    private float strawberryRiseVelocity = 50.0f;

    private int unityVersion;

    private TouchScreenKeyboard keyboard;

    /// <summary>
    /// The CaptureScreen coroutine sets finishedCapture, and UpdateGameOverMenu consumes it and
    /// posts texCaptureScreen.
    /// </summary>
    private Texture2D texCaptureScreen;
    private bool capturedOnceAlready = false;
    private bool finishedCapture = false;
    #endregion

    /// <summary>
    /// Subscribes to ad events and alert clicks while enabled. OnDisable undoes both, so after a
    /// scene reload the destroyed component is no longer on the static alert event.
    /// </summary>
    void OnEnable()
    {
        AdManager.AdsEventHandlerRegister();
        EtceteraAndroidManager.alertButtonClickedEvent += HandleAlertButtonClickedEvent;
    }


    void OnDisable()
    {
        AdManager.AdsEventHandlerUnregister();
        EtceteraAndroidManager.alertButtonClickedEvent -= HandleAlertButtonClickedEvent;
    }


    /// <summary>
    /// Sets the scene up for either the menu or an immediate replay. Camera positions, the shops
    /// and the hero look come first. Then every platform is pushed off-screen before nextPlatform
    /// is placed, and ResetGameSettings or StartNewGame runs only after the next platform and the
    /// sound buttons are ready.
    /// </summary>
    void Start()
    {
        Time.timeScale = 1.0f;

        if (GameData.GetNumberOfTimesPlayed() == 0)
        {
            firstGame = true;
        }

        // show ad banner and start menu interstitial
        if (mainMenuLaunchedFromFreshStart)
        {
            mainMenuLaunchedFromFreshStart = false;

            AdManager.ShowBanner();
            AdManager.ShowInterstitialStartMenu();
        }


        Time.maximumDeltaTime = 1.0f / minFPS;
        float pcy = Camera.main.transform.position.y; // camera y
        float pcz = Camera.main.transform.position.z; // camera z
        mainMenuPosition = new Vector3(mainMenuPosX, pcy, pcz);
        charShopPosition = new Vector3(charShopPosX, pcy, pcz);
        packShopPosition = new Vector3(packShopPosX, pcy, pcz);

        theShop.InitShop(this);
        theShopBuyPack.InitShop(this);

        // Index 0 is the player and index 1 the hook connection point; Update writes both.
        heroRopeLineRenderer.material = lineMaterial;
        heroRopeLineRenderer.SetWidth(0.8f, 0.8f);
        heroRopeLineRenderer.SetVertexCount(2);

        DisplayCurrentHero();


        BackgroundColorManager.ColorPair cp;
        // The very first game uses background pair 0; later games pick a random pair.
        if (firstGame)
        {
            // first game - use first background pair
            cp = BackgroundColorManager.GetBackgroundColor(0);
        } else {

            // get random bg color pair
            cp = BackgroundColorManager.GetRandomBackgroundColor();
        }
        backgroundTexture.GetComponent<Renderer>().material.SetColor("_Color", cp.FirstColor);
        backgroundTexture.GetComponent<Renderer>().material.SetColor("_ColorAlt", cp.SecondColor);

        // Text Mesh elements
        Helpers.HideItem(strawberryCountPanelParent);
        Helpers.HideItem(strawberryMaster);
        Helpers.HideItem(gameOverText);

        // Shoves all four masters 99999 units left; the one chosen below is brought back by
        // setting its absolute position.
        HideAllPlatforms();

        Helpers.HideItem(scoreIngamePanelParent);

        Helpers.HideItem(gameOverMenuLayerParent);

        float x; // platform position x
        float y; // platform position y
        // First game: the large platform at the fixed tutorial spot.
        if (firstGame)
        {
            nextPlatform = largePlatformMaster;

            // make the first platform nice and easy
            x = tutorialPlatformPosition.x;
            y = tutorialPlatformPosition.y;

            // turn on the blink interval so the tutorial symbols will blink as soon as there shown, they wont blink in the Update() without this line
            tutorialIconBlinkTimer = tutorialIconBlinkInterval;
        } else
        {
            nextPlatform = GetNextPlatform();

            // Integer Random.Range excludes its upper bound, so x falls in 80 to 119 and the
            // height gap in 50 to 69.
            x = UnityEngine.Random.Range(80, 120);
            y = UnityEngine.Random.Range(50, 70);
        }

        // make sure the tutorial is hidden
        Helpers.HideItem(tutorialPopup);

        
        // Height is relative to the player's own y, so the platform sits 50 to 69 units above the
        // player, or exactly 50 in the first game.
        nextPlatform.transform.position = new Vector3(x, transform.position.y + y, nextPlatform.transform.position.z);
        Helpers.HideItem(nextPlatform.transform); // wait until play button pressed to show this platform

        hookStartRotation = grappleHook.transform.rotation;

        if (GameData.soundEnabled)
        {
            Helpers.HideItem(soundButtonOff);
            soundWater.GetComponent<AudioSource>().Play();
        }
        else
        {
            Helpers.HideItem(soundButtonOn);
        }

        // either retry game or create a new one
        // check if replaying game or not, if so, start new game and skip the menu,
        if (GameData.replayingGame)
        {
            currentGameMode = GameMode.MENU;
            // Cleared here, so the next reload, such as from the back key or the menu button,
            // opens the menu again.
            GameData.replayingGame = false;
            StartNewGame();
        } else {
            ResetGameSettings(); // only call this AFTER settings score etc back to the start methods above
            // Product prices are requested only on the menu path, not on a replay.
            theShopBuyPack.RequestProductPrices();
        }

        // setup ingame score text
        score3DText.GetComponent<TextMesh>().text = "" + currentScore;

        // setup straw count text
        strawberryCount3DText.GetComponent<TextMesh>().text = "" + StrawberryCountDataStore.GetStrawberryCount();

        // make sure old height marker isnt displaying
        bestScore = GameData.GetBestScore();
        // bestScore is cached before the run, so the height marker check in Update compares
        // against the best from before this game.
        Helpers.HideItem(heightMarker);
		
        // if returning to main menu from the menu shop,
        // flag for show shop menu, so that the game starts on the
        // shop character menu
        if (GameData.AutomaticallyShowShopMenu)
        {
            // Set by the game-over share button before the reload, and cleared before switching so
            // a later reload opens the menu.
            GameData.AutomaticallyShowShopMenu = false;
            ChangeMenuTo(GameMode.SHOP_CHARACTER);
        }
    }

    /// <summary>
    /// Begins a run. It is called from Start when replaying, or from Update once the play button's
    /// tint delay has passed. The mode switches to SPINNING last, after ResetGameSettings has
    /// placed the hook and the water and after the platform hidden in Start is shown.
    /// </summary>
    private void StartNewGame()
    {
        // set straw count text
        strawberryCount3DText.GetComponent<TextMesh>().text = "" + StrawberryCountDataStore.GetStrawberryCount();

        // fetch new server parameters
        ServerConfig.Refresh();
        // ensure banner is showing
        AdManager.ShowBanner();

        // start new game

        ResetGameSettings();

        Helpers.HideItem(mainMenuLayerParent);

        AdManager.AppendGamesSinceLastInterstitial();

        // Incremented at the start of each run, so by game over the count already includes the run
        // just played.
        GameData.IncrementNumberOfTimesPlayed();
		
		// add game tracker
		if (VideoSharingManager.IsRecordingNow)
		{
			// Counts each game started while recording. ShowGameOverMenu and
			// StopAndShareVideoRecording read it to choose between single-game and combined stats.
			gamesThisRecording++;
		}

        // show score and straw count
        Helpers.SetTransformRelativeToCorner(Helpers.GUICorner.CORNER_TOP_RIGHT, 7, 6, scoreIngamePanelParent, Camera.main);
        Helpers.SetTransformRelativeToCorner(Helpers.GUICorner.CORNER_TOP_LEFT, 5, 4, strawberryCountPanelParent, Camera.main);

        theWater.StartWater();
        Helpers.ShowItem(nextPlatform.transform);
        currentGameMode = GameMode.SPINNING;
    }

    /// <summary>
    /// Shared by the menu and the start of a run. It picks easy or normal mode from the saved best
    /// and sets the spin and water speeds, resets the water, zeroes the run's score and berries,
    /// and puts the hook back in its start pose without touching the mode. With
    /// bestScoreBeforeNormalMode at 5 and a saved best of 3, easy mode starts the spin at 250.
    /// </summary>
    void ResetGameSettings()
    {
        bool easy = GameData.GetBestScore() < bestScoreBeforeNormalMode;

        ResetHookSpinVelocity(easy);

        theWater.SetWaterSpeeds(easy);

        // Render everything that should be on the screen before the game starts
        theWater.ResetWater();


        currentScore = 0;

        currentCurrencyEarnt = 0;

        // false keeps the current mode, so on the menu the game stays in MENU while the hook is
        // repositioned.
        StartSpinningRope(false);
    }

    void ResetHookSpinVelocity(bool easyMode)
    {
        spinVelocity = (easyMode ? spinVelocityStartingEasy : spinVelocityStarting);
    }

    /// <summary>
    /// When the selected ID differs from currentlyDisplayedHeroNumber, loads the texture named
    /// "PLAYER_" plus the ID from Resources, for example "PLAYER_3" for ID 3; it then recolours the
    /// rope. Start calls it, and so does ChangeMenuTo when returning to the menu, so a hero chosen
    /// in the shop appears.
    /// </summary>
    public void DisplayCurrentHero()
    {
        // if the displayed hero isnt the selected one, then reload its texture
        int currentHeroNumber = CharacterManager.SelectedCharacterID;
        if (currentHeroNumber != currentlyDisplayedHeroNumber) 
        {
            string textureFilename = "PLAYER_" + currentHeroNumber;
            heroRenderer.material.mainTexture = Resources.Load(textureFilename, typeof(Texture2D)) as Texture2D;
        }

        ColorHeroRope();
    }

    /// <summary>
    /// Colors the rope line with the selected character's rope start and end colors.
    /// </summary>
    public void ColorHeroRope()
    {
        // The rope material takes its two colours through "_Color" and "_ColorAlt", the same
        // property pair Start sets on the background, so its shader must expose both.
        Color ropeStartColour = CharacterManager.GetSelectedCharacterRopeStartColor();
        Color ropeEndColour = CharacterManager.GetSelectedCharacterRopeEndColor();
        heroRopeLineRenderer.material.SetColor("_Color", ropeStartColour);
        heroRopeLineRenderer.material.SetColor("_ColorAlt", ropeEndColour);
    }

    /// <summary>
    /// Rerolls GetNextPlatform until the result is a different object from previousPlatform. Below
    /// platformsBeforeMediumWidth there are only two candidates, so after leaving the large
    /// platform the answer is the medium one.
    /// </summary>
    public Platform GetUniquePlatform(Platform previousPlatform)
    {
        // Pick random platform, check if it's not the one we just came from, if it is, pick another platform
        Platform platformToProduce = GetNextPlatform();
        while (previousPlatform == platformToProduce)
        {                                                         
            platformToProduce = GetNextPlatform();
        }

        return platformToProduce;
    }

    /// <summary>
    /// Picks one of the four masters, widening the choice as the score grows. Integer Random.Range
    /// excludes its upper bound: below platformsBeforeMediumWidth (3) the result is 2 or 3, medium
    /// or large. Below platformsBeforeHardWidth (6) it is 1 to 3, adding small, and from then on 0
    /// to 3, adding tiny. A score of 4, for example, yields small, medium or large.
    /// </summary>
    public Platform GetNextPlatform()
    {
        int whichOne = 0;
        
        // Bias them based on score so scale doesn't max out immediately
        if (currentScore < platformsBeforeMediumWidth)
        {
            whichOne = UnityEngine.Random.Range(2, 4);
        }
        else if (currentScore < platformsBeforeHardWidth)
        {
            whichOne = UnityEngine.Random.Range(1, 4);
        } else
        {
            whichOne = UnityEngine.Random.Range(0, 4);
        }

        switch (whichOne)
        {
            case 0:
                {
                    return tinyPlatformMaster;
                }
            case 1:
                {
                    return smallPlatformMaster;
                }
            case 2:
                {
                    return mediumPlatformMaster;
                }
            case 3:
                {
                    return largePlatformMaster;
                }
        }
		
        return tinyPlatformMaster; // if directive fails, return any platform option, for sake of return value
        
    }

    /// <summary>
    /// Moves each master 99999 units left of where it is instead of disabling it; a platform
    /// returns when code sets its absolute position. A second call in one scene would push them a
    /// further 99999 units.
    /// </summary>
    void HideAllPlatforms()
    {
        tinyPlatformMaster.transform.position = new Vector3(tinyPlatformMaster.transform.position.x - 99999.0f, tinyPlatformMaster.transform.position.y, tinyPlatformMaster.transform.position.z);
        smallPlatformMaster.transform.position = new Vector3(smallPlatformMaster.transform.position.x - 99999.0f, smallPlatformMaster.transform.position.y, smallPlatformMaster.transform.position.z);
        mediumPlatformMaster.transform.position = new Vector3(mediumPlatformMaster.transform.position.x - 99999.0f, mediumPlatformMaster.transform.position.y, mediumPlatformMaster.transform.position.z);
        largePlatformMaster.transform.position = new Vector3(largePlatformMaster.transform.position.x - 99999.0f, largePlatformMaster.transform.position.y, largePlatformMaster.transform.position.z);
    }

    /// <summary>
    /// Escape is the Android back key. On the main menu it quits. From any other mode, including a
    /// run, it reloads the scene without setting the replay flag, so Start opens the menu.
    /// </summary>
    void HandleAndroidBackButton()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // play sound on back button
            if (GameData.soundEnabled)
            {
                soundButtonPress.GetComponent<AudioSource>().Play();
            }

            // check current gamestate
            if (currentGameMode == GameMode.MENU)
            {
                // game is on the main menu, quit the game
                Application.Quit();
            }
            else
            {
                // all other cases, go back to the main menu from whatever other menu the player is in
				Application.LoadLevel(sceneMain);
            }
        }
    }

    /// <summary>
    /// Per-frame dispatcher, and the order matters. The back key and ads come first, then the
    /// shops, which return early. Water volume and the berry effect follow; drowning returns next,
    /// so after a death no gameplay code runs. A pending play press also returns until its delay
    /// passes. The remaining modes run their branch and then share the swoosh check, rope drawing,
    /// wobble rotation and water emitter placement below. drowning is never cleared in this class,
    /// so the drowning branch runs every frame until the scene reloads.
    /// </summary>
    void Update() {

        // check for back button press
        HandleAndroidBackButton();

        AdManager.UpdateAdManager();

        // shops handle their own updates while showing
        if (currentGameMode == GameMode.SHOP_CHARACTER)
        {
            theShop.UpdateShop();
            return;
        }

        if (currentGameMode == GameMode.SHOP_PACK)
        {
            theShopBuyPack.UpdateShopBuyStrawberry();  
            return;
        }

        UpdateWaterVolume();

        if (showingStrawberry)
        {
            UpdateStrawberry();
        }

        if (drowning)
        {
            UpdateDrowning();

            // update game over menu if current game mode is gameover menu
            if (currentGameMode == GameMode.GAME_OVER_MENU)
            {
                // GAME_OVER_MENU is entered only from ShowGameOverMenu, which only UpdateDrowning
                // calls, so the menu's buttons are polled here.
                UpdateGameOverMenu();
            }
            return;
        }

        if (playButtonPressed)
        {
            // The same shared timer that UpdatePressTimeAndCheckIfElapsed uses, advanced inline
            // for the play button.
            buttonPressedTimer += Time.deltaTime;
            if (buttonPressedTimer > buttonPressedDelay)
            {
                buttonPressedTimer = 0.0f;
                playButtonPressed = false;
                ColorButton(playButton, buttonUpColor);
                StartNewGame();
            }

            // dont proceed with more updates, just wait for button depress animation
            return;
        }


        // The menu also falls into the SPINNING-or-MENU branch below, which does nothing outside
        // SPINNING; UpdateMainMenu spins the hook on the menu.
        if (currentGameMode == GameMode.MENU)
        {
            UpdateMainMenu();
        }

        // climb up the platform
        if (currentGameMode == GameMode.CLIMBING)
        {
			// Each frame covers 10 * deltaTime of the remaining distance, about a sixth at 60 fps.
			// It aims one unit above the resting spot so the y test below is reached.
			transform.position = Vector3.Lerp(transform.position, destinationLerpPoint, 10.0f * Time.deltaTime);
            Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, transform.position.y + cameraToPlayerOffsetY, Camera.main.transform.position.z);

            if (transform.position.y >= destinationPoint.y)
            {
                // Read before nextPlatform is reassigned; the new platform goes 50 to 69 units
                // above this y.
                float oldPlatformNextYPosition = nextPlatform.transform.position.y;

                transform.position = destinationPoint;

                // Change platforms
                nextPlatform.ResetPlatform();
                // The reached platform's y, read after its ResetPlatform call; the water is
                // shifted relative to this value.
                float currentPlatformOldYPosition = nextPlatform.transform.position.y; // for recording platform y pos
                // The reached platform stays in place for the player to stand on while a different
                // master becomes the target.
                nextPlatform = GetUniquePlatform(nextPlatform);

                nextPlatform.ResetPlatform();

                currentGameMode = GameMode.SPINNING;

                if (GameData.soundEnabled)
                {
                    soundSuccess.GetComponent<AudioSource>().Play();
                }


                StartSpinningRope();

                // With timeBeforeHardWater at 3 s and the reached platform at y 300, 4 s since the
                // last landing puts the water at 210, and 2 s puts it at 180.
                if ((Time.time - timeReachedNewPlatform) > timeBeforeHardWater)
                {
                    theWater.ShiftWater(currentPlatformOldYPosition - maxWaterDistanceEasy);
                }
                else {
                    theWater.ShiftWater(currentPlatformOldYPosition - maxWaterDistanceHard);
                }

                // For debugging
                if (debugEnabled == false)
                {
                    Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, transform.position.y + cameraToPlayerOffsetY, Camera.main.transform.position.z);
                }


                // At 370 with an increment of 20, min(390, 380) gives 380; once at 380, it stays
                // there.
                if (spinVelocity <= spinVelocityMax)
                {
                    spinVelocity = Mathf.Min(spinVelocity + spinVelocityIncrement, spinVelocityMax);
                }

                currentScore++;
                score3DText.GetComponent<TextMesh>().text = "" + currentScore;
                strawberryCount3DText.GetComponent<TextMesh>().text = "" + StrawberryCountDataStore.GetStrawberryCount();

                // x is 80 to 119, and y is 50 to 69 above the platform just reached, because
                // integer Random.Range excludes the maximum.
                Vector3 newPlatformPosition = new Vector3(
                    UnityEngine.Random.Range(80, 120),
                    oldPlatformNextYPosition + UnityEngine.Random.Range(50, 70),
                    nextPlatform.transform.position.z
                    );
                nextPlatform.transform.position = newPlatformPosition;

                    
                // if current score is one off the best score, then set up the best height marker
                if (currentScore == (bestScore - 1))
                {
                    // With a best of 10 this fires after the ninth landing, so the marker sits on
                    // the platform whose landing would tie the best.
                    ShowHeightMarker(newPlatformPosition);
                }
                    
                // Update time this happened
                timeReachedNewPlatform = Time.time;
                 
            }
            else
            {
                // scroll the background grass
                Vector2 currentPlatformOffset = foregroundTexture.GetComponent<Renderer>().material.GetTextureOffset("_MainTex");
                currentPlatformOffset.y += (Time.deltaTime * foregroundScrollSpeed);
                foregroundTexture.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", currentPlatformOffset);
            }
        } else if (currentGameMode == GameMode.THROWING)
        {
            // When the miss timer runs out the mode becomes RETRACTING, but this frame still moves
            // the hook and checks for a hook; a hit found below overrides the mode to CLIMBING.
            hookMissedTimer += Time.deltaTime;

            if (hookMissedTimer > hookMissedDelay)
            {
                currentGameMode = GameMode.RETRACTING;
                if (GameData.soundEnabled)
                {
                    soundRetract.GetComponent<AudioSource>().Play();
                }
            }

            // Moves 150 units per second along the hook's own right axis, so the throw follows the
            // angle it was released at.
            grappleHook.transform.Translate(Vector3.right * 150.0f * Time.deltaTime);



            // Check for hook collision with platform
            if (nextPlatform.GetHookedPlatform())
            {

                // The platform has reported a hook. The landing spot is worked out from which side
                // of the platform centre the hook is on, after clearing any wobble from the
                // previous landing.
                wobbleLHS = false;
                wobbleRHS = false;

                currentGameMode = GameMode.CLIMBING;
                if (GameData.soundEnabled)
                {
                    soundThrow.GetComponent<AudioSource>().Stop();
                    soundGrapple.GetComponent<AudioSource>().Play();

                }

                maxRadiusXPos = 0.0f;
                destXPos = 0.0f;
                wobbleYOffset = 0.0f;

                // Right side: the usable edge is centre + radius - wobbleRange. Platform at x 100,
                // radius 10, hook at 112: the edge is 109.25, so 112 >= 109.25 sets wobbleRHS. The
                // target x is min(109.25, 112) = 109.25, and the resting y is platform y + 7.5 -
                // 0.2.
                if (grappleHook.transform.position.x > nextPlatform.transform.position.x)
                {
                    maxRadiusXPos = (nextPlatform.transform.position.x + nextPlatform.platformRadius) - wobbleRange;

                    // Determines whether to grab on outside of platform edge (wobbling)
                    if (grappleHook.transform.position.x >= maxRadiusXPos)
                    {
                        wobbleRHS = true;
                        wobbleYOffset = -0.2f;
                        playedWobbleOnce = false;
                    }

                    destXPos = Mathf.Min(maxRadiusXPos, grappleHook.transform.position.x);

                    destinationPoint = new Vector3(destXPos, nextPlatform.transform.position.y + 7.5f + wobbleYOffset, transform.position.z);

                    destinationLerpPoint = new Vector3(destXPos, nextPlatform.transform.position.y + 8.5f + wobbleYOffset, transform.position.z);
                }
                else
                {
                    // Left side: the usable edge is centre - radius, with no inset. With the same
                    // platform and the hook at 88, the edge is 90, so 88 <= 90 sets wobbleLHS and
                    // the target x is max(90, 88) = 90. A hook at 95 gives target x 95 and no
                    // wobble.
                    maxRadiusXPos = nextPlatform.transform.position.x - nextPlatform.platformRadius;

                    // Determines whether to grab on outside of platform edge (wobbling)
                    if (grappleHook.transform.position.x <= maxRadiusXPos)
                    {
                        wobbleLHS = true;
                        wobbleYOffset = -0.2f;
                        playedWobbleOnce = false;
                    }


                    destXPos = Mathf.Max(maxRadiusXPos, grappleHook.transform.position.x);
                    destinationPoint = new Vector3(destXPos, nextPlatform.transform.position.y + 7.5f + wobbleYOffset, transform.position.z);
                    destinationLerpPoint = new Vector3(destXPos, nextPlatform.transform.position.y + 8.5f + wobbleYOffset, transform.position.z);

                }
            }

            // A centre hit puts the berry 7.5 units above the platform centre and adds it to the
            // store and to this run's count. It then clears the platform's flag so the hit counts
            // once.
            if (nextPlatform.GetHitCenter())
            {
                strawberryMaster.transform.position = new Vector3(nextPlatform.transform.position.x, nextPlatform.transform.position.y + 7.5f, transform.position.z);
                ShowStrawberry();
                currentCurrencyEarnt++;

                nextPlatform.SetHitCenter(false);
            }
        }
        else if (currentGameMode == GameMode.RETRACTING)
        {
            // Reverses along the hook's left axis at the same 150 units per second. Within 3 units
            // of the throw start the hook snaps there, and spinning resumes from the hook's
            // current angle.
            grappleHook.transform.Translate(Vector3.left * 150.0f * Time.deltaTime);

            if (Vector3.Distance(hookStartThrowPos, grappleHook.transform.position) < 3.0f)
            {
                grappleHook.transform.position = hookStartThrowPos;
                currentGameMode = GameMode.SPINNING;
            }

        }
        else if (currentGameMode == GameMode.SPINNING || currentGameMode == GameMode.MENU)
        {

            if (currentGameMode == GameMode.SPINNING)
            {

                if (!playedWobbleOnce)
                {
                    playedWobbleOnce = true;
                }


                if (Input.GetMouseButtonDown(0))
                {
                    // In the first game a tap does nothing until the tutorial pause. The tap that
                    // ends the pause throws, restarts the water, hides the popup and ends tutorial
                    // mode.
                    if (!firstGame || gamePausedFromTutorial)
                    {
                        currentGameMode = GameMode.THROWING;

                        hookMissedTimer = 0.0f;
                        hookStartThrowPos = grappleHook.transform.position;
                        if (GameData.soundEnabled)
                        {
                            soundSwoosh.GetComponent<AudioSource>().Stop();
                            soundThrow.GetComponent<AudioSource>().Play();
                        }

                        if (gamePausedFromTutorial)
                        {
                            gamePausedFromTutorial = false;
                            firstGame = false;
                            theWater.StartWater();
                            Helpers.HideItem(tutorialPopup);
                        }
                    }
                }
                else
                {
                    // check for first game waiting, so if first game and still waiting for input, then just display the blinking icons
                    if (gamePausedFromTutorial)
                    {
                        // Uses smoothDeltaTime and flips the two icons every 0.75 s while paused.
                        tutorialIconBlinkTimer -= Time.smoothDeltaTime;
                        if (tutorialIconBlinkTimer <= 0.0f)
                        {
                            tutorialIconBlinkState = !tutorialIconBlinkState;
                            if (tutorialIconBlinkState)
                            {
                                Helpers.HideItem(tutorialPopupIconOn);
                                Helpers.ShowItem(tutorialPopupIconOff);
                            }
                            else
                            {
                                Helpers.ShowItem(tutorialPopupIconOn);
                                Helpers.HideItem(tutorialPopupIconOff);
                            }
                            tutorialIconBlinkTimer = tutorialIconBlinkInterval;
                        }
                    }
                    else
                    {
                        // game is running as normal
                        grappleHook.transform.RotateAround(handTransform.transform.position, new Vector3(0, 0, 1), spinVelocity * Time.deltaTime);

                        // see if to pause the game and point to the platform if its the tutorial at the 82.5 degree point
                        if (firstGame)
                        {
                            // The hook has just turned spinVelocity degrees per second about the
                            // hand on the z axis. The check runs after that rotation, so the pause
                            // starts on the first frame the angle is 82.5 degrees or more; it
                            // stops the water and shows the popup.
                            if (grappleHook.transform.eulerAngles.z >= tutorialPlatformDegreePoint)
                            {
                                gamePausedFromTutorial = true;
                                theWater.StopWater();
                                Helpers.ShowItem(tutorialPopup);
                            }
                        }
                    }
                }
            }


        }
        
        // Runs in every mode that gets this far. Rising past 310 restarts the swoosh once. The
        // latch clears only when the angle drops below 310, which happens when it wraps past 360
        // to 0, giving one swoosh per turn.
        float ropeRotationClampedAngle = grappleHook.transform.rotation.eulerAngles.z;
        if (ropeRotationClampedAngle > spinSoundDegreePoint && !rotationRangeHit)
        {
            rotationRangeHit = true;
            if (GameData.soundEnabled)
            {
                soundSwoosh.GetComponent<AudioSource>().Stop();
                soundSwoosh.GetComponent<AudioSource>().Play();
            }
        } else if (ropeRotationClampedAngle < spinSoundDegreePoint)
        {
            rotationRangeHit = false;
        }

        // Update rope regardless of movement
        heroRopeLineRenderer.SetPosition(0, transform.position);
        // Redrawn on every frame that reaches here, so the rope follows both the player and the
        // hook in the live modes.
        heroRopeLineRenderer.SetPosition(1, grappleHookLineConnectionPoint.transform.position);


        // While edge-grabbed, z changes by -cos(6t) * 0.3 degrees per frame, rocking back and
        // forth; otherwise z is forced to 0.
        if (wobbleLHS || wobbleRHS)
        {

            float newZ = transform.rotation.eulerAngles.z;
            newZ -= Mathf.Cos(Time.time * 6.0f) * 0.3f;

            transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, newZ);
        }
        else
        {
            transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, 0.0f);
        }

        // Update water emitter position
        waterEmitter.transform.position = new Vector3(grappleHook.transform.position.x, grappleHook.transform.position.y, waterEmitter.transform.position.z);
        
        
    }

    void ShowHeightMarker(Vector3 newPlatformPosition)
    {
        // adjust newPlatformPosition to be on top of the platform
		newPlatformPosition.y += 3;
        newPlatformPosition.z += 1;

        // show heightmarker at newPlatformPosition
        heightMarker.transform.position = newPlatformPosition;
        float textMeshYLocalPos = heightMarkerText.transform.localPosition.y;


        // figure out whether to position this on left or right
        bool platformIsRightOfPlayer = (newPlatformPosition.x < Camera.main.transform.position.x);
        Helpers.GUICorner guiCorner = (platformIsRightOfPlayer ? Helpers.GUICorner.CORNER_BOTTOM_LEFT : Helpers.GUICorner.CORNER_BOTTOM_RIGHT);
        
        // align the text to the chosen side
        Helpers.SetTransformRelativeToCorner(guiCorner, heightMarkerTextPaddingX, 0, heightMarkerText.transform, Camera.main);

        // restore the original local y position
        Vector3 lclPos = heightMarkerText.transform.localPosition;
        lclPos.y = textMeshYLocalPos;
        heightMarkerText.transform.localPosition = lclPos;
        

        // set colors of alpha line and object text
        heightMarkerText.text = heightMarkerTextBestScore;
        heightMarkerText.color = heightMarkerColorBestScore;
        heightMarker.GetComponent<Renderer>().sharedMaterial.SetColor("_ColorR", heightMarkerColorBestScore);
    }

    /// <summary>
    /// Louder nearer the water: volume is (100 - distance) / 50 with a floor of 0.2, so 90 units
    /// away gives 0.2 and 70 units gives 0.6.
    /// </summary>
    void UpdateWaterVolume()
    {
        float distanceFromWater = Vector3.Distance(transform.position, theWater.transform.position);
        distanceFromWater = Math.Abs(distanceFromWater);

        float newVolume = (100.0f - distanceFromWater) / 50;
        soundWater.GetComponent<AudioSource>().volume = Mathf.Max(newVolume, 0.2f);
    }

    /// <summary>
    /// Puts the hook 20 units right of the player with the rotation saved in Start; pass false to
    /// reposition without changing the mode.
    /// </summary>
    void StartSpinningRope(bool setStateToSpinning = true)
    {
        if (setStateToSpinning)
        {
            currentGameMode = GameMode.SPINNING;
        }
        grappleHook.transform.position = new Vector3(transform.position.x + 20.0f, 
            transform.position.y,
            grappleHook.transform.position.z);
        grappleHook.transform.rotation = hookStartRotation;
    }

    void ShowMenu()
    {
        Helpers.ShowItem(mainMenuLayerParent);
        theWater.ResetWater();
    }
	
	/// <summary>
	/// First half of a press: tint the button down, play the click when sound is on, and zero the
	/// shared timer. The caller sets the matching pressed flag, and the action runs later, once
	/// UpdatePressTimeAndCheckIfElapsed returns true.
	/// </summary>
	void PressButton(Transform buttonTransform)
	{
		ColorButton(buttonTransform, buttonDownColor);
		
		// play sound on button press
        if (GameData.soundEnabled)
		{
			soundButtonPress.GetComponent<AudioSource>().Play();
		}
		
		// reset button press timer
		buttonPressedTimer = 0.0f;
	}
	
	/// <summary>
	/// Adds this frame's time to the shared timer and reports whether more than 0.3 s has built up,
	/// about 18 frames at 60 fps. Every call adds frame time again, so polling it twice in one
	/// frame counts that frame twice.
	/// </summary>
	bool UpdatePressTimeAndCheckIfElapsed()
	{
		buttonPressedTimer += Time.deltaTime;
        return (buttonPressedTimer > buttonPressedDelay);
	}

    /// <summary>
    /// Second half of a press: restores the up colour unless told not to, and zeroes the shared
    /// timer for the next press.
    /// </summary>
    void DepressButton(Transform buttonTransform, string buttonName, bool resetButtonColor = true)
    {
        

        // if reset button color, then do so
		if (resetButtonColor)
		{
			ColorButton(buttonTransform, buttonUpColor);
		}


        // reset button press timer
        buttonPressedTimer = 0.0f;
    }

    /// <summary>
    /// Tints every mesh renderer and text mesh under the button. Using .material gives each
    /// renderer its own material instance rather than changing the shared one.
    /// </summary>
    void ColorButton(Transform buttonTransform, Color newColor)
    {
        MeshRenderer[] mrs = buttonTransform.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer mr in mrs)
        {
            mr.material.color = newColor;
        }

        TextMesh[] textBits = buttonTransform.GetComponentsInChildren<TextMesh>();
        foreach(TextMesh tm in textBits)
        {
            tm.color = newColor;
        }
    }

    /// <summary>
    /// On a tap, checks the menu buttons in a fixed priority: play, shop, berry shop, leaderboard,
    /// then the two sound toggles. The sound toggles act at once; the others only set a flag, and
    /// their actions run below, or in Update for play, once the press delay passes. The hook keeps
    /// spinning on the menu at the speed ResetGameSettings chose.
    /// </summary>
    void UpdateMainMenu()
    {
        // if Input.GetMouseButtonDown(0)
        // then:
        //    Check button hit on play button
        //    then check menu shop
        //    else check sound button
        if (Input.GetMouseButtonDown(0))
        {

            // check each button, if button hit then setup the approprite variables for button depress



            if (Helpers.CheckButtonHit(playButton))
            {
                // Cancels the delayed start-menu interstitial before the run begins.
                AdManager.CancelAdmobShowDelayInterstitialStartMenu();
                PressButton(playButton);

                // Press Button depress variables
                playButtonPressed = true;

            }
            else if (Helpers.CheckButtonHit(shopButton))
            {
                PressButton(shopButton);

                // Press Button depress variables
                shopButtonPressed = true;
            }
			else if (Helpers.CheckButtonHit(shopBuyStrawberryButton))
			{
				PressButton(shopBuyStrawberryButton);

                // Press Button depress variables
                shopBuyStrawberryButtonPressed = true;
			}
			else if (Helpers.CheckButtonHit(leaderboardButton))
			{
				PressButton(leaderboardButton);

                // Press Button depress variables
                leaderboardButtonPressed = true;
			}
            else if (Helpers.CheckButtonHit(soundButtonOn))
            {
                // turn sound off, swap images and stop the water sound
                Helpers.HideItem(soundButtonOn);
                Helpers.ShowItem(soundButtonOff);

                if (soundWater.GetComponent<AudioSource>().isPlaying)
                {
                    soundWater.GetComponent<AudioSource>().Stop();
                }

                GameData.TurnSoundOff();
            }
            else if (Helpers.CheckButtonHit(soundButtonOff))
            {

                Helpers.HideItem(soundButtonOff);
                Helpers.ShowItem(soundButtonOn);
                // Played directly, because PressButton checks GameData.soundEnabled, which is
                // still off at this point.
                soundButtonPress.GetComponent<AudioSource>().Play();

                soundWater.GetComponent<AudioSource>().Play();

                GameData.TurnSoundOn();
            }
        }


        // handle each button press once animations etc have finished if depressed, since most buttons goto to a menu anyway
        if (shopButtonPressed && UpdatePressTimeAndCheckIfElapsed())
		{
			DepressButton(shopButton, "Shop Button", true);
            shopButtonPressed = false;
			
			// Handle goto for only this button
			ChangeMenuTo(GameMode.SHOP_CHARACTER);
        }
		
		if (shopBuyStrawberryButtonPressed && UpdatePressTimeAndCheckIfElapsed())
		{
			DepressButton(shopBuyStrawberryButton, "Shop(Buy Strawberries) Button", true );
            shopBuyStrawberryButtonPressed = false;
			
			// Handle goto for only this button
			ChangeMenuTo(GameMode.SHOP_PACK);
		}
		
		if (leaderboardButtonPressed && UpdatePressTimeAndCheckIfElapsed())
		{
			DepressButton(leaderboardButton, "Leaderboard Button", true );
            leaderboardButtonPressed = false;
			
	        // When online and signed in, the leaderboard opens. When online but signed out, this
	        // press starts authentication instead and does not show the leaderboard.
	        if (Helpers.HasInternetConnection())
	        {
	            if (PlayGameServices.isSignedIn())
	            {
	                PlayGameServices.showLeaderboard(GameData.leaderboardID);
	            }
	            else
	            {
	                // user is not authenticated so sign in first
	                PlayGameServices.authenticate();
	            }
	        }
	        else
	        {
                EtceteraAndroid.showAlert("No Internet", "You must be connected to the " +
                        "internet to access leaderboard.", "Done");
	        }
		}

		
		grappleHook.transform.RotateAround(handTransform.transform.position, new Vector3(0, 0, 1), spinVelocity * Time.deltaTime);
    }

    /// <summary>
    /// Per-frame game-over menu. It animates the recording and earn VC indicators, turns a tap into
    /// one pending button in priority order, and then handles at most one pending action per frame
    /// through the else-if chain. When no button is pending and a screen capture has finished, the
    /// capture is posted instead.
    /// </summary>
    void UpdateGameOverMenu()
    {
		// Post run game over menu updates
		if (VideoSharingManager.IsRecordingNow)
		{
			UpdateRecordingOnButton();
		}
		
        // ANIMATE EARN VC TAB
        if (showingEarnVCButton)
        {
            UpdateEarnVCButton();
        }

        // Check if Hit
        if (Input.GetMouseButtonDown(0))
        {
            if (Helpers.CheckButtonHit(gameOverReplayButton))
            {
                PressButton(gameOverReplayButton);
                replayButtonPressed = true;
            }
			else if (Helpers.CheckButtonHit(gameOverRecordButton))
			{
				PressButton(gameOverRecordButton);
                recordButtonPressed = true;
			}
			
            else if (Helpers.CheckButtonHit(gameOverMenuButton))
            {
                PressButton(gameOverMenuButton);
                menuButtonPressed = true;
            }
            else if (Helpers.CheckButtonHit(gameOverShareButton))
            {
                PressButton(gameOverShareButton);
                shareButtonPressed = true;
            }
            else if (Helpers.CheckButtonHit(gameOverEarnVCButton))
            {
                PressButton(gameOverEarnVCButton);
                earnVCButtonPressed = true;
                // Stops the earn VC blink as soon as the button is pressed.
                showingEarnVCButton = false;
            }
            else if (Helpers.CheckButtonHit(gameOverRecordButton))
			{
				PressButton(gameOverRecordButton);
                recordButtonPressed = true;
			}
			
        }

        // Handle Press Animations - Triggered if thats HIT above First - This area triggers if the button was hit
        if (replayButtonPressed)
        {
            if(UpdatePressTimeAndCheckIfElapsed())
			{
				// handle button press and reset colors
				DepressButton(gameOverReplayButton, "Game Over, Replay Button", true);
                replayButtonPressed = false;
				
				// recording icon blinks again, so reset timers
				recordIconBlinkTimer = recordIconBlinkInterval;

                // set flag
                GameData.replayingGame = true;

				// Reloading with replayingGame set makes Start call StartNewGame and skip the
				// menu.
				Application.LoadLevel(sceneMain);
				
			}
        }
		
		else if (recordButtonPressed)
		{
			if (UpdatePressTimeAndCheckIfElapsed())
            {
                // handle button press and reset colors
                DepressButton(gameOverRecordButton, "Game Over, Record Button", true);

                // toggle recording
                ToggleVideoRecording();

				recordButtonPressed = false;
			}
		}
		
		else if (menuButtonPressed)
        {
            if(UpdatePressTimeAndCheckIfElapsed())
            {

				// handle button press and reset colors
				DepressButton(gameOverMenuButton, "Game Over, Menu Button - ERE 101010", true );
				menuButtonPressed = false;
                
				// reload level, loaded menu automatically at the moment
				Application.LoadLevel(sceneMain);
            }
        }

        else if (shareButtonPressed)
        {
            if (UpdatePressTimeAndCheckIfElapsed())
            {
                // handle button press and reset colors
                DepressButton(gameOverShareButton, "Game Over, Menu Button");
                shareButtonPressed = false;

                // set flag to display shop menu immediately on startup
                GameData.AutomaticallyShowShopMenu = true;

                // return to main menu
                Application.LoadLevel(sceneMain);
            }
        }
        else if (earnVCButtonPressed)
        {
            if (UpdatePressTimeAndCheckIfElapsed())
            {
                // handle button press and reset colors
                DepressButton(gameOverEarnVCButton, "Game Over, Earn VC Button");
                earnVCButtonPressed = false;

                // stop recording
                if (VideoSharingManager.IsRecordingNow)
                {
                    // Paused rather than stopped; RewardForVideo resumes it once the video reward
                    // is paid.
                    VideoSharingManager.PauseRecording();
                }

                // show ad and do reward on completion
                VideoRewardsManager.ShowVideoForReward(RewardForVideo);
            }
        }
		else if (finishedCapture)
		{
			// Finalise the screen capture and share it
			finishedCapture = false;

			iOS_PostToServices.SetActivityPopoverToCenter_for_iPad();

			uint activityDisableFlags = 0;
			iOS_PostToServices.SetActivityDisableFlags(activityDisableFlags);
			
			string message = "Check it out! I just scored " + currentScore + " points on #hookhero https://share.example/game - Beat that!";

			
			// Shares the captured screenshot with a score message. The outcome comes back as a
			// message to this object's OnFinishedPostToService, named here by string.
			if (iOS_PostToServices.PostToActivity(message, "", texCaptureScreen, this.name, "OnFinishedPostToService"))
			{
				// Do Nothing - the share window was successful and now we wait for a response
			}
		}
    }
	
	// animates the bg part of the stop video recording icon
	void UpdateRecordingOnButton()
	{
		// Spins the indicator background clockwise at 120 degrees per second and swaps the on and
		// off record icons every 0.6 s.
		gameOverRecordIndicatorBG.Rotate(0, 0, -videoRecordingIndicatorRotateSpeed * Time.smoothDeltaTime);
		recordIconBlinkTimer -= Time.smoothDeltaTime;
		if (recordIconBlinkTimer <= 0.0f)
		{
			recordIconBlinkState = !recordIconBlinkState;
			if (recordIconBlinkState)
			{
				Helpers.ShowItem(gameOverRecordButtonIconOff);
				Helpers.HideItem(gameOverRecordButtonIconOn);
			}
			else
			{
				Helpers.HideItem(gameOverRecordButtonIconOff);
				Helpers.ShowItem(gameOverRecordButtonIconOn);
			}
			recordIconBlinkTimer = recordIconBlinkInterval;
		}
	}
	
	// animates the earn vc tab button
	void UpdateEarnVCButton()
    {
        // animate the earn vc icons if in game over mode
        earnVCAnimTimer -= Time.smoothDeltaTime;
        float earnVCAnimAlpha;
        bool earnVCFinishedAnim = false;
        // The timer counts down with smoothDeltaTime. Each time it reaches zero it is reset to
        // 0.75 s and the two icon pairs swap, so each pair shows for 0.75 s at a time.
        if (earnVCAnimTimer <= 0.0f)
        {
            earnVCAnimTimer = earnVCAnimTime;
            earnVCAnimAlpha = 1.0f;
            earnVCFinishedAnim = true; // causes icons blink state to reverse
        }
        else
        {
            // normalise earnVCAnimTimer into a percentage value range 0.0 to 1.0
            earnVCAnimAlpha = (earnVCAnimTimer / earnVCAnimTime);
        }

        if (earnVCFinishedAnim)
        {
            earnVCBlinkState = !earnVCBlinkState;
            if (earnVCBlinkState)
            {
                Helpers.HideItem(gameOverEarnVCIcon1);
                Helpers.ShowItem(gameOverEarnVCIcon2);
                Helpers.HideItem(gameOverEarnVCPlayIcon1);
                Helpers.ShowItem(gameOverEarnVCPlayIcon2);
            }
            else
            {
                Helpers.ShowItem(gameOverEarnVCIcon1);
                Helpers.HideItem(gameOverEarnVCIcon2);
                Helpers.ShowItem(gameOverEarnVCPlayIcon1);
                Helpers.HideItem(gameOverEarnVCPlayIcon2);
            }
        }
    }
	
    /// <summary>
    /// Shows this run's score and the stored best, read after ShowGameOverMenu has saved this
    /// score.
    /// </summary>
    void PopulateGameOverMenuScores()
    {
        gameOverScore3DText.GetComponent<TextMesh>().text = "" + currentScore;
        gameOverBestScore3DText.GetComponent<TextMesh>().text = "" + GameData.GetBestScore();
    }

    /// <summary>
    /// Called from OnTriggerEnter when the player touches water. It sets drowning, which diverts
    /// Update from gameplay to UpdateDrowning, stops the water, and fixes the sink target 2 units
    /// above the contact point. The hook drops 9999 units out of view, and both rope ends go onto
    /// the connection point. Update returns before redrawing the rope while drowning, so the rope
    /// stays collapsed.
    /// </summary>
    void OnDrownStart()
    {
        if (GameData.soundEnabled)
        {
            soundDrowning.GetComponent<AudioSource>().Play();
        }

        drowning = true;
        theWater.StopWater();

        randomInterval = UnityEngine.Random.Range(frequencyMin, frequencyMax);
        finishDrownPos = new Vector3(transform.position.x, transform.position.y + 2, transform.position.z);

        // We don't want to see the hook anymore
        grappleHook.transform.position = new Vector3(grappleHook.transform.position.x, grappleHook.transform.position.y - 9999.0f, grappleHook.transform.position.z);

        // We want the rope to stay there though
        heroRopeLineRenderer.SetPosition(0, grappleHookLineConnectionPoint.transform.position);
        heroRopeLineRenderer.SetPosition(1, grappleHookLineConnectionPoint.transform.position);

        // Turn game over on
        Helpers.ShowItem(gameOverText);
    }

    /// <summary>
    /// Acts once per death: the mode check returns on a second call, which can come from the drown
    /// timer or a held tap. It saves the scores and may offer the rate alert. The interstitial
    /// shows only when that alert is not up. Then it lays out the menu, submits a non-zero score
    /// when signed in, logs the game, and sets up the earn VC and record buttons.
    /// </summary>
    void ShowGameOverMenu()
    {
        if (currentGameMode == GameMode.GAME_OVER_MENU)
        {
            return;
        }


        // Saved and flushed to PlayerPrefs before TryOfferToRateGame, which reads
        // GameData.JustBeatBestScore.
        GameData.SetBestScore(currentScore);
        GameData.SetLastScore(currentScore);

        PlayerPrefs.Save();
        
        // offer review app
        TryOfferToRateGame();

        if (showingRateOffer == false)
        {
            AdManager.ShowInterstitialGameOver();
        }

        Helpers.HideItem(gameOverText);
        Helpers.ShowItem(gameOverMenuLayerParent);
        Helpers.HideItem(scoreIngamePanelParent);

        currentGameMode = GameMode.GAME_OVER_MENU;

        PopulateGameOverMenuScores();
		
		// Submit score to leaderboard
        if (PlayGameServices.isSignedIn() && currentScore != 0)
        {
            PlayGameServices.submitScore(GameData.leaderboardID, currentScore);
        }
		
		// Log game over event
        string eventName = "GAME_OVER";
        Dictionary<string, string> eventParameters = new Dictionary<string,string>();
        // Each value passes through GetTextRangeFromNumeric before logging rather than being sent
        // as a raw number.
        eventParameters.Add("SCORE", Helpers.GetTextRangeFromNumeric(currentScore));
        eventParameters.Add("BERRIES_SCORE", Helpers.GetTextRangeFromNumeric(currentCurrencyEarnt));
        eventParameters.Add("TIMES_PLAYED", Helpers.GetTextRangeFromNumeric(GameData.GetNumberOfTimesPlayed()));
        eventParameters.Add("BEST_SCORE", Helpers.GetTextRangeFromNumeric(GameData.GetBestScore()));
        eventParameters.Add("TOTAL_BERRIES", Helpers.GetTextRangeFromNumeric(StrawberryCountDataStore.GetStrawberryCount()));
        Helpers.RegisterAppEventWithParameters(eventName, eventParameters);

        // show earn vc button
        Helpers.HideItem(gameOverEarnVCButtonPressed);
        // The earn VC button appears only when a video is ready and VideoRewardsManager agrees to
        // offer one; the layout then uses the extended backpanel and the shifted-up menu height.
        if (VideoRewardsManager.CheckIfVideoReady() && VideoRewardsManager.CheckIfShouldOfferVideo())
        {
            showingEarnVCButton = true;
        }
        else
        {
            showingEarnVCButton = false;
        }
        Vector3 menuPos = gameOverMenuLayerParent.transform.localPosition;
        if (showingEarnVCButton)
        {
            Helpers.ShowItem(gameOverEarnVCButton);
            Helpers.ShowItem(gameOverEarnVCIcon1);
            Helpers.HideItem(gameOverEarnVCIcon2);
            Helpers.ShowItem(gameOverEarnVCPlayIcon1);
            Helpers.HideItem(gameOverEarnVCPlayIcon2);
            earnVCAnimTimer = earnVCAnimTime;
            earnVCBlinkState = false;
            Helpers.HideItem(gameOverBackpanelNormal);
            Helpers.ShowItem(gameOverBackpanelExtendedToEarnVC);
            menuPos.y = gameOverMenuHeightShiftedUp;
        } else {
            Helpers.HideItem(gameOverEarnVCButton);
            menuPos.y = gameOverMenuHeightNormal;
            Helpers.ShowItem(gameOverBackpanelNormal);
            Helpers.HideItem(gameOverBackpanelExtendedToEarnVC);
        }
        gameOverMenuLayerParent.transform.localPosition = menuPos;
		
		// Record button stuff
		if (VideoSharingManager.IsRecordingSupportedOnThisDevice)
		{
			if (VideoSharingManager.IsRecordingNow)
			{
				Helpers.HideItem(gameOverRecordButtonIconOff);
				Helpers.HideItem(gameOverRecordButtonIconTextOff);
				Helpers.ShowItem(gameOverRecordButtonIconOn);
				Helpers.ShowItem(gameOverRecordButtonIconTextOn);
				Helpers.ShowItem(gameOverRecordIndicatorBG);
				Helpers.ShowItem(gameOverRecordIndicatorFG);
				
				// if first game then its the time to set the highest score and total currency, subsequents use against these values
				if (gamesThisRecording == 1)
				{
					// Stats across the games of one recording: the first game sets them, and later
					// games keep the highest score and add up the berries. Scores 5, 8, 3 with
					// berries 1, 2, 0 give a best of 8 and a total of 3.
					highestScoreThisRecording = currentScore;
                    totalCurrencyEarntThisRecording = currentCurrencyEarnt;
				}
				else if (gamesThisRecording > 1)
				{
					if (currentScore > highestScoreThisRecording)
					{
						highestScoreThisRecording = currentScore;
                    }

                    totalCurrencyEarntThisRecording += currentCurrencyEarnt;
				}
				
				recordIconBlinkTimer = recordIconBlinkInterval;
                recordIconBlinkState = false;
			}
			else
			{
				Helpers.ShowItem(gameOverRecordButtonIconOff);
                Helpers.ShowItem(gameOverRecordButtonIconTextOff);
                Helpers.HideItem(gameOverRecordButtonIconOn);
                Helpers.HideItem(gameOverRecordButtonIconTextOn);
                Helpers.HideItem(gameOverRecordIndicatorBG);
                Helpers.HideItem(gameOverRecordIndicatorFG);
			}
		}
		else
		{
			// Hide record button if not supported, and draw center the other two
			Helpers.HideItem(gameOverRecordButton);
			
			// Centres the two remaining buttons symmetrically about x 0. With the menu button at x
			// 30 and replay at x -10 the average is 10, so menu moves to 10 and replay to -10.
			Vector3 menuButtonPos = gameOverMenuButton.transform.localPosition;
			Vector3 replayButtonPos = gameOverReplayButton.transform.localPosition;
			float avgXAxis = (menuButtonPos.x + replayButtonPos.x) / 2.0f;
			
			menuButtonPos = new Vector3(avgXAxis, menuButtonPos.y, menuButtonPos.z);
			replayButtonPos = new Vector3(-avgXAxis, replayButtonPos.y, replayButtonPos.z);

			gameOverMenuButton.transform.localPosition = menuButtonPos;
			gameOverReplayButton.transform.localPosition = replayButtonPos;
		}
    }

    // either way, once this function is called, the play has already clicked the rate game button, or skipped the rate menu. no more popup automatically shows
    private void TryOfferToRateGame()
    {
        // Reset first so it reflects this game only. The has-rated flag is set when the alert is
        // shown, before the player answers, so the offer does not appear again while that flag
        // stays set.
        showingRateOffer = false;

        // All conditions must hold: the server switch is on, the game is not yet rated, there are
        // more than rate_minGamesBeforePopup plays, a new best was just set, the device is online,
        // and no recording is running.
        if (rate_incentivizedRateEnabled  // enabled by server parameter
            && !GameData.GetHasRatedGame()  // player hasnt already rated
            && GameData.GetNumberOfTimesPlayed() > rate_minGamesBeforePopup  // this is their number of times played, minus current game just finished
            && GameData.JustBeatBestScore  // player just achieved a best score
            && Helpers.HasInternetConnection() // has internet connection
            && VideoSharingManager.IsNotRecordingNow
            )
        {
            showingRateOffer = true;

            // set has rated flag, so that player cant receive repeated rewards
            GameData.SetHasRatedGame();

            // display alert
            string alertPopupMessage = string.Format(
                "To earn {0} FREE berries, rate the app on the app store then return",
                StrawberryCountDataStore.GetRateRewardStrawberriesAmmount());

            EtceteraAndroid.showAlert("RATE APP", alertPopupMessage, buttonTextRateApp, "No thanks");
        }
    }
	
	/// <summary>
	/// Routes alert buttons by their label text. Rating opens the store page and grants the reward
	/// at once; discard stops the recording, share stops and shares it, and return resumes it.
	/// Other labels such as "No thanks", "Done" and "OK" match no case and do nothing.
	/// </summary>
	void HandleAlertButtonClickedEvent(string buttonText)
	{
        switch (buttonText)
        {
            case buttonTextRateApp:

                // user wants to rate the app
                // open url of store page
                // reward with strawberries
                Application.OpenURL(rateGameUrl);
                StrawberryCountDataStore.ApplyRateRewardStrawberries();
                Helpers.ShowPopup("THANKS", string.Format("{0} berries added!",StrawberryCountDataStore.GetRateRewardStrawberriesAmmount()), new string[1] {"Done"});
                strawberryCount3DText.GetComponent<TextMesh>().text = "" + StrawberryCountDataStore.GetStrawberryCount();

                break;

            case buttonTextNoInternetDiscardRecording:
                StopVideoRecording();
                break;

            case buttonTextZeroGamesShareRecording:
                StopAndShareVideoRecording();
                break;

            case buttonTextContinueRecording:
                VideoSharingManager.ResumeRecording();
                break;
        }
	}

    /// <summary>
    /// Two phases. Until fallen, the player turns toward -90 degrees in proportion to fallTimer /
    /// 0.3 s, so at 0.15 s the z angle is -45. After that it bobs by cos(3t) * 0.09 per frame and
    /// rocks by cos(t * randomInterval) * 0.3 degrees. In both phases the position lerps toward
    /// finishDrownPos at 5 * deltaTime.
    /// </summary>
    void UpdateDrowning()
    {
        if (fallen)
        {
            float yPos = transform.position.y;
            float xPos = transform.position.x;

            yPos += Mathf.Cos(Time.time * 3.0f) * magnitude;
            transform.position = new Vector3(xPos, yPos, transform.position.z);

            float newZ = transform.rotation.eulerAngles.z;
            newZ += Mathf.Cos(Time.time * randomInterval) * 0.3f;
            transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, newZ);
        }
        else
        {
            fallTimer += Time.deltaTime;
            if (fallTimer >= fallTime)
            {
                fallTimer = fallTime;
                fallen = true;
            }
            float normaliseFallTimer = fallTimer / fallTime;
            transform.localEulerAngles = finishDrownRotation * normaliseFallTimer;
        }
        transform.position = Vector3.Lerp(transform.position, finishDrownPos, 5.0f * Time.deltaTime);

        // The menu appears after 1 s, or sooner while the mouse or a touch is held.
        // ShowGameOverMenu switches the mode, which stops this counting.
        if (currentGameMode != GameMode.GAME_OVER_MENU)
        {
            drownTimer += Time.deltaTime;
            if (drownTimer > drownDelay)
            {
                drownTimer = 0.0f;
                ShowGameOverMenu();
            }
            else if (Input.GetMouseButton(0))
            {
                ShowGameOverMenu();
            }
        }

    }

    /// <summary>
    /// Only colliders tagged "Water" start drowning; any other trigger contact is ignored.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Water")
        {
            OnDrownStart();
        }
    }

    /// <summary>
    /// Adds one berry to the store right away, updates the count text and starts the rising effect;
    /// the run's own berry count is raised by the caller.
    /// </summary>
    void ShowStrawberry()
    {
        if (GameData.soundEnabled)
        {
            soundCollect.GetComponent<AudioSource>().Play();
        }
        StrawberryCountDataStore.AddStrawberry();
        strawberryCount3DText.GetComponent<TextMesh>().text = "" + StrawberryCountDataStore.GetStrawberryCount();
        showingStrawberry = true;
    }

    /// <summary>
    /// Each frame the berry rises by 50 * deltaTime, and its alpha is (1 - elapsed) / 1, so 0.75 at
    /// 0.25 s. Past 1 s the berry is hidden and the timer reset for the next one.
    /// </summary>
    void UpdateStrawberry()
    {
        strawberryMaster.transform.Translate(0.0f, strawberryRiseVelocity * Time.deltaTime, 0.0f);
        float newOpacity = (strawberryDelay - strawberryTimer) / strawberryDelay;
        strawberryMaster.GetComponent<Renderer>().material.color = new Color(1.0f, 1.0f, 1.0f, newOpacity);
        strawberryTimer += Time.deltaTime;
        if (strawberryTimer > strawberryDelay)
        {
            strawberryTimer = 0.0f;
            showingStrawberry = false;
            Helpers.HideItem(strawberryMaster);
        }
    }
	
    /// <summary>
    /// Public screen switches; each goes through ChangeMenuTo and its same-screen check.
    /// </summary>
    public void ShowMainMenu()
    {
        ChangeMenuTo(GameMode.MENU);
    }

    public void ShowCharacterShop()
    {
        ChangeMenuTo(GameMode.SHOP_CHARACTER);
    }
	
	public void ShowPackShop()
	{
		ChangeMenuTo(GameMode.SHOP_PACK);
	}
	
	// handles the camera position move and sets the new gamestate for the app to correctly update on the next update
    void ChangeMenuTo(GameMode newMenu)
    {
        if (newMenu == currentGameMode)
        {
            Debug.LogError(String.Format("GAMEPLAY: Attempt to go from the {0} to the {0}(to change menu to the SAME menu) - aborting menu change", currentGameMode.ToString() ));
            return;
        }
        switch (newMenu)
        {
            // return to main menu and refresh the displayed hero
            case GameMode.MENU:
                Camera.main.transform.position = mainMenuPosition;
                DisplayCurrentHero();
                break;

            // go to the character shop
            case GameMode.SHOP_CHARACTER:
                theShop.RefreshStrawberryCount();
                Camera.main.transform.position = charShopPosition;
                break;

            // go to the pack shop (buy straws menu)
			case GameMode.SHOP_PACK:
                theShopBuyPack.RefreshStrawberryCount();
                Camera.main.transform.position = packShopPosition;
				break;
                
        }

        // For any mode other than the three screens, only the state changes and the camera stays
        // put.
        currentGameMode = newMenu;
    }
	
	/// <summary>
	/// Coroutine: waits for the end of the frame so the screenshot holds a fully rendered frame,
	/// hides the banner around the capture, then sets finishedCapture for UpdateGameOverMenu to
	/// post.
	/// </summary>
	IEnumerator CaptureScreen()
    {
		yield return new WaitForEndOfFrame();
		
		AdManager.HideBanner();
		
        // Capture screen
        texCaptureScreen = ScreenCapture.Capture();

        // Mark capture as done
        capturedOnceAlready = true;
        finishedCapture = true;

		AdManager.ShowBanner();
    }
	
	/// <summary>
	/// On resuming from the background it restores full audio volume and normal time; the pause
	/// itself changes nothing here.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus == false)
		{
			// Returned from being minimised
			AudioListener.volume = 1.0f;
			Time.timeScale = 1.0f;
		}
	}


    /// <summary>
    /// Callback handed to ShowVideoForReward. The event is logged before the reward, so BERRY_COUNT
    /// holds the count from before it. It then pays the reward, swaps the earn button for its
    /// pressed version with the amount text, and resumes a recording paused for the video. Last, it
    /// refreshes the banner and starts the reward particles.
    /// </summary>
    public void RewardForVideo()
    {
        // log app event
        string eventName = "WATCHED_VIDEO";
        Dictionary<string, string> eventParameters = new Dictionary<string, string>();
        eventParameters.Add("TIMES_PLAYED", Helpers.GetTextRangeFromNumeric(GameData.GetNumberOfTimesPlayed()));
        eventParameters.Add("BEST_SCORE", Helpers.GetTextRangeFromNumeric(GameData.GetBestScore()));
        eventParameters.Add("BERRY_COUNT", Helpers.GetTextRangeFromNumeric(StrawberryCountDataStore.GetStrawberryCount()));
        Helpers.RegisterAppEventWithParameters(eventName, eventParameters);

        // reward for video
        StrawberryCountDataStore.ApplyVideoRewardStrawberries();
        strawberryCount3DText.GetComponent<TextMesh>().text = "" + StrawberryCountDataStore.GetStrawberryCount();
        Helpers.HideItem(gameOverEarnVCButton);
        Helpers.ShowItem(gameOverEarnVCButtonPressed);
        gameOverEarntAmmountText.GetComponent<TextMesh>().text = string.Format(earntForVideoRewardFormat,
            StrawberryCountDataStore.GetVideoRewardStrawberryCount());

        if (VideoSharingManager.HasPausedRecording)
        {
            VideoSharingManager.ResumeRecording();
        }

        // refresh ad banner
        AdManager.RefreshBanner();

        if (GameData.soundEnabled)
        {
            soundVideoReward.GetComponent<AudioSource>().Play();
        }

        gameOverEarnVCRewardEmitter.emit = true;
    }
    
    /// <summary>
    /// Toggles the state of video recording between record and stop record, also shares if proper.
    /// </summary>
    void ToggleVideoRecording()
    {
		if (VideoSharingManager.IsRecordingNow)
		{
			// check if internet is available
			if (Helpers.HasInternetConnection())
			{
				// is internet available?
                if (gamesThisRecording == 0)
                {
                    // Ask for clarification on the player, if they wanted to share a zero score recoridng
                    VideoSharingManager.PauseRecording();
                    // A recording with no games started is paused first; the two labels match
                    // cases in HandleAlertButtonClickedEvent that share it or resume it.
                    string popupMessage = "Are you sure you want to share your recording of zero games?";
                    Helpers.ShowPopup(null, popupMessage, new string[2] {buttonTextZeroGamesShareRecording , buttonTextContinueRecording});
                }
                else
                {
                    StopAndShareVideoRecording();
                }
			} else {
				// no internet is available
				VideoSharingManager.PauseRecording();
				// Offline while recording: the recording is paused, and the labels lead to
				// discarding it or resuming it.
				Helpers.ShowPopup("INTERNET REQUIRED", "Internet required to share recordings online. Discard recording or return and reconnect internet", new string[2] {buttonTextNoInternetDiscardRecording , buttonTextContinueRecording});
			}
		}
		else
		{
			if (Helpers.HasInternetConnection())
			{
				// start record first
				StartVideoRecording();
			}
			else
			{
				// if no internet available, ask for it too in an alert box
				Helpers.ShowPopup("INTERNET REQUIRED", "You need internet to share your recordings online", new string[1]{"OK"});
			}
		}
	}
	
	/// <summary>
	/// Starts the video recording and sets the graphics for that.
	/// </summary>
	void StartVideoRecording()
	{
		VideoSharingManager.StartRecording();
		
		// turn off other icon and show record icon with its text
		Helpers.ShowItem(gameOverRecordIndicatorBG);
		Helpers.ShowItem(gameOverRecordIndicatorFG);
		Helpers.ShowItem(gameOverRecordButtonIconOn);
		Helpers.ShowItem(gameOverRecordButtonIconTextOn);
		Helpers.HideItem(gameOverRecordButtonIconOff);
		Helpers.HideItem(gameOverRecordButtonIconTextOff);
		
		// Cleared here, so the next StartNewGame counts as game 1 of this recording.
		gamesThisRecording = 0;
		recordIconBlinkTimer = recordIconBlinkInterval;
	}
	
	/// <summary>
	/// Stops the video recording and sets the graphics for that.
	/// </summary>
	void StopVideoRecording()
    {
        HideRecordingButton();
        VideoSharingManager.StopRecording();

    }
	
	/// <summary>
	/// Stops the video recording, sets the graphics for that and shares it with score meta data.
	/// </summary>
	void StopAndShareVideoRecording()
	{

        // Picks the stats attached to the shared video. Zero games gives 0 and 0, and one game
        // uses this run's score and berries. More games use the highest score and total berries
        // kept by ShowGameOverMenu, so scores 5, 8, 3 with berries 1, 2, 0 give 8 and 3.
        HideRecordingButton();
        Dictionary<string, object> metaData = new Dictionary<string, object>();

        // define score and currency values
        int score = 0;
        int pointsEarnt = 0;
        if (gamesThisRecording == 1)
        {
            score = currentScore;
            pointsEarnt = currentCurrencyEarnt;
        }
        else if (gamesThisRecording > 1)
        {
            score = highestScoreThisRecording;
            pointsEarnt = totalCurrencyEarntThisRecording;
        }


		// set meta data now
		metaData.Add("score", score);
		metaData.Add("currencyEarnt", pointsEarnt);

        // attempt to stop the record and save meta
        VideoSharingManager.StopRecordingSetMetaDataAndShare(metaData);
        
    }

    /// <summary>
    /// Switches the record button to its not-recording look: it hides the spinning indicator and
    /// the on icon and text, and shows the off icon and text.
    /// </summary>
    private void HideRecordingButton()
    {
        Helpers.HideItem(gameOverRecordIndicatorBG);
        Helpers.HideItem(gameOverRecordIndicatorFG);
        Helpers.HideItem(gameOverRecordButtonIconOn);
        Helpers.HideItem(gameOverRecordButtonIconTextOn);
        Helpers.ShowItem(gameOverRecordButtonIconOff);
        Helpers.ShowItem(gameOverRecordButtonIconTextOff);
	}
    /// <summary>
    /// Updates both shops' berry displays from the stored count.
    /// </summary>
    public void RefreshStrawberryAccountInStores()
    {
        theShop.RefreshStrawberryCount();
        theShopBuyPack.RefreshStrawberryCount();
    }
}
