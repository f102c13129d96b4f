/*
 * At start, spawns one coin prefab at each direct child of this object and parents each coin to
 * its point. Each coin keeps the prefab's own rotation.
 */
using UnityEngine;

public class CoinGenerator : MonoBehaviour {

	private Transform[]  points ;
	public GameObject coinsPrefb;

	// Use this for initialization
	void Start () {
		GenerateCoins();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void GenerateCoins() {

		int children = this.gameObject.transform.childCount;
		for (int i =0; i< children ;i++){
				Transform point = this.gameObject.transform.GetChild(i);

				GameObject coin=(GameObject)Instantiate(coinsPrefb,point.position, coinsPrefb.transform.rotation);
				coin.transform.parent=point;
		}
	}
}
