/*
 * Shows the rating prompt with a two-hour remind delay: from the menu only once TimesOpened
 * reaches 7, and from EndScreen on every call.
 */
using UnityEngine;

public class RateAppCheck : MonoBehaviour {
	
	public bool isMenu;

	void Start () {
		if (isMenu) {
			MainMenu();
		}
	}
	
	private void MainMenu () {
		int times = PlayerPrefs.GetInt("TimesOpened", 0);
		if (times >= 7) {
			// TimeSpan arguments are days, hours, minutes, seconds.
			RateMe.setRemindMeDelay (new System.TimeSpan (0, 2, 0, 0));
			RateMe.askToRate (APP_ID, "Rate Miseria!", "If you enjoy it, rate it!", "Rate", "Remind Me Later", "Don't ask again");
		}
	}

	public void EndScreen () {
		RateMe.setRemindMeDelay (new System.TimeSpan (0, 2, 0, 0));
		RateMe.askToRate (APP_ID, "Rate Miseria!", "If you enjoy it, rate it!", "Rate", "Remind Me Later", "Don't ask again");
	}
	
	static string APP_ID = "YOUR_APP_ID";
}
