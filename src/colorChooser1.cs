using UnityEngine;
using UnityEngine.UI;
public class colorChooser1 : MonoBehaviour {
	public Color[] colors;
	 public Material fontMat;
	// Use this for initialization
	void Start () {
		Application.targetFrameRate = 60; 
		// The same random index is used for both the background and the font colour.
		int i=Random.Range(0,colors.Length);
		Camera.main.backgroundColor=colors[i];
		fontMat.color=colors[i];
        
        
    }
	
	// Update is called once per frame
	void Update () {
		
	}
   
}
