/*
 * Adds one to the saved total coin count when something not tagged as power enters the trigger,
 * then destroys the coin.
 */
using UnityEngine;

public class CoinScript : MonoBehaviour {

	private bool collected=false;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	void OnTriggerEnter(Collider collider){
		// The collected flag stops a second trigger before Destroy takes effect at frame end from
		// counting the same coin twice.
		if (!collected && collider.gameObject.tag!=KeyConstant.TagPower) {
			collected=true;
			Debug.Log ("Coin Trigger Enter");
			
			int takenCoins=0;
			if(PlayerPrefs.HasKey(KeyConstant.KeyTotalCoins)){
				takenCoins=PlayerPrefs.GetInt(KeyConstant.KeyTotalCoins);
			}
			
			takenCoins++;
			PlayerPrefs.SetInt(KeyConstant.KeyTotalCoins,takenCoins);
			Destroy(this.gameObject);
		}
	}
}
