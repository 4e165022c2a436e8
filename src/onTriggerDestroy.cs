using UnityEngine;

/// <summary>
/// The black hole's trigger: destroys what falls in, adds inc points to score and counts the object
/// as eaten.
/// </summary>
public class onTriggerDestroy : MonoBehaviour
{
		private void OnTriggerEnter (Collider other)
		{
				Destroy (other.gameObject);
				this.score += onTriggerDestroy.inc;
				blackHoleGameplay.eaten++;
		}

		public int score;

		// playerSize sets it from the size tier. No tier covers the first scores, so it starts at 1.
		public static int inc = 1;
}
