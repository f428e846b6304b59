/*
 * Shows the splash for 2.5 seconds of real time, then loads the MainMenu scene once.
 */
using UnityEngine;

public class SplashScreen : MonoBehaviour {
 	
	private bool triggeredAd;
	private float startTime = -1;
	
    public SplashScreen() {
    }

    private void Start() {
		startTime = Time.realtimeSinceStartup;
    }
	
	private void Update()
	{
		if(!triggeredAd && Time.realtimeSinceStartup - startTime > 1) {
			triggeredAd = true;
	    }
		
		if(startTime != -1 && Time.realtimeSinceStartup - startTime >= 2.5f)
		{
			// Resetting to -1 keeps the load from repeating on later frames.
			startTime = -1;
			
			Application.LoadLevel("MainMenu");
		}
	}
}
