/*
 * Counts a round down from the inspector value t and, depending on how the round ends, shows a
 * game-over or level-complete screen and stores progress in PlayerPrefs. The static time and over
 * are reset in Start and read alongside main's startPlay and isPaused flags. adshow keeps the
 * delayed panel coroutine from starting again on later frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class timer : MonoBehaviour
{
		// Start is called before the first frame update
		private void Start ()
		{
				timer.time = this.t;
				timer.over = false;
				this.adshow = false;
		}

		// Update is called once per frame
		private void Update ()
		{
				if (main.startPlay && !timer.over) {
						if (timer.time > 0f && !main.isPaused) {
								timer.time -= Time.deltaTime;
								// Format "0" rounds, so 12.6 shows as 13 and the last half second
								// shows 0.
								this.timerText.text = timer.time.ToString ("0");
						} else if (!main.isPaused) {
								if (!this.adshow) {
										base.StartCoroutine (this.waitForAd (this.gameOverPanel));
										this.adshow = true;
								}
								this.controlPanel.SetActive (false);
								this.gameOverImage.SetActive (true);
								// The score is eaten times 7, so 12 eaten gives 84, which is saved
								// only if it is above the stored highScore.
								if (blackHoleGameplay.eaten * 7 > PlayerPrefs.GetFloat ("highScore")) {
										PlayerPrefs.SetFloat ("highScore", blackHoleGameplay.eaten * 7);
								}
								this.gameOverText.text = (blackHoleGameplay.eaten * 7).ToString ();
						}
				} else if (!main.startPlay && timer.over) {
						if (!this.adshow) {
								base.StartCoroutine (this.waitForAd (this.lvlCompletePanel));
								this.adshow = true;
						}
						PlayerPrefs.SetInt ("unlock", gameModeSelection.unlockNum);
						this.controlPanel.SetActive (false);
						this.lvlCompleteImage.SetActive (true);
						// With startPlay true and over still true, neither branch matches on later
						// frames, so this block runs once.
						main.startPlay = true;
				}
		}

		private IEnumerator waitForAd (GameObject any)
		{
				yield return new WaitForSeconds (1.5f);
				// The panel appears 2.5 seconds after the coroutine starts.
				yield return new WaitForSeconds (1f);
				any.SetActive (true);
				yield break;
		}

		public Text timerText;

		public Text gameOverText;

		public GameObject controlPanel;

		public GameObject gameOverPanel;

		public GameObject gameOverImage;

		public GameObject lvlCompletePanel;

		public GameObject lvlCompleteImage;

		public GameObject timerPanel;

		public static bool over;

		public float t;

		public static float time;

		private bool adshow;
}
