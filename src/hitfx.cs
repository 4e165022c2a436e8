using UnityEngine;

public class hitfx : MonoBehaviour 
{
	public GameObject explosion;

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	void OnCollisionEnter ()
	{
		GameObject o = Instantiate (explosion, transform.position, Quaternion.identity);
		// Only the spawned copy is destroyed, three seconds later; this object stays.
		Destroy (o, 3.0f); // отслеживание столкновения
	}
}
