/*
 * Runs play inside a level. Keys and on-screen buttons push the player's rigidbody, and each
 * button move spends one saved PendingMoves. Running out hides play and asks GameManagerScript to
 * show the failure panel. changeLevel loads the next entry of Levels, refreshing the move budget,
 * unlocked level, player size and position, and first-session tutorials. Callers set
 * currentLevelIndex one below the wanted index before calling it. Power-up scripts call the make*
 * methods, which changeLevel undoes.
 */
using UnityEngine;

public class GamePlayManager : MonoBehaviour
{
	public Animator tutorial_1;
	public Animator tutorial_2;
	public Animator tutorial_3;

	public GameManagerScript managerScript;
	public GameObject Player;
	public GameObject Target;
	public GameObject LandingBox;
	public GameObject[] Levels;
	public int currentLevelIndex;
	
	private int buttonHeight, buttonWidth;

	public Texture ArrowUp;
	public Texture ArrowLeft;
	public Texture ArrowRight;
	
	private GUIStyle style;
	
	public AudioSource jumpSound;
	public AudioSource redTouchSound;
	public AudioSource powerUpSound;
	public AudioSource yellowTouchSound;
	public AudioSource powerThrowSound;

	[HideInInspector]
	public int PendingMoves;
	private float force_up;
	private float force_left;
	private float force_right;	

	public GameObject PowerBall;

	
	/// <summary>
	/// Runs each time the GamePlay object is re-enabled, starting the game music track when music
	/// is saved as on.
	/// </summary>
	void OnEnable(){
		if (Player != null) {
						Player.rigidbody.isKinematic = true;
						Player.rigidbody.isKinematic = false;
				}
				
				if (PlayerPrefs.GetInt ("MusicOnOff") == 1) {
			  		managerScript.musicGameOn ();
			  }
	}
	
	// Use this for initialization
	void Start ()
	{

		if (!PlayerPrefs.HasKey (KeyConstant.KeyPower1)) {
			PlayerPrefs.SetInt (KeyConstant.KeyPower1, 3);
		}
		
		// The tutorial flag is 0 only in a run where the key did not exist yet. Every later Start
		// stores 1, so tutorials show only in that first session.
		if (!PlayerPrefs.HasKey (KeyConstant.KeyTutorial)) {
			PlayerPrefs.SetInt (KeyConstant.KeyTutorial, 0);
		} else {
			PlayerPrefs.SetInt (KeyConstant.KeyTutorial, 1);
		}
				
		buttonHeight = Screen.height / 5;
		buttonWidth = Screen.width / 5;
		
		force_up = 300.0f;
		force_left = 300.0f;
		force_right = 300.0f;
		
		
		if (!PlayerPrefs.HasKey ("PendingMoves")) {
			PlayerPrefs.SetInt ("PendingMoves", 100);
			PlayerPrefs.Save ();
		}
		
		PendingMoves = PlayerPrefs.GetInt ("PendingMoves");
		setTextForMoves ();
	}
	// Update is called once per frame
	void Update ()
	{
		// Keyboard controls use the force fields, which makePlayerSlow lowers, and spend no moves.
		if (Input.GetKeyDown (KeyCode.Space)) {
			//JUMP USING SPACE KEY
			Player.rigidbody.AddForce (Vector3.up * force_up);
			
		}		
		else if (Input.GetKeyDown (KeyCode.LeftArrow)) {
			//MOVE LEFT WITH LEFT ARROW
			Player.rigidbody.AddForce (Vector3.left * force_left);
			
			
		} else if (Input.GetKeyDown (KeyCode.RightArrow)) {
			//MOVE RIGHT WITH RIGHT ARROW
			Player.rigidbody.AddForce (Vector3.right * force_right);
			
			
		}
	}
	
	/// <summary>
	/// Saves after every move so the count survives a restart. Reaching exactly 0 hides gameplay
	/// and shows the failure screen.
	/// </summary>
	private void decreaseMoves ()
	{
		PendingMoves--;
		setTextForMoves ();
		PlayerPrefs.SetInt ("PendingMoves", PendingMoves);
		PlayerPrefs.Save ();
		if (PendingMoves == 0) {
				this.gameObject.SetActive (false);
				managerScript.showLevelFailed ();
		}
	}
	
	void setTextForMoves ()
	{
		managerScript.LabelPendingMove.GetComponent<UILabel> ().text = PendingMoves.ToString () + " Moves";
	}

	void OnGUI ()
	{
	}
	
	/// <summary>
	/// Button moves push with a fixed 300 regardless of makePlayerSlow, and each one spends a move.
	/// </summary>
	public void Jump ()
	{
		Player.rigidbody.AddForce (Vector3.up * 300.0f);
		decreaseMoves ();
		if (PlayerPrefs.GetInt ("SoundOnOff") == 1) {
			if (jumpSound != null)
				jumpSound.Play ();
		}
		
	}
	/// <summary>
	/// Uses up one stored power, or returns without throwing when none are left. The ball spawns 2
	/// units right of the player, so a player at x 4 gives a ball at x 6.
	/// </summary>
	public void ThrowPower ()
	{
		int totalPower = 0;
		if (PlayerPrefs.HasKey (KeyConstant.KeyPower1)) {
			totalPower = PlayerPrefs.GetInt (KeyConstant.KeyPower1);
			if (totalPower > 0) {
				totalPower--;
			}else{
				return;
			}

		}

		
		if (PlayerPrefs.GetInt ("SoundOnOff") == 1) {
		if (powerThrowSound != null)
		powerThrowSound.Play ();
		}
		
		PlayerPrefs.SetInt (KeyConstant.KeyPower1, totalPower);
		Vector3 makenewPos = Player.transform.position;
		makenewPos.x = makenewPos.x + 2;
		Instantiate(PowerBall,makenewPos,Quaternion.identity);
	}
	public void LeftMove ()
	{
		
		Player.rigidbody.AddForce (Vector3.left * 300.0f);
		decreaseMoves ();
		
	}
	public void RightMove ()
	{
		
		Player.rigidbody.AddForce (Vector3.right * 300.0f);
		decreaseMoves ();
		
		
	}

	public void resetPlayerPosition(){
		if (Player != null) {
						// Puts the player above the landing box at a fixed height, taking only the
						// box's x.
						Player.transform.localPosition = new Vector3 (LandingBox.transform.localPosition.x, 3.463594f, 0);
				}
	}

	public void playRedTouchSound(){
		if (PlayerPrefs.GetInt ("SoundOnOff") == 1) {
			if(redTouchSound!=null)
				redTouchSound.Play();
		}
	}
	public void playPowerUpSound(){
		if (PlayerPrefs.GetInt ("SoundOnOff") == 1) {
			if(powerUpSound!=null)
				powerUpSound.Play();
		}
	}
	public void playYellowTouchSound(){
		if (PlayerPrefs.GetInt ("SoundOnOff") == 1) {
			if(yellowTouchSound!=null)
			   yellowTouchSound.Play();
		}
	}


	public void startFromFirstLevel(){
		currentLevelIndex=-1;
		changeLevel ();
	}

	public void changeLevel ()
	{
		// Resets the forces to 300 and the move budget to TotalMovePerLevel before advancing.
		force_up = 300.0f;
		force_left = 300.0f;
		force_right = 300.0f;
		
		
		
		PlayerPrefs.SetInt ("PendingMoves", PlayerPrefs.GetInt ("TotalMovePerLevel"));
		PlayerPrefs.Save ();
		
		PendingMoves = PlayerPrefs.GetInt ("PendingMoves");
		setTextForMoves ();
		
		hideAllLevels ();

		currentLevelIndex++;
		// UnlockedLevel is raised to the new index once it reaches or passes it: loading index 3
		// with UnlockedLevel 2 saves 3.
		if (currentLevelIndex >= PlayerPrefs.GetInt ("UnlockedLevel")) {
			PlayerPrefs.SetInt ("UnlockedLevel", currentLevelIndex);
			PlayerPrefs.Save ();
		}
				
				// Past the last level the index becomes -1, and the recursive call wraps to
				// Levels[0].
				if (currentLevelIndex < Levels.Length) {
			
						resetPlayerSize ();
						resetPlayerPosition ();
						GameObject go = Levels [currentLevelIndex];
						go.SetActive (true);
						
						Player.rigidbody.isKinematic = false;
				} else {
					//GO TO FIRST LEVEL
					currentLevelIndex=-1;
						changeLevel ();
				}

		//Tutorial_code 
		if (PlayerPrefs.GetInt (KeyConstant.KeyTutorial) == 0) {
			if(currentLevelIndex==1){
				//level 2
				
				tutorial_1.gameObject.SetActive(true);
				tutorial_1.SetInteger("State",1);
			}else if(currentLevelIndex==5){
				//level 6 red
				
				tutorial_2.gameObject.SetActive(true);
				tutorial_2.SetInteger("State",1);
				
			}else if(currentLevelIndex==4){
				//level 5 yellow
				
				tutorial_3.gameObject.SetActive(true);
				tutorial_3.SetInteger("State",1);
				
				
			}
		}
	}

	void hideAllLevels ()
	{
		
		foreach (GameObject level in Levels) {
			level.SetActive (false);
		}
		
	}
	
	
	/// <summary>
	/// The make* effects last until changeLevel. resetPlayerSize restores scale 1 and animation
	/// state 0, and the forces return to 300.
	/// </summary>
	public void makePlayerSmall ()
	{
		Player.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
	}
	
	public void makePlayerSlow ()
	{
		force_up = 200.0f;
		force_left = 200.0f;
		force_right = 200.0f;
	}
	public void makePlayerColorfull ()
	{
		Player.GetComponent<Animator> ().SetInteger ("stateOfAnim", 1);
	}
	public void resetPlayerSize ()
	{
		if (Player != null) {
				Player.transform.localScale = new Vector3 (1f, 1f, 1f);
				Player.GetComponent<Animator> ().SetInteger ("stateOfAnim", 0);
		}
	
	}
	
}
