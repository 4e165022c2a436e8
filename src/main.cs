using UnityEngine;

/// <summary>
/// The level's Play, Pause and Resume buttons. timer and blackHoleGameplay read the two flags.
/// </summary>
public class main : MonoBehaviour
{
		// The flags are static and outlive scene loads, so each level starts unplayed and unpaused.
		private void Start ()
		{
				main.startPlay = false;
				main.isPaused = false;
		}

		public void play ()
		{
				main.startPlay = true;
		}

		public void pause ()
		{
				main.isPaused = true;
		}

		public void resume ()
		{
				main.isPaused = false;
		}

		public static bool startPlay;

		public static bool isPaused;
}
