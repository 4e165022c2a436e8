/*
 * Moves the player's hole by mouse or touch drag and grows it when it swallows tagged objects.
 * Update turns the drag distance into a capped move vector that FixedUpdate feeds to the
 * CharacterController. Trigger callbacks play a sound on entry and sink edible objects while they
 * overlap; each swallow goes through ScaleUp, which is rate limited and widens the hole, shifts
 * the camera offset, raises speed and has GameManager re-rank.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{

    private Rigidbody rb;
    int main;

    public GameObject crown;
    public CamController cam;
    private CharacterController cc;
    private AudioSource audioSource;

    public Transform hole;
    private Transform m_Transform;
    private Vector3 scale;
    private Quaternion quaternion;
    

    public TextMesh nameText;


    public int score = 0;

    public ParticleSystem m_System;

    /// <summary>
    /// Caps each drag axis; starts at 15 and rises 0.2 per growth, so a bigger hole can move
    /// faster.
    /// </summary>
    [HideInInspector]
    private float speed;
    private int divideFactor;

    private Vector3 startPos;
    private Vector3 diff;
    private Vector3 moveVector;
    bool canMove = false;

    private bool canEatMedium = false;
    private bool canEatLarge = false;
    private bool canEatExtraLarge = false;

    private Vector3 holePos;

    string extraSmall = "ExtraSmall";
    string small = "Small";
    string medium= "Medium";
    string large= "Large";
    string extraLarge= "ExtraLarge";
    string tree="Tree";
    char h='h';

    private void Start()
    {
        rb = GetComponent<Rigidbody>();
        cc = GetComponent<CharacterController>();
        m_Transform = GetComponent<Transform>();
        audioSource = GetComponent<AudioSource>();
       scale = hole.localScale;
        // Integer division: a 1080-pixel-wide screen gives 21, so a 210-pixel drag becomes 10
        // units.
        divideFactor = Screen.width / 50;
        speed = 15;


        nameText.text = PlayerPrefs.GetString("PlayerName", "Guest123");

    }


    private void Update()
    {
        // Holding A grows the hole, at most once per 0.5 s because of ScaleUp's cooldown.
        if (Input.GetKey(KeyCode.A)) {
            ScaleUp();
        }


        if (Input.GetMouseButtonDown(0))
        {
            canMove = true;
            startPos = Input.mousePosition;
        }
        else if (Input.GetMouseButton(0))
        {
            // The offset is start minus current, so the move vector points opposite to the drag;
            // dragging right gives negative x.
            diff = startPos - Input.mousePosition;
            diff = diff / divideFactor;
            if (diff.x > speed)
            {
                diff.x = speed;
            }
            else if (diff.x < -speed)
            {
                diff.x = -speed;
            }
            if (diff.y > speed)
            {
                diff.y = speed;
            }
            else if (diff.y < -speed)
            {
                diff.y = -speed;
            }

            moveVector.x = diff.x;
            // Screen y of the drag drives world z; moveVector.y stays 0 and SimpleMove adds
            // gravity itself.
            moveVector.z = diff.y;

            Quaternion lookAtRotation = Quaternion.LookRotation(rb.velocity);
            // A zero velocity gives the identity rotation, whose angles are all zero, so the hole
            // keeps its last facing.
            if (lookAtRotation.eulerAngles != Vector3.zero)
            {
                hole.eulerAngles = lookAtRotation.eulerAngles;
            }

        }
        else if (Input.GetMouseButtonUp(0))
        {
            canMove = false;
            rb.velocity = Vector3.zero;

        }



    }


    void FixedUpdate()
    {
        if (canMove)
            cc.SimpleMove(moveVector);
    }

    

    private void OnTriggerEnter(Collider col)
    {
        // Any collider whose name starts with the character held in h is removed and counts as a
        // swallow, whatever its tag.
        if (col.name[0] == h)
        {
            Destroy(col.gameObject);
            ScaleUp();
        }

            if (col.CompareTag(small)|| col.CompareTag(extraSmall))
        {
            audioSource.Play();
        }
        else if (col.CompareTag(medium))
        {
            if (canEatMedium)
            {
                audioSource.Play();
            }
        }
        else if (col.CompareTag(large))
        {
            if (canEatLarge)
            {
                audioSource.Play();
            }
        }
        else if (col.CompareTag(extraLarge))
        {
            if (canEatExtraLarge)
            {
                audioSource.Play();
            }
        }
    }

    /// <summary>
    /// Small and ExtraSmall sink at any size; larger tags only after ScaleUp unlocks them.
    /// </summary>
    private void OnTriggerStay(Collider col)
    {
        if (col.CompareTag(small))
        {
            MoveDown(col.transform, 110);
            
        }
        else if (col.CompareTag(extraSmall))
        {
            MoveDown(col.transform, 110);
        }
        else if (col.CompareTag(medium))
        {
            if (canEatMedium)
            {
                MoveDown(col.transform, -95);
            }
        }
        else if (col.CompareTag(large))
        {
            if (canEatLarge)
            {
                MoveDown(col.transform, -100);
            }
        }
        else if (col.CompareTag(extraLarge))
        {
            if (canEatExtraLarge)
            {
                MoveDown(col.transform, -103);
            }
        }
    }

    /// <summary>
    /// Sinks the object 0.6 per stay call and destroys it 0.45 s later. Each call also asks for
    /// growth.
    /// </summary>
    private void MoveDown(Transform trans,float target)
    {
        Vector3 pos = trans.position;
        print(pos.y);
        pos.y -=  0.6f;
        trans.position=pos;
        Destroy(trans.gameObject, 0.45f);
        ScaleUp();
        
    }

    Vector3 scaleInc = new Vector3(0.2f, 0, 0.2f);
    /// <summary>
    /// Cleared on each growth and set again 0.5 s later by EnableScaleUp, so the many stay calls
    /// per swallowed object add at most one point per half second.
    /// </summary>
    private bool canScaleUp = true;

    public void ScaleUp()
    {
        print("Scale Up");
      if(!canScaleUp) { return; }
        canScaleUp = false;
        Invoke("EnableScaleUp", 0.5f);
        scale += scaleInc;
        hole.localScale = scale;
        score++;
        // Each growth lowers the y and z of the camera controller's diff by 0.05.
        cam.diff.y -= 0.05f;
        cam.diff.z -= 0.05f;
        
        // Thresholds are strict: the 25th point unlocks Medium, the 36th Large and the 81st
        // ExtraLarge; the multiplier written last, 17, 22 or 27, is the one kept.
        if (score > 24)
        {
            
            canEatMedium = true;
        }
        var main = m_System.main;
        if (canEatMedium) main.startSizeMultiplier = 17;
        if (score > 35)
        {
            canEatLarge = true;
        }
        main = m_System.main;
        if (canEatLarge) main.startSizeMultiplier = 22;
        if (score > 80)
        {
            canEatExtraLarge = true;
        }
        main = m_System.main;
        if (canEatExtraLarge) main.startSizeMultiplier = 27;
        speed += 0.2f;
        GameManager.instance.ScoreAdded();
    }

    private void EnableScaleUp()
    {
        canScaleUp = true;
    }
}
