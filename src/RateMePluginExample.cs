/*
 * Shows a rating prompt on demand. Start subscribes three handlers to the static RateMeListener
 * events and sets a 30-second reminder delay, then a GUI button calls RateMe.askToRate with the
 * app id, the texts and the button labels. The handlers only log which button the user pressed.
 */
using UnityEngine;

public class RateMePluginExample : MonoBehaviour {

	private static string APP_ID = "com.example.game";

	// Use this for initialization
	void Start () {
		// Register event listeners
		RateMeListener.OnRateClickedEvent += OnRateClicked;
		RateMeListener.OnRemindMeClickedEvent += OnRemindMeClicked;
		RateMeListener.OnCancelClickedEvent += OnCancelClicked;
		
		// Set the delay time (in c#) of the time which has to pass before your user gets notified again when he clicks on the "ask me later" button
		// In this example the user gets asked again after 30 seconds have passed
		RateMe.setRemindMeDelay(new System.TimeSpan(0, 0, 0, 30));	
	}
	
	void OnDestroy () {
		RateMeListener.OnRateClickedEvent -= OnRateClicked;
		RateMeListener.OnRemindMeClickedEvent -= OnRemindMeClicked;
		RateMeListener.OnCancelClickedEvent -= OnCancelClicked;
	}
	
	
	void OnGUI()
	{
		// GUI.Button returns true only on the frame it is clicked, so one press asks once.
		if(GUI.Button(new Rect(10, 10, 200, 200), "Ask the user to rate"))
		{
			// Ask the user to rate 
			RateMe.askToRate(APP_ID, "Rate this app!", "If you enjoy it, rate it!", "Rate", "Remind Me Later", "Don't ask again");
		}	
	}
	
	void OnRateClicked()
	{
		Debug.Log("RateMePluginExample - Rate button clicked");
	}

	void OnRemindMeClicked()
	{
		Debug.Log("RateMePluginExample - RemindMe button clicked");
	}

	void OnCancelClicked()
	{
		Debug.Log("RateMePluginExample - Cancel button clicked");
	}
}
