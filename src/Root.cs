using UnityEngine;

public class Root : MonoBehaviour {
	public AudioClip Kick; //Звук при ударе
	public AudioClip Block; //Звук при столкновении
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
