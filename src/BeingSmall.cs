/*
 * On any collision, shrinks the player through the game-play manager, plays the power-up sound and
 * shows the child named spark for half a second.
 */
using UnityEngine;

public class BeingSmall : MonoBehaviour {

	public GamePlayManager gamePlayerManger;
	private GameObject spark;
	void OnCollisionEnter(){
		Debug.Log("Make small player Touched..!");
		gamePlayerManger.makePlayerSmall();
		gamePlayerManger.playPowerUpSound ();

		spark=this.gameObject.transform.FindChild("spark").gameObject;
		spark.SetActive(true);
		Invoke ("hideSpark", .5f);
	}

	void hideSpark() {
				spark.SetActive(false);
	}
	
}
