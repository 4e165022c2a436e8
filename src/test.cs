/*
 * Pushes the attached Rigidbody2D upward with a force of 500 on each press of A.
 */
using UnityEngine;

public class test : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            GetComponent<Rigidbody2D>().AddForce(Vector2.up * 500);
        }
    }
}
