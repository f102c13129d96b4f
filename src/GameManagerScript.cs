/*
 * Drives the menu flow. Awake starts the ad, share and billing plugins and matches the sound and
 * music buttons to saved settings. Start seeds defaults and shows the dashboard, and the public
 * button handlers swap the active panel, usually after hideAll. Progress and settings live in
 * PlayerPrefs under keys such as UnlockedLevel, PendingMoves and TotalMovePerLevel, which
 * GamePlayManager also reads. Choosing a level builds a fresh player, hands it to GamePlayManager
 * and lets that manager load the level. Pausing and failing wait for an interstitial ad to be
 * ready and then show it.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManagerScript : MonoBehaviour
{
	public GameObject NGUIObject;
	
	public GameObject Dashboard;
	public GameObject GamePlay;
	public GameObject PauseMenu;
	public GameObject Setting;
	public GameObject Store;
	public GameObject GamePlay_UI;
	public GameObject LevelSelection;
	public GameObject LevelFailed;
	public GameObject HowToPlay;
	public GameObject LevelCompleted;
	public GameObject LabelPendingMove;
	
	public GameObject GridObject;
	public GameObject LevelButton;
	public UIButton[] LevelButtons;
	
	public UILabel SoundLabel;
	public UILabel MusicLabel;
	
	public UISprite SoundImage;
	public UISprite SoundImage_gamePlay;
	public UISprite MusicImage;
	public UISprite MusicImage_gamePlay;
	
	public UIButton SoundButton;
	public UIButton SoundButton_gamePlay;

	public UIButton MusicButton;
	public UIButton MusicButton_gamePlay;

	public AudioSource gameBackgroundMusic_1;
	public AudioSource gameBackgroundMusic_2;
	
	/// <summary>
	/// Player prefabs indexed by the saved style value; PlayerInitialise only picks indexes 0 to 2.
	/// </summary>
	public 	GameObject[] PlayerStyles;
private string AdMobKey = "ca-app-pub-0000000000000000/0000000000";
	void Awake ()
	{
		Debug.Log ("Unity Android Code :");
				AdMobAndroid.init ("pub-0000000000000000");
				FacebookAndroid.init (true);

				string key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
				IABAndroid.init (key);	

		// With no saved sound setting, sound and music are both switched on and saved as 1.
		// Otherwise the sound buttons follow the saved value, where anything but 1 counts as off.
		if (!PlayerPrefs.HasKey ("SoundOnOff")) {

						PlayerPrefs.SetInt ("SoundOnOff", 1);
						SoundButton.normalSprite="sound_on";
						SoundButton_gamePlay.normalSprite="sound_on";
						Camera.main.GetComponent<SoundSetting>().EnableSound();
						PlayerPrefs.SetInt ("MusicOnOff", 1);


				} else if (PlayerPrefs.HasKey ("SoundOnOff") && PlayerPrefs.GetInt ("SoundOnOff") == 1) {

						SoundLabel.text = "On";
						SoundButton.normalSprite="sound_on";
						SoundButton_gamePlay.normalSprite="sound_on";
						
				} else {
						SoundLabel.text = "Off";
						SoundButton.normalSprite="sound_off";
						SoundButton_gamePlay.normalSprite="sound_off";
				}
		
		// Music defaults to on. When on, the dashboard track starts here because the dashboard is
		// the first panel shown.
		if(!PlayerPrefs.HasKey("MusicOnOff")){
			PlayerPrefs.SetInt("MusicOnOff",1);
		}
		if(PlayerPrefs.GetInt("MusicOnOff")==1){
			MusicLabel.text="On";
			MusicImage.spriteName="music_on";
			MusicImage_gamePlay.spriteName="music_on";
			
			MusicButton.normalSprite="music_on";
			MusicButton_gamePlay.normalSprite="music_on";
			musicDashboardOn ();

		}else{
			MusicLabel.text="Off";
			MusicImage.spriteName="music_off";
			MusicImage_gamePlay.spriteName="music_off";
			
			MusicButton.normalSprite="music_off";
			MusicButton_gamePlay.normalSprite="music_off";
		}

	}
	
	
	/// <summary>
	/// Opens the share dialog with a fixed link, title, picture, caption and description.
	/// </summary>
	public void Facebook(){

		Debug.Log ("Facebook");
		Dictionary<string,object> facebookData = new Dictionary<string,object>() {
						{"link","https://play.google.com/store/apps/details?id=com.dralaren.boxgame"},
						{"name","Box Cube Game" },
						{"picture","http://goo.gl/a1B3Z6" },
						{"caption","Box Cube Game - Cube to Play" },
						{"description"," I love to play this game" } };

				FacebookAndroid.showFacebookShareDialog (facebookData);
				
		}

 
		/// <summary>
		/// Polls once per frame until the interstitial is loaded, then shows it. Because yield
		/// return null resumes on frames rather than scaled time, polling continues while the pause
		/// menu holds timeScale at 0.
		/// </summary>
		IEnumerator AdsReadyToDisplay ()
		{
				while (!AdMobAndroid.isInterstitalReady()) {
						yield return null;
				}
		
				AdMobAndroid.displayInterstital ();
		}


	
	void Start ()
	{
		// First-run defaults are level 1 unlocked and 100 moves per level; later runs keep the
		// saved values.
		if (!PlayerPrefs.HasKey("UnlockedLevel")) {
			PlayerPrefs.SetInt("UnlockedLevel",1);
			PlayerPrefs.Save();
		}
		
		if (!PlayerPrefs.HasKey("TotalMovePerLevel")) {
			PlayerPrefs.SetInt("TotalMovePerLevel",100);
			PlayerPrefs.Save();
		}

		hideAll();
		Dashboard.SetActive(true);
		disableLockedLevel();

		AdMobAndroid.requestInterstital (AdMobKey);
	}
	
	
	void Update ()
	{
		// Escape quits only from the dashboard. GetKey is true on every frame the key is held.
		if (Input.GetKey (KeyCode.Escape)) {
			if(Dashboard.activeSelf){
				Application.Quit ();
			}
		}
		
	}
	
	/// <summary>
	/// Replaces the current player with a new instance of the saved style and registers it with
	/// GamePlayManager. A missing or out-of-range saved style leaves index 0, so a saved 5 gives
	/// PlayerStyles[0].
	/// </summary>
	void PlayerInitialise ()
	{
		
		GameObject previousPlayer=GamePlay.GetComponent<GamePlayManager>().Player;
		if(previousPlayer!=null)
		{
			DestroyObject(previousPlayer);
		}
		
		GameObject prefab = null;
		
		int selectedstyle = 0;
		
			                if (PlayerPrefs.HasKey (KeyConstant.KeyPlayerStyle)) {
				                if (PlayerPrefs.GetInt (KeyConstant.KeyPlayerStyle) == 0) {
					                selectedstyle = 0;
					
				                } else if (PlayerPrefs.GetInt (KeyConstant.KeyPlayerStyle) == 1) {
					                selectedstyle = 1;
					
				                } else if (PlayerPrefs.GetInt (KeyConstant.KeyPlayerStyle) == 2) {
					                selectedstyle = 2;
					
				                }
			                }
			
			                if (selectedstyle >= 0 && selectedstyle < PlayerStyles.Length) {
				                prefab = (GameObject)Instantiate (PlayerStyles [selectedstyle]);
			                }
			
		// The object has no parent yet, so this local position is its world position. Assigning
		// the parent afterwards keeps it there.
		prefab.transform.localPosition=new Vector3(-5,3,0);
			                prefab.transform.rotation = Quaternion.identity;
			                prefab.transform.parent = GamePlay.transform;

		GamePlay.GetComponent<GamePlayManager>().Player = prefab;
		
	}
	
	public void btnPlayClicked ()
	{
		hideAll();
		LevelSelection.SetActive(true);
		disableLockedLevel();
		// Each entry to level selection from Play starts the move budget over from
		// TotalMovePerLevel.
		PlayerPrefs.SetInt("PendingMoves", PlayerPrefs.GetInt("TotalMovePerLevel"));
		PlayerPrefs.Save();
	}
	
	public void btnHowToPlayClicked ()
	{
		hideAll();
		HowToPlay.SetActive(true);
	}
	
	public void btnBack_HowToPlay ()
	{
		HowToPlay.SetActive(false);
		Dashboard.SetActive(true);
	}
	
	public void btnLevelSelectionClicked ()
	{
		hideAll();
		LevelSelection.SetActive(true);
	}
	
	public void btnBack_levelSelection ()
	{
		LevelSelection.SetActive(false);
		Dashboard.SetActive(true);
	}
	
	public void btnStoreClicked ()
	{
		hideAll();
		Store.SetActive(true);
		
	}
	
	public void btnBack_store ()
	{
		Store.SetActive(false);
		Dashboard.SetActive(true);
	}
	
	
	
	public void btnSettingClicked ()
	{
		Setting.SetActive(true);
		Dashboard.SetActive(false);
		
	}


	public void btnRateUsClicked(){
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.dralaren.boxgame");
	}
	
	public void btnBack_setting ()
	{
		Setting.SetActive(false);
		Dashboard.SetActive(true);
	}
	
	public void btnDashboardClicked ()
	{
		hideAll();
		// Restores normal time, which the pause menu set to 0.
		Time.timeScale = 1.0f;
		Dashboard.SetActive(true);
	}
	
	public void btnPauseMenuClicked ()
	{
		// The ad appears whenever it becomes ready. Gameplay stays hidden and physics time frozen
		// until resume.
		StartCoroutine (AdsReadyToDisplay ());
		GamePlay.SetActive (false);
		GamePlay_UI.SetActive (false);
		Time.timeScale = 0.0F;
		PauseMenu.SetActive (true);
	}
	public void btnResumeClicked ()
	{
		Time.timeScale = 1.0F;
		hideAll ();
		GamePlay.SetActive (true);
		// Reactivating GamePlay runs GamePlayManager.OnEnable, which restarts game music when
		// enabled. The player body is then left non-kinematic so physics moves it again.
		GamePlay.GetComponent<GamePlayManager> ().Player.rigidbody.isKinematic = false;
		GamePlay_UI.SetActive (true);
	}
	
	public void btnSoundOnOff ()
	{
		// Toggles the saved sound flag. Any stored value other than 1 counts as off and switches
		// to on.
		if (PlayerPrefs.GetInt ("SoundOnOff") == 1) {
				//TURN OFF
				PlayerPrefs.SetInt ("SoundOnOff", 0);

				SoundLabel.text="Off";
				Camera.main.GetComponent<SoundSetting>().MuteSound();
				SoundButton.normalSprite="sound_off";
				SoundButton_gamePlay.normalSprite="sound_off";

		} else {
				//TURN ON
				PlayerPrefs.SetInt ("SoundOnOff", 1);
				
				SoundLabel.text="On";
				
				Camera.main.GetComponent<SoundSetting>().EnableSound();
				SoundButton.normalSprite="sound_on";
				SoundButton_gamePlay.normalSprite="sound_on";
		}

		PlayerPrefs.Save ();
	
	}
	public void btnMusicOnOff ()
	{
		// Toggles the saved music flag; turning it on always starts the dashboard track and stops
		// the game track.
		if (PlayerPrefs.GetInt ("MusicOnOff") == 1) {
				//TURN OFF
				PlayerPrefs.SetInt ("MusicOnOff", 0);
				MusicLabel.text="Off";
				
				musicOff();
				MusicButton.normalSprite="music_off";
				MusicButton_gamePlay.normalSprite="music_off";
				
		} else {
				//TURN ON
				PlayerPrefs.SetInt ("MusicOnOff", 1);
				MusicLabel.text="On";
				musicDashboardOn();
				MusicButton.normalSprite="music_on";
				MusicButton_gamePlay.normalSprite="music_on";
		}
		
		
		PlayerPrefs.Save ();
	}
	
	
	/// <summary>
	/// Deactivates the panels this class switches between, so callers can then enable just one.
	/// </summary>
	private void hideAll ()
	{
		GamePlay.SetActive(false);
		Dashboard.SetActive(false);
		Store.SetActive(false);
		Setting.SetActive(false);
		PauseMenu.SetActive(false);
		GamePlay_UI.SetActive(false);
		LevelSelection.SetActive(false);
		LevelFailed.SetActive(false);
		HowToPlay.SetActive(false);
		
	}
	
	
	
	/// <summary>
	/// Obj's name must be the level number in digits, or Int32.Parse throws. The index is set two
	/// below it because changeLevel adds one and levels are zero-based: button 3 gives index 1 and
	/// loads Levels[1]. Numbers above UnlockedLevel are ignored.
	/// </summary>
	public void LevelButtonClicked (GameObject Obj)
	{
		Debug.Log ("level clicked" + Obj.name);
		int levelnumber = Int32.Parse (Obj.name);
		int unlockedLevel = PlayerPrefs.GetInt ("UnlockedLevel");
		if (levelnumber <= unlockedLevel) {
				AdMobAndroid.requestInterstital (AdMobKey);
				hideAll ();
				// The player must exist before changeLevel, which resets its size and position.
				PlayerInitialise ();
				GamePlay.SetActive (true);
				GamePlay_UI.SetActive (true);
				
				GamePlay.GetComponent<GamePlayManager> ().currentLevelIndex = levelnumber - 2;
				GamePlay.GetComponent<GamePlayManager> ().changeLevel ();
			
		}
	}
	
	
	
	/// <summary>
	/// Enables the first UnlockedLevel buttons and disables the rest; with UnlockedLevel 3, buttons
	/// 0 to 2 are usable.
	/// </summary>
	void disableLockedLevel ()
	{
		int unlockedLevel = PlayerPrefs.GetInt ("UnlockedLevel");
		
		for (int i=0; i<LevelButtons.Length; i++) {
				UIButton levelbutton = LevelButtons [i];
				
				if (i < unlockedLevel) {
						levelbutton.state = UIButtonColor.State.Normal;
						levelbutton.isEnabled = true;
				} else {
						levelbutton.state = UIButtonColor.State.Disabled;
						levelbutton.isEnabled = false;
				}
		}
	}
	
	
	public void restartLevel ()
	{
		hideAll ();
		
		GamePlay.SetActive (true);
		GamePlay_UI.SetActive (true);

		// Decrementing before changeLevel, which increments, reloads the same level with a fresh
		// move budget.
		GamePlay.GetComponent<GamePlayManager> ().currentLevelIndex--;
		GamePlay.GetComponent<GamePlayManager> ().changeLevel ();
		
	}
	
	public void showLevelFailed ()
	{
		hideAll ();
		LevelFailed.SetActive (true);


				StartCoroutine (AdsReadyToDisplay ());
	}



	/// <summary>
	/// Each buy handler starts a purchase of one fixed product id through the billing plugin.
	/// </summary>
	public void Buy_Item1Clicked(){
		IABAndroid.purchaseProduct ("com.dralaren.boxgame.item100");
	}
	public void Buy_Item2Clicked(){
		IABAndroid.purchaseProduct ("com.dralaren.boxgame.item300");
	}
	
	public void Buy_Item3Clicked(){
		IABAndroid.purchaseProduct ("com.dralaren.boxgame.item500");
	}
	
	/// <summary>
	/// musicOff stops both tracks; musicGameOn plays track 1 and stops track 2; musicDashboardOn
	/// does the reverse. The null checks let either source be left unassigned.
	/// </summary>
	public void musicOff ()
	{
		if(gameBackgroundMusic_1!=null)
		{
			gameBackgroundMusic_1.Stop();
		}
		if(gameBackgroundMusic_2!=null)
		{
			gameBackgroundMusic_2.Stop();
		}
		
	}
	public void musicGameOn ()
	{
		if(gameBackgroundMusic_1!=null)
		{
			gameBackgroundMusic_1.Play();
		}
		if(gameBackgroundMusic_2!=null)
		{
			gameBackgroundMusic_2.Stop();
		}

	}
	public void musicDashboardOn ()
	{
		if(gameBackgroundMusic_1!=null)
		{
			gameBackgroundMusic_1.Stop();
		}
		if(gameBackgroundMusic_2!=null)
		{
			gameBackgroundMusic_2.Play();
		}
	}
}
