/*
 * Makes the eyes blink: while the object is enabled, a coroutine waits a random few seconds and
 * fires the animator's blink trigger, and disabling the object stops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class SophiaEyesController : MonoBehaviour {

    [SerializeField]
    Animator anim;

    Coroutine blinkRoutine;

    void Awake()
    {
        anim = GetComponent<Animator>();
    }

    void OnEnable()
    {
        blinkRoutine = StartCoroutine(WaitRandomTimeToBlinkEyes());
    }

    IEnumerator WaitRandomTimeToBlinkEyes()
    {
        while (true)
        {
            // The integer overload excludes the upper bound, so each wait is 3 to 6 whole seconds.
            int waitTime = Random.Range(3, 7);
            yield return new WaitForSeconds(waitTime);
            anim.SetTrigger("blink");
        }
    }

    void OnDisable()
    {
        if (blinkRoutine != null)
        {
            StopCoroutine(blinkRoutine);
            blinkRoutine = null;
        }
    }
}
