/*
 * Drives a computer-controlled hole that wanders between waypoints, steers toward things its eyes
 * see and swallows tagged objects inside its trigger. Update moves the NavMeshAgent and casts rays
 * from both eyes, and Hit locks onto a seen object for three seconds. OnTriggerStay sinks edible
 * objects through MoveDown, whose ScaleUp widens the hole, raises the score, unlocks bigger tags
 * and has GameManager re-rank everyone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class EnemyController : MonoBehaviour
{

    private Rigidbody rb;

    public GameObject crown;

    private NavMeshAgent agent;
    public Transform hole;
    public Transform randPoints;
    private Transform m_Transform;
    private Vector3 scale;
    private Quaternion quaternion;

    private Transform nameTransform;
    public TextMesh nameText;

    public ParticleSystem m_System;

    public int score = 0;


    public Transform eyeLeft;
    public Transform eyeRight;
    private Vector3 agentPos;

    /// <summary>
    /// Size tiers unlocked by ScaleUp; until one is set, objects with that tag are neither chased
    /// nor swallowed.
    /// </summary>
    private bool canEatMedium=false;
    private bool canEatLarge=false;
    private bool canEatExtraLarge=false;

    private Vector3 holePos;




    private float raycastLength = 20;


    WaitForSeconds wait = new WaitForSeconds(0.1f);

    

    /// <summary>
    /// Cleared by Hit and set again three seconds later, so one target is followed before the eyes
    /// look again.
    /// </summary>
    private bool canRayCast = true;
    private void Start()
    {
        m_System = GetComponentInChildren<ParticleSystem>();
        rb = GetComponent<Rigidbody>();
        m_Transform = GetComponent<Transform>();
        scale = hole.localScale;
        agent = GetComponent<NavMeshAgent>();
        nameTransform = nameText.GetComponent<Transform>();
        // randPoints needs at least one child; the first waypoint is picked at random among them.
        agentPos = randPoints.GetChild(Random.Range(0, randPoints.childCount)).position;
        StartCoroutine(RotateEyes());
    }


    string extraSmall = "ExtraSmall";
    string small = "Small";
    string medium= "Medium";
    string large= "Large";
    string extraLarge= "ExtraLarge";
    string tree="Tree";

    private bool once = true;

    /// <summary>
    /// One sweep turns the eyes apart by 1 degree per 0.1 s for 20 steps and back for 20, about 4
    /// s, ending where it began; the last line starts a fresh sweep.
    /// </summary>
    IEnumerator RotateEyes()
    {
        for(int i= 0; i < 20; i++)
        {
            eyeLeft.Rotate(0, 1, 0);
            eyeRight.Rotate(0, -1, 0);
            yield return wait;
        }
        for (int i = 0; i < 20; i++)
        {
            eyeLeft.Rotate(0, -1, 0);
            eyeRight.Rotate(0, 1, 0);
            yield return wait;
        }
        StartCoroutine(RotateEyes());
    }

    private void Update()
    {
        // The destination is set every frame, so a change to agentPos from Hit is followed on the
        // next frame.
        agent.SetDestination(agentPos);
        if (agent.remainingDistance<1)
        {
            agentPos = randPoints.GetChild(Random.Range(0, randPoints.childCount)).position;
        }
        if (!canRayCast) { return; }
            RaycastHit hit;
            // The right eye is cast only when the left ray hits nothing, so any left hit, even on
            // an object not chased, skips the right ray that frame.
            if (Physics.Raycast(eyeLeft.position, eyeLeft.forward, out hit, raycastLength)){

                if(hit.collider.CompareTag(tree))
                {
                    Hit(hit);
                }
                else if (hit.collider.CompareTag(small))
                {
                    Hit(hit);
                }
                else if (hit.collider.CompareTag(medium))
                {
                    if (canEatMedium)
                    {
                        Hit(hit);
                    }
                }
                else if (hit.collider.CompareTag(large))
                {
                    if (canEatLarge)
                    {
                        Hit(hit);
                    }
                }
                else if (hit.collider.CompareTag(extraLarge))
                {
                    if (canEatExtraLarge)
                    {
                        Hit(hit);
                    }
                }


            }

            else if (Physics.Raycast(eyeRight.position, eyeRight.forward, out hit, raycastLength))
            {
                if (hit.collider.CompareTag(small))
                {
                    Hit(hit);
                }
                else if (hit.collider.CompareTag(medium))
                {
                    if (canEatMedium)
                    {
                        Hit(hit);
                    }
                }
                else if (hit.collider.CompareTag(large))
                {
                    if (canEatLarge)
                    {
                        Hit(hit);
                    }
                }
                else if (hit.collider.CompareTag(extraLarge))
                {
                    if (canEatExtraLarge)
                    {
                        Hit(hit);
                    }
                }
            }
    }

    private void Hit(RaycastHit hit)
    {
        canRayCast = false;
        agentPos = hit.collider.transform.position;
        Invoke("EnableRayCast", 3);
    }

    private void EnableRayCast()
    {
        canRayCast = true;
    }



    /// <summary>
    /// Runs every physics step while an object overlaps; Small and ExtraSmall are swallowed at any
    /// size, bigger tags only once ScaleUp has unlocked them.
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
                MoveDown(col.transform, 110);
            }
        }
        else if (col.CompareTag(large))
        {
            if (canEatLarge)
            {
                MoveDown(col.transform, 110);
            }
        }
        else if (col.CompareTag(extraLarge))
        {
            if (canEatExtraLarge)
            {
                MoveDown(col.transform, 110);
            }
        }
    }

    /// <summary>
    /// Each call lowers the object 0.1 and schedules its destruction 0.6 s later; with the target
    /// of 110 passed here, an object at y 0.5 drops to 0.4, is below it and is destroyed at once
    /// with one ScaleUp.
    /// </summary>
    private void MoveDown(Transform trans, float target)
    {
        Vector3 pos = trans.position;
            pos.y -= 0.1f;
            trans.position = pos;
            Destroy(trans.gameObject, 0.6f);
        if (pos.y < target)
        {

            Destroy(trans.gameObject);
            ScaleUp();
        }
        
    }

    /// <summary>
    /// Growth adds 0.2 on x and z only, so height stays fixed; after 11 growths the hole is 2.2
    /// wider than its start.
    /// </summary>
    Vector3 scaleInc = new Vector3(0.2f, 0, 0.2f);
    public void ScaleUp()
    {

        scale += scaleInc;
        hole.localScale = scale;
        once = true;
        score++;
        // Thresholds are strict: the 11th point unlocks Medium, the 21st Large and the 71st
        // ExtraLarge.
        if (score > 10)
        {
            canEatMedium = true;
        }
        var main = m_System.main;
        if (canEatMedium) main.startSizeMultiplier = 10;



        if (score > 20)
        {
            canEatLarge = true;
        }
        // The particle size multiplier is written in tier order, so the highest unlocked tier
        // leaves the final 10, 15 or 20.
        main = m_System.main;
        if (canEatLarge) main.startSizeMultiplier = 15;
        if (score > 70)
        {
            canEatExtraLarge = true;
        }
        main = m_System.main;
        if (canEatExtraLarge) main.startSizeMultiplier = 20;

        // Re-ranks the board after every point; GameManager.instance is set in GameManager's
        // Start.
        GameManager.instance.ScoreAdded();
        
    }





}
