// Builds the scene that the scripts expect, as the editor would: objects by name, their components, the public fields wired.
// Art is none: every object is blank.
using UnityEngine;

public static class Scene
{
	/// <summary>
	/// Count of level objects under GamePlay and of level buttons. The tests use it to reach the
	/// last level, so both arrays must keep this length.
	/// </summary>
	public const int LevelCount = 6;

	/// <summary>
	/// The parent is set before SetActive, so an object made active under an inactive root stays
	/// inactive in the hierarchy. Its components wake only when that root is switched on.
	/// </summary>
	static GameObject Make(string name, GameObject parent, bool active = true)
	{
		var g = new GameObject(name);
		if (parent != null) g.transform.parent = parent.transform;
		g.SetActive(active);
		return g;
	}

	/// <summary>
	/// The component goes onto an object that already exists. Under an active object, the stub
	/// would send Awake and OnEnable at once, which is why every root starts out inactive.
	/// </summary>
	static T Add<T>(string name, GameObject parent, bool active = true) where T : Component, new() => Make(name, parent, active).AddComponent<T>();

	static UIButton Button(string name, GameObject parent, out UISprite sprite)
	{
		var button = Add<UIButton>(name, parent);
		sprite = button.gameObject.AddComponent<UISprite>();
		return button;
	}

	/// <summary>
	/// Engine.Reset first takes down any earlier scene. A second Build therefore gives a fresh
	/// scene, while the settings stay in memory.
	/// </summary>
	public static GameManagerScript Build()
	{
		Engine.Reset();
		// The prefab root is never activated, so the templates' scripts never run. The templates
		// themselves are active, so a clone made at the root comes up active.
		var prefabs = Make("Prefabs", null, false);
		var styles = new GameObject[3];
		for (int i = 0; i < styles.Length; i++)
		{
			styles[i] = Make("Player" + i, prefabs);
			styles[i].AddComponent<Rigidbody>();
			styles[i].AddComponent<Collider>();
			styles[i].AddComponent<Animator>();
			styles[i].AddComponent<PlayerScript>();
		}
		var powerBall = Make("PowerBall", prefabs);
		powerBall.tag = KeyConstant.TagPower;
		powerBall.AddComponent<Rigidbody>();
		powerBall.AddComponent<Collider>();
		powerBall.AddComponent<AutoDestroy>();
		var coin = Make("Coin", prefabs);
		coin.tag = KeyConstant.TagCoin;
		coin.AddComponent<Collider>();
		coin.AddComponent<CoinScript>();

		// Tagged MainCamera so that Camera.main finds it once it is active. The tests reach the
		// effect sounds through the SoundSetting here.
		var mainCamera = Make("MainCamera", null, false);
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera>();
		var soundSetting = mainCamera.AddComponent<SoundSetting>();

		var ui = Make("UIRoot", null, false);
		var managerObject = Make("GameManager", null, false);
		var manager = managerObject.AddComponent<GameManagerScript>();
		manager.NGUIObject = ui;
		manager.Dashboard = Make("Dashboard", ui);
		manager.HowToPlay = Make("HowToPlay", ui, false);
		manager.PauseMenu = Make("PauseMenu", ui, false);
		manager.LevelFailed = Make("LevelFailed", ui, false);
		manager.LevelCompleted = Make("LevelCompleted", ui, false);
		manager.Setting = Make("Setting", ui, false);
		manager.SoundLabel = Add<UILabel>("SoundLabel", manager.Setting);
		manager.SoundLabel.text = "On";
		manager.MusicLabel = Add<UILabel>("MusicLabel", manager.Setting);
		manager.SoundButton = Button("SoundButton", manager.Setting, out manager.SoundImage);
		manager.MusicButton = Button("MusicButton", manager.Setting, out manager.MusicImage);
		manager.GamePlay_UI = Make("GamePlay_UI", ui, false);
		manager.LabelPendingMove = Add<UILabel>("Moves", manager.GamePlay_UI).gameObject;
		manager.SoundButton_gamePlay = Button("SoundButton_gamePlay", manager.GamePlay_UI, out manager.SoundImage_gamePlay);
		manager.MusicButton_gamePlay = Button("MusicButton_gamePlay", manager.GamePlay_UI, out manager.MusicImage_gamePlay);
		manager.LevelSelection = Make("LevelSelection", ui, false);
		manager.GridObject = Make("Grid", manager.LevelSelection);
		manager.LevelButtons = new UIButton[LevelCount];
		// Buttons are named 1 to 6, so index i holds the button for level i+1. A command can name
		// a level button by its number.
		for (int i = 0; i < LevelCount; i++) manager.LevelButtons[i] = Add<UIButton>((i + 1).ToString(), manager.GridObject);
		manager.Store = Make("Store", ui, false);
		manager.Store.AddComponent<InAppScript>().inappResponseText = Add<UILabel>("InAppResponse", manager.Store);
		manager.Store.AddComponent<StoreScript>().totalCoinsLabel = Add<UILabel>("TotalCoins", manager.Store);
		manager.gameBackgroundMusic_1 = Add<AudioSource>("GameMusic", managerObject);
		manager.gameBackgroundMusic_2 = Add<AudioSource>("DashboardMusic", managerObject);
		manager.PlayerStyles = styles;

		// GamePlay is not among the roots switched on at the end. It stays inactive until
		// something activates it.
		var play = manager.GamePlay = Make("GamePlay", null, false);
		var playManager = play.AddComponent<GamePlayManager>();
		playManager.managerScript = manager;
		playManager.PowerBall = powerBall;
		playManager.LandingBox = Make("LandingBox", play);
		playManager.LandingBox.transform.localPosition = new Vector3(-5, 0, 0);
		playManager.tutorial_1 = Add<Animator>("Tutorial1", manager.GamePlay_UI, false);
		playManager.tutorial_2 = Add<Animator>("Tutorial2", manager.GamePlay_UI, false);
		playManager.tutorial_3 = Add<Animator>("Tutorial3", manager.GamePlay_UI, false);
		// The same five AudioSources go to GamePlayManager and to SoundSetting. Muting through
		// SoundSetting therefore silences the sources that the play manager plays.
		soundSetting.sounds = new[] {
			playManager.jumpSound = Add<AudioSource>("JumpSound", play),
			playManager.redTouchSound = Add<AudioSource>("RedTouchSound", play),
			playManager.powerUpSound = Add<AudioSource>("PowerUpSound", play),
			playManager.yellowTouchSound = Add<AudioSource>("YellowTouchSound", play),
			playManager.powerThrowSound = Add<AudioSource>("PowerThrowSound", play),
		};
		playManager.Levels = new GameObject[LevelCount];
		for (int i = 0; i < LevelCount; i++) playManager.Levels[i] = Make("Level" + (i + 1), play, false);

		// Only level 1 gets coins and the power-up. The three coin points sit at local x 2, 4 and
		// 6, y 2.
		var coins = Add<CoinGenerator>("Coins", playManager.Levels[0]);
		coins.coinsPrefb = coin;
		for (int i = 1; i <= 3; i++) Make("Point" + i, coins.gameObject).transform.localPosition = new Vector3(i * 2, 2, 0);
		var powerUp = Add<BeingSmall>("PowerUp", playManager.Levels[0]);
		powerUp.gamePlayerManger = playManager;
		powerUp.gameObject.AddComponent<Collider>();
		Make("spark", powerUp.gameObject, false);

		var viewport = Make("ViewportCamera", null, false);
		viewport.AddComponent<Camera>();
		var uiViewport = viewport.AddComponent<UIViewport>();
		// Traced through the stub's WorldToScreenPoint, with the main camera at the origin (size
		// 5, 800x480 screen, half width 8.333): top-left maps to (160, 384) and bottom-right to
		// (640, 96). That is 0.2 to 0.8 of each side, the rect the viewport test expects.
		uiViewport.topLeft = Make("TopLeft", viewport).transform;
		uiViewport.topLeft.position = new Vector3(-5, 3, 0);
		uiViewport.bottomRight = Make("BottomRight", viewport).transform;
		uiViewport.bottomRight.position = new Vector3(5, -3, 0);

		// This order sends Awake and OnEnable to each root's components in turn, so the main
		// camera is live before the manager and viewport wake. Start waits for the first
		// Engine.Frame.
		foreach (var root in new[] { mainCamera, ui, managerObject, viewport }) root.SetActive(true);
		return manager;
	}
}
