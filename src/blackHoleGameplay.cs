using UnityEngine;

/// <summary>
/// Counts what the black hole eats in a level. Reaching the goal during play ends the round:
/// timer then shows the level-complete image.
/// </summary>
public class blackHoleGameplay : MonoBehaviour
{
		private void Start ()
		{
				blackHoleGameplay.eaten = 0;
		}

		// During play: started, and neither out of time nor already over.
		private void Update ()
		{
				if (main.startPlay && timer.time > 0f && !timer.over && blackHoleGameplay.eaten >= this.goal) {
						timer.over = true;
						main.startPlay = false;
				}
		}

		public int goal;

		public static int eaten;
}
