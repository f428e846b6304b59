/*
 * Runs a small yes/no dialogue kept in the state string. promptForFeedback or promptToShare opens
 * the panel and stops game time. The Yes, No and No-ask handlers, reached by messages from the
 * child buttons, then either ask a follow-up question or record the answer in PlayerPrefs and
 * leave through the scene loader.
 */
using UnityEngine;

public class PanelFeedback : MonoBehaviour {
	
	public UIButton buttonYes;
	public UIButton buttonNo;
	public UIButton buttonNever;
	public UIButton shareButton;
	
	private float savedTimeScale;
	
	public UILabel labelMessage;
	
	/// <summary>
	/// Holds "feedback", "message", "rate" or "share", and decides what each button handler does.
	/// </summary>
	private string state;
	
	// Use this for initialization
	void Start () {
	}
	
	void Awake() {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void promptForFeedback()
	{
		state = "feedback";
		PlayerPrefs.SetInt("levelSinceFeedbackPrompt", 0);
		gameObject.SetActiveRecursively(true);
		if(shareButton != null)		shareButton.gameObject.SetActive(false);
		if(buttonYes != null)		buttonYes.gameObject.SetActive(true);
		
		savedTimeScale = Time.timeScale;
		// A timeScale of 0 halts scaled game time while the prompt is up; the child buttons
		// debounce on real time, so they still respond.
		Time.timeScale = 0;
		
		labelMessage.text = "Are you enjoying the game?";
	}
	
	public void promptToShare()
	{
		state = "share";
		PlayerPrefs.SetInt("levelSinceSharedPrompt", 0);
		gameObject.SetActiveRecursively(true);
		if(shareButton != null)
		{
			shareButton.gameObject.SetActive(true);
			// The Yes button is hidden only when a share button exists to take its place.
			if(buttonYes != null)	buttonYes.gameObject.SetActive(false);
		}
		
		savedTimeScale = Time.timeScale;
		Time.timeScale = 0;
		
		labelMessage.text = "Help us continue making games\n" +
							"by sharing " + GameScript.s_Game.currentGameTitleBase + "\n" +
							"with your friends?";
	}
	
	public void doShare()
	{
		resume();
	}
	
	private void promptToMessageToDev()
	{
		state = "message";
		
		labelMessage.text = 	"Sorry.  Will you send\na message to our\ndev team and let us know\nhow we can do better?";
	}
	
	private void promptToRate()
	{
		state = "rate";
		
		labelMessage.text = 	"Great!\n" + 
								" \n" + 
								"Would you like to\n" + 
								"rate the game?";
	}
	
	private void resume()
	{
		GameScript.s_Game.loadSceneLoader();
	}
	
	public void ButtonYesPressed()
	{
		// A yes to "feedback" leads to the rating question and a no leads to the message question;
		// only the answers after that leave the panel.
		if(state == "feedback")
		{
			promptToRate();
		}
		else if(state == "message")
		{
			PlayerPrefs.SetString("feedback", "email");
			GameScript.OpenURL("mailto:feedback@studio.example" + "?subject=" + GameScript.s_Game.currentGameSimpleTitleBase);
			PlayerPrefs.SetString("feedback", "linkedToEmail");
			
			resume();
		}
		else if(state == "rate")
		{
			PlayerPrefs.SetString("feedback", "rate");
			
			GameScript.OpenURL(GameScript.s_Game.reviewUrl);
			
			PlayerPrefs.SetString("feedback", "linkedToReview");
			
			resume();
		}
		else if(state == "share")
		{
			doShare();
			GameScript.s_Game.loadSceneLoader();
		}
		else
		{
			resume();
		}
	}
	
	public void ButtonNoPressed()
	{
		if(state == "feedback")
		{
			promptToMessageToDev();
		}
		else if(state == "message")
		{
			resume();
		}
		else if(state == "rate")
		{
			resume();
		}
		else
		{
			resume();
		}
	}
	
	public void ButtonNoAskPressed()
	{
		// Declining in share mode sets "shared" to "never"; in any other mode it sets "feedback".
		if(state == "share")	PlayerPrefs.SetString("shared", "never");
		else					PlayerPrefs.SetString("feedback", "never");
		resume();
	}
	
	public void ButtonSharePressed()
	{
		resume();
	}
}
