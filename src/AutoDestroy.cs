using UnityEngine;

public class AutoDestroy : MonoBehaviour {
	
	private float LifeTime=2.0f;
	// Use this for initialization
	void Start () {
		// Start runs once, on first activation, so the whole object is removed two seconds after
		// that.
		Invoke ("SelfDestroy",LifeTime);
	}
	
	void SelfDestroy()
	{
		Destroy (gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
