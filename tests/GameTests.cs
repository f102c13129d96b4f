/*
 * Drives the game through Program.Command as a player would, then checks screens, labels,
 * settings, sounds, forces and the console output. The engine objects, PlayerPrefs and console are
 * static and shared between tests. That works because xUnit runs the tests of one class one at a
 * time, and each constructor rebuilds the scene. Calling Program.Start again inside a test acts as
 * a relaunch: the scene is rebuilt, but the in-memory settings carry over.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Each test starts the game from cleared saved settings and plays it through the start's own commands.
public class GameTests
{
	/// <summary>
	/// Receives everything written to the console, including the stub's prints such as
	/// "interstitial shown", "the game quits" and the share dialog.
	/// </summary>
	readonly StringWriter output = new StringWriter();
	GameManagerScript manager;
	/// <summary>
	/// Read anew on each use, because a relaunch replaces manager and with it the GamePlay object.
	/// </summary>
	GamePlayManager play => manager.GamePlay.GetComponent<GamePlayManager>();
	GameObject player => play.Player;
	string Moves => manager.LabelPendingMove.GetComponent<UILabel>().text;
	/// <summary>
	/// Zero-based index of the first level whose own flag is on, or -1 if none is, so level n shows
	/// as n-1.
	/// </summary>
	int ActiveLevel => Array.FindIndex(play.Levels, l => l.activeSelf);

	/// <summary>
	/// Names of the screens whose own active flag is on, in this fixed order and joined by commas,
	/// so one string covers which screens are shown.
	/// </summary>
	string Shown => string.Join(",", new[] { manager.Dashboard, manager.GamePlay, manager.GamePlay_UI, manager.PauseMenu, manager.Setting,
		manager.Store, manager.LevelSelection, manager.LevelFailed, manager.HowToPlay }.Where(s => s.activeSelf).Select(s => s.name));

	public GameTests()
	{
		Console.SetOut(output);
		PlayerPrefs.DeleteAll();
		manager = Program.Start();
	}

	/// <summary>
	/// Each command runs at least one frame and prints the state. Command catches and prints
	/// exceptions, so a failing message shows up in the asserts, not as a thrown error.
	/// </summary>
	void Do(params string[] commands)
	{
		foreach (var command in commands) Program.Command(command);
	}

	/// <summary>
	/// The level number is sent as an object name, so LevelButtonClicked gets the level button
	/// named that number. That button can be found only while LevelSelection is shown.
	/// </summary>
	void PlayLevel(int level) => Do("GameManager btnPlayClicked", "GameManager LevelButtonClicked " + level);

	[Fact]
	public void FirstStartSavesDefaultsAndShowsTheDashboard()
	{
		// With cleared settings, the first start writes these defaults.
		foreach (var (key, value) in new[] { ("SoundOnOff", 1), ("MusicOnOff", 1), ("UnlockedLevel", 1), ("TotalMovePerLevel", 100) })
			Assert.Equal(value, PlayerPrefs.GetInt(key));
		Assert.Equal("sound_on", manager.SoundButton_gamePlay.normalSprite);
		Assert.Equal("music_on", manager.MusicButton.normalSprite);
		Assert.True(manager.gameBackgroundMusic_2.isPlaying);
		Assert.Equal("Dashboard", Shown);
		Assert.True(manager.LevelButtons[0].isEnabled);
		Assert.False(manager.LevelButtons[1].isEnabled);
		// The stub marks an interstitial ready as soon as one is requested, so this shows a
		// request was made at start.
		Assert.True(AdMobAndroid.isInterstitalReady());
		PlayLevel(1);
		Assert.Equal(3, PlayerPrefs.GetInt(KeyConstant.KeyPower1));
	}

	[Fact]
	public void LaterStartReadsSoundAndMusicSavedOff()
	{
		// The toggles change the in-memory settings, which survive the relaunch on the next line,
		// so the new scene starts with both off.
		Do("GameManager btnSoundOnOff", "GameManager btnMusicOnOff");
		manager = Program.Start();
		Assert.Equal("Off", manager.SoundLabel.text);
		Assert.Equal("sound_off", manager.SoundButton.normalSprite);
		Assert.Equal("Off", manager.MusicLabel.text);
		Assert.Equal("music_off", manager.MusicImage_gamePlay.spriteName);
		Assert.False(manager.gameBackgroundMusic_2.isPlaying);
	}

	[Fact]
	public void MenusShowOneScreenAtATime()
	{
		// Set to a stray value; after the walk through the menus it is back at TotalMovePerLevel,
		// 100.
		PlayerPrefs.SetInt("PendingMoves", 5);
		foreach (var (button, screen) in new[] { ("btnPlayClicked", "LevelSelection"), ("btnBack_levelSelection", "Dashboard"),
			("btnHowToPlayClicked", "HowToPlay"), ("btnBack_HowToPlay", "Dashboard"), ("btnLevelSelectionClicked", "LevelSelection"),
			("btnBack_levelSelection", "Dashboard"), ("btnStoreClicked", "Store"), ("btnBack_store", "Dashboard"),
			("btnSettingClicked", "Setting"), ("btnBack_setting", "Dashboard") })
		{
			Do("GameManager " + button);
			Assert.Equal(screen, Shown);
		}
		Assert.Equal(100, PlayerPrefs.GetInt("PendingMoves"));
		// Freezes time directly, as a pause would, to check that going to the dashboard restores
		// it.
		Time.timeScale = 0;
		Do("GameManager btnSettingClicked", "GameManager btnDashboardClicked");
		Assert.Equal("Dashboard", Shown);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void SoundOffMutesAndSilencesTheEffects()
	{
		PlayLevel(1);
		// The jump comes after sound is off, so the jump sound is muted and is not played at all.
		Do("GameManager btnSoundOnOff", "GamePlay Jump");
		Assert.Equal(0, PlayerPrefs.GetInt("SoundOnOff"));
		Assert.Equal("Off", manager.SoundLabel.text);
		Assert.Equal("sound_off", manager.SoundButton.normalSprite);
		Assert.Equal("sound_off", manager.SoundButton_gamePlay.normalSprite);
		Assert.All(Camera.main.GetComponent<SoundSetting>().sounds, s => Assert.True(s.mute));
		Assert.False(play.jumpSound.isPlaying);
		Do("GameManager btnSoundOnOff", "GamePlay Jump");
		Assert.Equal("On", manager.SoundLabel.text);
		Assert.Equal("sound_on", manager.SoundButton_gamePlay.normalSprite);
		Assert.False(play.jumpSound.mute);
		Assert.True(play.jumpSound.isPlaying);
	}

	[Fact]
	public void MusicOffStopsItAndOnStartsTheDashboardMusic()
	{
		Do("GameManager btnMusicOnOff");
		Assert.Equal(0, PlayerPrefs.GetInt("MusicOnOff"));
		Assert.Equal("Off", manager.MusicLabel.text);
		Assert.Equal("music_off", manager.MusicButton.normalSprite);
		Assert.Equal("music_off", manager.MusicButton_gamePlay.normalSprite);
		Assert.False(manager.gameBackgroundMusic_2.isPlaying);
		Do("GameManager btnMusicOnOff");
		Assert.Equal("On", manager.MusicLabel.text);
		Assert.Equal("music_on", manager.MusicButton_gamePlay.normalSprite);
		Assert.True(manager.gameBackgroundMusic_2.isPlaying);
		PlayLevel(1);
		Assert.True(manager.gameBackgroundMusic_1.isPlaying);
		Assert.False(manager.gameBackgroundMusic_2.isPlaying);
	}

	[Fact]
	public void OpenLevelStartsThatLevelAndLockedOneDoesNothing()
	{
		// Level 2 is still locked, so the click leaves level selection up and spawns no player.
		PlayLevel(2);
		Assert.Equal("LevelSelection", Shown);
		Assert.Null(player);
		PlayerPrefs.SetInt("UnlockedLevel", 2);
		PlayerPrefs.SetInt(KeyConstant.KeyPlayerStyle, 1);
		PlayLevel(2);
		Assert.Equal("Player1(Clone)", player.name);
		Assert.Same(manager.GamePlay.transform, player.transform.parent);
		Assert.Equal("GamePlay,GamePlay_UI", Shown);
		Assert.Equal(1, ActiveLevel);
		Assert.Equal("100 Moves", Moves);
		Assert.True(play.tutorial_1.gameObject.activeSelf);
		Assert.Equal(1, play.tutorial_1.GetInteger("State"));
		Do("GamePlay changeLevel", "GamePlay changeLevel", "GamePlay changeLevel");
		Assert.True(play.tutorial_3.gameObject.activeSelf);
		manager = Program.Start();
		PlayLevel(1);
		Do("GamePlay changeLevel");
		Assert.False(play.tutorial_1.gameObject.activeSelf);
	}

	[Fact]
	public void MoveButtonsPushAndCountMoves()
	{
		PlayLevel(1);
		Do("GamePlay Jump", "GamePlay RightMove", "GamePlay RightMove", "GamePlay LeftMove");
		// Forces add up in the stub's Rigidbody: jump (0,300), two right pushes +600, one left
		// push -300, giving (300,300). Four button moves take 100 down to 96.
		Assert.Equal(new Vector3(300, 300, 0), player.rigidbody.force);
		Assert.Equal("96 Moves", Moves);
		Assert.Equal(96, PlayerPrefs.GetInt("PendingMoves"));
		Assert.True(play.jumpSound.isPlaying);
	}

	[Fact]
	public void LastMoveFailsTheLevelAndShowsAnAd()
	{
		// With one move per level, the first move uses up the last one.
		PlayerPrefs.SetInt("TotalMovePerLevel", 1);
		PlayLevel(1);
		Do("GamePlay LeftMove");
		Assert.Equal("LevelFailed", Shown);
		Assert.Contains("interstitial shown", output.ToString());
	}

	[Fact]
	public void KeysPushWithoutCountingAndSlowPushesLessUntilTheNextLevel()
	{
		PlayLevel(1);
		Do("key Space");
		// A key push adds the same force as a button but does not count a move.
		Assert.Equal(new Vector3(0, 300, 0), player.rigidbody.force);
		Assert.Equal("100 Moves", Moves);
		Do("GamePlay makePlayerSlow", "key LeftArrow");
		// While slow, the left push adds only -200. After the level change, a right push adds the
		// full 300, so x goes from -200 to 100 with no reset between.
		Assert.Equal(new Vector3(-200, 300, 0), player.rigidbody.force);
		Do("GamePlay changeLevel", "key RightArrow");
		Assert.Equal(new Vector3(100, 300, 0), player.rigidbody.force);
	}

	[Fact]
	public void ThrowPowerUsesOneAndNothingHappensWithNoneLeft()
	{
		PlayerPrefs.SetInt(KeyConstant.KeyPower1, 0);
		PlayLevel(1);
		Do("GamePlay ThrowPower");
		// With no power left, no ball is cloned, so Find (which only sees active objects) returns
		// null.
		Assert.Null(GameObject.Find("PowerBall(Clone)"));
		Assert.False(play.powerThrowSound.isPlaying);
		PlayerPrefs.SetInt(KeyConstant.KeyPower1, 1);
		Do("GamePlay ThrowPower");
		Assert.Equal(0, PlayerPrefs.GetInt(KeyConstant.KeyPower1));
		Assert.True(play.powerThrowSound.isPlaying);
		// The ball is placed two units to the right of the player.
		Assert.Equal(player.transform.position + new Vector3(2, 0, 0), GameObject.Find("PowerBall(Clone)").transform.position);
	}

	[Fact]
	public void PowerUpsChangeThePlayerUntilTheLevelChanges()
	{
		PlayLevel(1);
		Do("PowerUp OnCollisionEnter");
		Assert.Equal(0.5f, player.transform.localScale.x);
		Assert.True(play.powerUpSound.isPlaying);
		var spark = GameObject.Find("spark");
		// Half a second is 16 frames of 1/32 s, enough for the spark to turn itself off again.
		Do("wait 0.5");
		Assert.False(spark.activeSelf);
		Do("GamePlay makePlayerColorfull", "GamePlay playRedTouchSound", "GamePlay playYellowTouchSound");
		Assert.Equal(1, player.GetComponent<Animator>().GetInteger("stateOfAnim"));
		Assert.True(play.redTouchSound.isPlaying && play.yellowTouchSound.isPlaying);
		// The player is moved away first, so the level change must put it back at the landing
		// box's x.
		player.transform.localPosition = new Vector3(7, 7, 0);
		Do("GamePlay changeLevel");
		Assert.Equal(1f, player.transform.localScale.x);
		Assert.Equal(0, player.GetComponent<Animator>().GetInteger("stateOfAnim"));
		Assert.Equal(new Vector3(play.LandingBox.transform.localPosition.x, 3.463594f, 0), player.transform.localPosition);
	}

	[Fact]
	public void PauseStopsTimeAndResumeBringsTheGameBack()
	{
		// Switching GamePlay on by hand already starts the game music, before any level is chosen.
		manager.GamePlay.SetActive(true);
		Assert.True(manager.gameBackgroundMusic_1.isPlaying);
		PlayLevel(1);
		Do("GameManager btnPauseMenuClicked");
		Assert.Equal("PauseMenu", Shown);
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("interstitial shown", output.ToString());
		// Set by hand so that resuming is seen to turn it back off.
		player.rigidbody.isKinematic = true;
		Do("GameManager btnResumeClicked");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal("GamePlay,GamePlay_UI", Shown);
		Assert.False(player.rigidbody.isKinematic);
	}

	[Fact]
	public void LevelsGoOnRestartAndWrapAroundAfterTheLast()
	{
		PlayLevel(1);
		Do("GamePlay Jump", "GamePlay changeLevel", "GamePlay changeLevel");
		// Two level changes from level 1 land on index 2 with a fresh move count.
		Assert.Equal(2, ActiveLevel);
		Assert.Equal("100 Moves", Moves);
		Assert.Equal(2, PlayerPrefs.GetInt("UnlockedLevel"));
		Do("GameManager restartLevel");
		Assert.Equal(2, ActiveLevel);
		Do("GamePlay startFromFirstLevel");
		Assert.Equal(0, ActiveLevel);
		PlayerPrefs.SetInt("UnlockedLevel", Scene.LevelCount);
		PlayLevel(Scene.LevelCount);
		Assert.Equal(Scene.LevelCount - 1, ActiveLevel);
		// The level after the last one wraps to the first.
		Do("GamePlay changeLevel");
		Assert.Equal(0, ActiveLevel);
		Do("GameManager showLevelFailed");
		Assert.Equal("LevelFailed", Shown);
	}

	[Fact]
	public void CoinIsCollectedOnceAndNotByPower()
	{
		PlayLevel(1);
		var points = GameObject.Find("Coins").transform;
		// Each of the three points holds one coin clone as its first child.
		Assert.All(Enumerable.Range(0, points.childCount), i => Assert.Equal("Coin(Clone)", points.GetChild(i).GetChild(0).gameObject.name));
		// A coin touched by the power ball adds nothing, so the coin total is never even written.
		Do("GamePlay ThrowPower", "Coin(Clone) OnTriggerEnter PowerBall(Clone)");
		Assert.False(PlayerPrefs.HasKey(KeyConstant.KeyTotalCoins));
		var coin = points.GetChild(0).GetChild(0).gameObject;
		// Touching the same coin twice with the player counts one coin and leaves its point empty.
		coin.SendMessage("OnTriggerEnter", player);
		coin.SendMessage("OnTriggerEnter", player);
		Assert.Equal(1, PlayerPrefs.GetInt(KeyConstant.KeyTotalCoins));
		Assert.Equal(0, points.GetChild(0).childCount);
	}

	[Fact]
	public void UnpaidPurchaseFailsAndSucceededOneAddsCoinsWhileTheStoreIsOpen()
	{
		PlayerPrefs.SetInt(KeyConstant.KeyTotalCoins, 5);
		Do("GameManager btnStoreClicked");
		var coins = manager.Store.GetComponent<StoreScript>().totalCoinsLabel;
		var response = manager.Store.GetComponent<InAppScript>().inappResponseText;
		Assert.Equal("5", coins.text);
		// The stub's billing always fails at once, and the response label shows the event name and
		// the product id.
		Do("GameManager Buy_Item1Clicked");
		Assert.StartsWith("purchaseFailedEvent: ", response.text);
		Do("Store PurchaseCoins1000");
		// The product id is taken from the failure text and fed back as a success through the
		// stub's internal hook.
		var product = response.text.Substring("purchaseFailedEvent: ".Length);
		Assert.Equal(5, PlayerPrefs.GetInt(KeyConstant.KeyTotalCoins));
		IABAndroidManager.purchaseSucceeded(product);
		// While the store is open, a success adds 1000 coins to the 5 and refreshes the label.
		Assert.Equal(1005, PlayerPrefs.GetInt(KeyConstant.KeyTotalCoins));
		Assert.Equal("1005", coins.text);
		Do("GameManager btnBack_store");
		// After leaving the store, the same success adds nothing.
		IABAndroidManager.purchaseSucceeded(product);
		Assert.Equal(1005, PlayerPrefs.GetInt(KeyConstant.KeyTotalCoins));
	}

	[Fact]
	public void ShareHandsOnTheLinkAndRateOpensIt()
	{
		Do("GameManager Facebook", "GameManager btnRateUsClicked");
		// Pulls the link parameter out of the stub's share-dialog print, so the rate button can be
		// checked to open that same link.
		var link = Regex.Match(output.ToString(), "share dialog: link=(\\S+),").Groups[1].Value;
		Assert.StartsWith("http", link);
		Assert.Contains("open URL: " + link, output.ToString());
	}

	[Fact]
	public void EscapeQuitsOnlyFromTheDashboard()
	{
		// Escape on level selection does not quit; the same key on the dashboard does.
		Do("GameManager btnPlayClicked", "key Escape");
		Assert.DoesNotContain("the game quits", output.ToString());
		Do("GameManager btnBack_levelSelection", "key Escape");
		Assert.Contains("the game quits", output.ToString());
	}

	[Fact]
	public void ThrownPowerBallDestroysItselfAfterTwoSeconds()
	{
		PlayLevel(1);
		// Wait 1.9 runs 61 frames of 1/32 s (1.906 s), and wait 0.2 runs 7 more (0.219 s), so just
		// over two seconds have passed by the second check.
		Do("GamePlay ThrowPower", "wait 1.9");
		Assert.NotNull(GameObject.Find("PowerBall(Clone)"));
		Do("wait 0.2");
		Assert.Null(GameObject.Find("PowerBall(Clone)"));
	}

	[Fact]
	public void ViewportCameraFollowsItsCorners()
	{
		// The expected rect follows from the corner positions traced in Scene.Build, and the size
		// is checked as the script leaves it.
		var camera = GameObject.Find("ViewportCamera").GetComponent<Camera>();
		Assert.Equal(0.2, camera.rect.x, 4);
		Assert.Equal(0.2, camera.rect.y, 4);
		Assert.Equal(0.6, camera.rect.width, 4);
		Assert.Equal(0.6, camera.rect.height, 4);
		Assert.Equal(0.6, camera.orthographicSize, 4);
	}
}
