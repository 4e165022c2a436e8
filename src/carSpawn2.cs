using UnityEngine;

/// <summary>
/// A car spawner of the match scene. GameManager holds it in a field; nothing calls it.
/// </summary>
public class carSpawn2 : MonoBehaviour
{
}
