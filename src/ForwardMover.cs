using UnityEngine;

public class ForwardMover : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
		 
	}
	
	// Update is called once per frame
	void Update () {
        // Steps 0.4 units along local negative Z each frame, so speed follows frame rate.
        transform.Translate(new Vector3 (0, 0, -0.4f));
	}
}
