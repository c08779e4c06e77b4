using UnityEngine;

public class DestroyInterval : MonoBehaviour {
	public float Interval=5f;
	private float timer;
	// Use this for initialization
	void Start () {
		timer = Time.time;
	}
	// Update is called once per frame
	void Update () {
		// The countdown starts at Start, so the lifetime follows game time and stops while
		// timeScale is 0.
		if(Time.time - timer > Interval) { Destroy(gameObject);}
	}
}
