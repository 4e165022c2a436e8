/*
 * Scales the player's footprint, its collider transform, its movement speed, the camera's
 * wall-clip distance and the static onTriggerDestroy.inc value together, according to the score
 * read every frame from the linked onTriggerDestroy component. There are two tier tables: one
 * computed from minScore and maxScore when easy is false, and a fixed one when easy is true. Both
 * apply the same eight sets of values. Tiers are open ranges, so a score sitting exactly on a
 * boundary, or outside every range, matches nothing and leaves the last applied values in place.
 */
using UnityEngine;
using UnityStandardAssets.Cameras;
using UnityStandardAssets.Characters.ThirdPerson;

public class playerSize : MonoBehaviour
{
		// Use this for initialization
		private void Start ()
		{
		}

		// Update is called once per frame
		private void Update ()
		{
				// Hard-mode bounds use minScore * maxScore * k as the lower edge and maxScore * k'
				// as the upper edge; with the defaults 1 and 10 this gives the ranges 1-20, 20-60,
				// 60-120, 120-200, 200-300, 300-420, 420-560 and 560-720.
				if (!this.easy) {
						// A score of 5 passes 5 > 1 and 5 < 20, so the player becomes 5 by 5 wide
						// with speed multiplier 1.5; a score of 1 or below matches no branch at
						// all.
						if (this.score.score > this.minScore && this.score.score < this.maxScore * 2f) {
								// Only x and z grow; y stays 1 in every tier.
								this.player.transform.localScale = new Vector3 (5f, 1f, 5f);
								this.coll.localScale = new Vector3 (1f, 1f, 1f);
								// The controller is looked up by name on every frame a tier
								// matches; GameObject.Find returns null when no object has that
								// name, and the GetComponent call then throws.
								GameObject.Find ("ThirdPersonController").GetComponent<ThirdPersonCharacter> ().m_MoveSpeedMultiplier = 1.5f;
								this.close.closestDistance = 7f;
								onTriggerDestroy.inc = 1;
						} else if (this.score.score > this.minScore * this.maxScore * 2f && this.score.score < this.maxScore * 6f) {
								this.player.transform.localScale = new Vector3 (8f, 1f, 8f);
								this.coll.localScale = new Vector3 (2f, 1f, 2f);
								GameObject.Find ("ThirdPersonController").GetComponent<ThirdPersonCharacter> ().m_MoveSpeedMultiplier = 2f;
								this.close.closestDistance = 7f;
								onTriggerDestroy.inc = 1;
						} else if (this.score.score > this.minScore * this.maxScore * 6f && this.score.score < this.maxScore * 12f) {
								this.player.transform.localScale = new Vector3 (11f, 1f, 11f);
								this.coll.localScale = new Vector3 (3f, 1f, 3f);
								GameObject.Find ("ThirdPersonController").GetComponent<ThirdPersonCharacter> ().m_MoveSpeedMultiplier = 2.5f;
								this.close.closestDistance = 9f;
								onTriggerDestroy.inc = 2;
						} else if (this.score.score > this.minScore * this.maxScore * 12f && this.score.score < this.maxScore * 20f) {
								this.player.transform.localScale = new Vector3 (17f, 1f, 17f);
								this.coll.localScale = new Vector3 (4f, 1f, 4f);
								GameObject.Find ("ThirdPersonController").GetComponent<ThirdPersonCharacter> ().m_MoveSpeedMultiplier = 3.3f;
								this.close.closestDistance = 15f;
								onTriggerDestroy.inc = 2;
						} else if (this.score.score > this.minScore * this.maxScore * 20f && this.score.score < this.maxScore * 30f) {
								this.player.transform.localScale = new Vector3 (23f, 1f, 23f);
								this.coll.localScale = new Vector3 (5f, 1f, 5f);
								GameObject.Find ("ThirdPersonController").GetComponent<ThirdPersonCharacter> ().m_MoveSpeedMultiplier = 3.5f;
								this.close.closestDistance = 20f;
								onTriggerDestroy.inc = 3;
						} else if (this.score.score > this.minScore * this.maxScore * 30f && this.score.score < this.maxScore * 42f) {
								this.player.transform.localScale = new Vector3 (33f, 1f, 33f);
								this.coll.localScale = new Vector3 (6f, 1f, 6f);
								GameObject.Find ("ThirdPersonController").GetComponent<ThirdPersonCharacter> ().m_MoveSpeedMultiplier = 3.8f;
								this.close.closestDistance = 25f;
								onTriggerDestroy.inc = 3;
						} else if (this.score.score > this.minScore * this.maxScore * 42f && this.score.score < this.maxScore * 56f) {
								this.player.transform.localScale = new Vector3 (42f, 1f, 42f);
								this.coll.localScale = new Vector3 (7f, 1f, 7f);
								GameObject.Find ("ThirdPersonController").GetComponent<ThirdPersonCharacter> ().m_MoveSpeedMultiplier = 4f;
								this.close.closestDistance = 30f;
								onTriggerDestroy.inc = 4;
						} else if (this.score.score > this.minScore * this.maxScore * 56f && this.score.score < this.maxScore * 72f) {
								this.player.transform.localScale = new Vector3 (42f, 1f, 42f);
								this.coll.localScale = new Vector3 (8f, 1f, 8f);
								GameObject.Find ("ThirdPersonController").GetComponent<ThirdPersonCharacter> ().m_MoveSpeedMultiplier = 4f;
								this.close.closestDistance = 40f;
								onTriggerDestroy.inc = 5;
						}
				} else if (this.score.score > -1 && this.score.score < 10) {
						this.player.transform.localScale = new Vector3 (5f, 1f, 5f);
						this.coll.localScale = new Vector3 (1f, 1f, 1f);
						GameObject.Find ("ThirdPersonController").GetComponent<ThirdPersonCharacter> ().m_MoveSpeedMultiplier = 1.5f;
						this.close.closestDistance = 7f;
						onTriggerDestroy.inc = 1;
				} else if (this.score.score > 10 && this.score.score < 20) {
						this.player.transform.localScale = new Vector3 (8f, 1f, 8f);
						this.coll.localScale = new Vector3 (2f, 1f, 2f);
						GameObject.Find ("ThirdPersonController").GetComponent<ThirdPersonCharacter> ().m_MoveSpeedMultiplier = 2f;
						this.close.closestDistance = 7f;
						onTriggerDestroy.inc = 1;
				} else if (this.score.score > 20 && this.score.score < 40) {
						this.player.transform.localScale = new Vector3 (11f, 1f, 11f);
						this.coll.localScale = new Vector3 (3f, 1f, 3f);
						GameObject.Find ("ThirdPersonController").GetComponent<ThirdPersonCharacter> ().m_MoveSpeedMultiplier = 2.5f;
						this.close.closestDistance = 9f;
						onTriggerDestroy.inc = 2;
				} else if (this.score.score > 40 && this.score.score < 70) {
						this.player.transform.localScale = new Vector3 (17f, 1f, 17f);
						this.coll.localScale = new Vector3 (4f, 1f, 4f);
						GameObject.Find ("ThirdPersonController").GetComponent<ThirdPersonCharacter> ().m_MoveSpeedMultiplier = 3.3f;
						this.close.closestDistance = 15f;
						onTriggerDestroy.inc = 2;
				} else if (this.score.score > 70 && this.score.score < 110) {
						this.player.transform.localScale = new Vector3 (23f, 1f, 23f);
						this.coll.localScale = new Vector3 (5f, 1f, 5f);
						GameObject.Find ("ThirdPersonController").GetComponent<ThirdPersonCharacter> ().m_MoveSpeedMultiplier = 3.5f;
						this.close.closestDistance = 20f;
						onTriggerDestroy.inc = 3;
				} else if (this.score.score > 110 && this.score.score < 160) {
						this.player.transform.localScale = new Vector3 (33f, 1f, 33f);
						this.coll.localScale = new Vector3 (6f, 1f, 6f);
						GameObject.Find ("ThirdPersonController").GetComponent<ThirdPersonCharacter> ().m_MoveSpeedMultiplier = 3.8f;
						this.close.closestDistance = 25f;
						onTriggerDestroy.inc = 3;
				} else if (this.score.score > 160 && this.score.score < 220) {
						this.player.transform.localScale = new Vector3 (42f, 1f, 42f);
						this.coll.localScale = new Vector3 (7f, 1f, 7f);
						GameObject.Find ("ThirdPersonController").GetComponent<ThirdPersonCharacter> ().m_MoveSpeedMultiplier = 4f;
						this.close.closestDistance = 30f;
						onTriggerDestroy.inc = 4;
				} else if (this.score.score > 220 && this.score.score < 290) {
						this.player.transform.localScale = new Vector3 (42f, 1f, 42f);
						this.coll.localScale = new Vector3 (8f, 1f, 8f);
						GameObject.Find ("ThirdPersonController").GetComponent<ThirdPersonCharacter> ().m_MoveSpeedMultiplier = 4f;
						this.close.closestDistance = 40f;
						onTriggerDestroy.inc = 5;
				}
		}

		/// <summary>
		/// Provides the score that selects the tier; its static inc field is also overwritten by
		/// every tier.
		/// </summary>
		public onTriggerDestroy score;

		public GameObject player;

		/// <summary>
		/// Scaled separately from player, stepping from 1 up to 8 on x and z.
		/// </summary>
		public Transform coll;

		/// <summary>
		/// Camera component whose closestDistance grows with the tier, from 7 up to 40.
		/// </summary>
		public ProtectCameraFromWallClip close;

		/// <summary>
		/// Selects the fixed easy table instead of the table built from minScore and maxScore.
		/// </summary>
		public bool easy;

		/// <summary>
		/// Only the hard table uses these two: lower bounds multiply both, while upper bounds use
		/// maxScore alone, so changing either one moves every hard-mode range.
		/// </summary>
		private float minScore = 1f;

		private float maxScore = 10f;
}
