/*
 * Shows the saved total coin count in its label each time the store is enabled.
 */
using UnityEngine;

public class StoreScript : MonoBehaviour {

	public UILabel totalCoinsLabel;

	void OnEnable () {
		UpdateCoins ();
	}

	public void UpdateCoins () {
		totalCoinsLabel.text = PlayerPrefs.GetInt (KeyConstant.KeyTotalCoins).ToString ();
	}
}
