/*
 * Follows the player at a fixed offset, easing halfway there each frame.
 */
using UnityEngine;

public class CamController : MonoBehaviour
{
	public Transform player;
	private Transform m_Transform;
	[HideInInspector]
	public Vector3 diff;
	private Vector3 targetPos;
	
	void Start()
	{
		m_Transform = GetComponent<Transform>();

		diff=new Vector3(0f, -15.0f, -15.0f);
	}

	void LateUpdate()
	{
		// Subtracting diff puts the target 15 units above and 15 along +z from the player.
		targetPos = player.position - diff;
		m_Transform.position = Vector3.Lerp(m_Transform.position, targetPos,0.5f);
	}
}
