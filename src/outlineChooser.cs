using UnityEngine;
using UnityEngine.UI;
public class outlineChooser : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// This is copied every frame, so the outline follows the background colour picked at
		// random in Start.
		GetComponent<Outline> ().effectColor=Camera.main.backgroundColor;
	}
}
