using UnityEngine;

/// <summary>
/// The level buttons. Choosing a level makes the one after it the level that timer saves as unlocked
/// when this one is complete.
/// </summary>
public class gameModeSelection : MonoBehaviour
{
		public void selectLevel (int level)
		{
				gameModeSelection.unlockNum = level + 1;
		}

		public static int unlockNum;
}
