/*
 * Sets up one level button from saved scores after waiting a frame, and lights the stars the
 * stored score has earned. If a newer high score was saved, it becomes the stored score, its new
 * stars fade in and the shown score counts up to it. A positive score unlocks this button and the
 * linked next one, and LevelSelector accepts clicks only on unlocked buttons.
 */
using UnityEngine;
using System.Collections;

public class LevelSelectorButton : MonoBehaviour {

	public string world = "Meaty Meadows";
	public TextMesh scoreText;
	public TextMesh levelNum;
	int star3Limit = 15000;
	int star2Limit = 11000;
	int star1Limit = 7000;
	public int lNum;
	public GameObject x;
	public tk2dSprite star1;
	public tk2dSprite star2;
	public tk2dSprite star3;
	string lName;
	float oldScore;
	float highScore;
	float target;
	float curScore;
	public bool unlock;
	public bool unlocked;
	public bool dontUnlock;
	int newStars;
	public LevelSelectorButton nextLevel;
	public LevelSelector levSelector;
	
	IEnumerator Start () {
		// Waiting one frame lets the Start methods of other objects run first, including
		// LevelSelector's optional reset of all saved scores.
		yield return null;
		if(!dontUnlock){
			lNum = int.Parse (levelNum.text); 
			lName = world+" "+lNum.ToString();
			oldScore = PlayerPrefs.GetFloat(lName+"oldScore",0);
			// The thresholds are 7000, 11000 and 15000 for one, two and three stars; for example,
			// a score of 12000 lights stars 1 and 2.
			if(oldScore >= star3Limit){
				star3.color = new Color(1,1,1,1);
			}
			if(oldScore >= star2Limit){
				star2.color = new Color(1,1,1,1);
			}
			if(oldScore >= star1Limit){
				star1.color = new Color(1,1,1,1);
			}
			if(oldScore >= 0){
				target = oldScore;
				curScore = oldScore;
			}
			scoreText.text = curScore.ToString("0000");
			// The highScore key is used up here: it is copied into oldScore and deleted, so the
			// star fade and count-up play only on the first visit after it was saved.
			if(PlayerPrefs.HasKey(lName+"highScore")){
				highScore = PlayerPrefs.GetFloat(lName+"highScore");
				PlayerPrefs.SetFloat(lName+"oldScore",highScore);
				PlayerPrefs.DeleteKey(lName+"highScore");
				target = highScore;
				if(highScore >= star1Limit){
					newStars = 1;
				}
				if(highScore >= star2Limit){
					newStars = 2;
				}
				if(highScore >= star3Limit){
					newStars = 3;
				}
				 StartCoroutine("FadeInStars");	
			}
			if(highScore > 0 || oldScore > 0){
				unlock = true;
				if(nextLevel){
					nextLevel.StartCoroutine("Unlock");
				}
			}
			StartCoroutine("LerpScore");
			// Unlock waits a frame, then hides the lock marker x and sets unlocked; a button with
			// dontUnlock set never changes.
			if(unlock){
				StartCoroutine("Unlock");
			}
		}
	}
	IEnumerator FadeInStars () {
		yield return new WaitForSeconds(0.6f);
		if(newStars >= 1){
			while (star1.color.a < 1){
				star1.color = new Color(star1.color.r, star1.color.g, star1.color.b, star1.color.a+0.1f);
				yield return null;
			}
		}
		if(newStars >= 2){
			while (star2.color.a < 1){
				star2.color = new Color(star2.color.r, star2.color.g, star2.color.b, star2.color.a+0.1f);
				yield return null;
			}
		}
		if(newStars >= 3){
			while (star3.color.a < 1){
				star3.color = new Color(star3.color.r, star3.color.g, star3.color.b, star3.color.a+0.1f);
				yield return null;
			}
		}
	}
	public IEnumerator Unlock (){
	 	yield return null;
		if(!dontUnlock){
			x.SetActive(false);
			unlocked = true;
		}
	}
	IEnumerator LerpScore () {
		yield return new WaitForSeconds(0.6f);
		while(curScore < target)	{
			curScore = Mathf.Lerp (curScore, target, 2*Time.deltaTime);
			scoreText.text = curScore.ToString("00000");
			yield return null;
			
		}
	}
}
