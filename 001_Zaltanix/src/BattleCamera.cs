/*
 * Moves the camera back and forth along a path through scene waypoints, and can add a short random
 * shake on top. Start puts the camera on the first waypoint and builds a DOTween path that loops
 * forever in yoyo mode; pressing A rebuilds the path from the waypoints' current positions. Shake
 * starts a coroutine that picks a new offset every 0.05–0.15 seconds, and LateUpdate lerps the
 * position toward that offset. The coroutine and LateUpdate share isShaking, offsetShakeCamera and
 * startShakePosition.
 */
using UnityEngine;
using Zenject;
using DG.Tweening;
using System;
using System.Collections.Generic;

public class BattleCamera : MonoBehaviour
{
    // Look camera
    [SerializeField] bool LookAtDummy = false;
    [SerializeField] GameObject DummyCamLookAt;

    // Move camera route
    [SerializeField] GameObject[] CameraWaypoints;
    [SerializeField] float Duration;
    [SerializeField] int Resolution;
    Vector3[] Waypoints;

    float startShakeTime;
    float finishShakeTime;
    Vector3 startShakePosition;
    Vector3 originalPosition;
    bool isShaking = false;
    Vector3 offsetShakeCamera = Vector3.zero;

    void Start()
    {
        // CameraWaypoints needs at least one element, because the camera takes the first
        // waypoint's position and rotation.
        this.transform.position = CameraWaypoints[0].transform.position;
        this.transform.localRotation = CameraWaypoints[0].transform.localRotation;
        startShakePosition = this.transform.position;
        originalPosition = this.transform.position;

        CreateTweens();
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.A))
        {
            RecalculateWayPoints();
            CreateTweens();
        }

		if (LookAtDummy)
		{
            transform.LookAt(DummyCamLookAt.transform.position);
		}
    }

    void LateUpdate()
    {
        if (isShaking)
        {
            // The lerp factor is the number of seconds since Shake was called, and Vector3.Lerp
            // clamps it to 1. So one second after the shake starts, the camera sits at the full
            // offset from startShakePosition.
            transform.position = Vector3.Lerp(startShakePosition, startShakePosition + offsetShakeCamera, Time.time - startShakeTime);
        }
        else
        {

        }
    }

    public void Shake(float duration, float magnitude)
    {
        if (!gameObject.activeInHierarchy) return;
        // A call made while a shake is running is ignored. It is not queued and does not restart
        // the shake.
        if (isShaking) return;
        isShaking = true;
        originalPosition = transform.position;
        startShakePosition = transform.position;
        startShakeTime = Time.time;

        StartCoroutine(ShakeTimer(duration, magnitude));
    }

    System.Collections.IEnumerator ShakeTimer(float duration, float magnitude)
    {
        float elapsed = 0.0f;
        float xSign = 1;
        float ySign = 1;
        float zSign = 1;

        // Each axis starts with a random sign, and the loop flips every sign on each step, so the
        // offset swings back and forth.
        if (UnityEngine.Random.Range(0f, 1f) > 0.5f)
        {
            xSign = -1;
        }

        if (UnityEngine.Random.Range(0f, 1f) > 0.5f)
        {
            ySign = -1;
        }

        if (UnityEngine.Random.Range(0f, 1f) > 0.5f)
        {
            zSign = -1;
        }
        while (elapsed < duration)
        {
            float randomWait = UnityEngine.Random.Range(0.05f, 0.15f);
            xSign *= -1;
            ySign *= -1;
            zSign *= -1;
            // Amplitude falls off with the time left. For example, with magnitude 2, duration 1
            // and elapsed 0.4, x is at most 2·0.5·0.6 = 0.6, and the other two axes are at most
            // 1.2.
            float x = UnityEngine.Random.Range(0f, 1f) * magnitude * 0.5f * (duration - elapsed) * xSign;
            float z = UnityEngine.Random.Range(0f, 1f) * magnitude * (duration - elapsed) * ySign;
            float y = UnityEngine.Random.Range(0f, 1f) * magnitude * (duration - elapsed) * zSign;
            offsetShakeCamera = new Vector3(x, y, z);
            elapsed += randomWait;

            yield return new WaitForSeconds(randomWait);
            // Each new offset is measured from wherever the camera is after the wait.
            startShakePosition = transform.position;
        }
        finishShakeTime = Time.time;
        offsetShakeCamera = Vector3.zero;
        isShaking = false;
    }

    void RecalculateWayPoints()
    {
        List<Vector3> newWay = new List<Vector3>();

        foreach (var waypoint in CameraWaypoints)
        {
            newWay.Add(waypoint.transform.position);
        }

        Waypoints = newWay.ToArray();
    }

    /// <summary>
    /// Kills any tween already running on this transform, then builds a linear path through
    /// Waypoints that takes Duration seconds and repeats forever in yoyo mode (-1 loops).
    /// </summary>
    void CreateTweens()
    {
        RecalculateWayPoints();

        // Reset
        transform.DOKill();
        // Tween Params
        TweenParams parms = new TweenParams()
            .SetEase(Ease.Linear);
        
        // Create the Path
        transform.DOPath(Waypoints, Duration, PathType.Linear, PathMode.Full3D, Resolution, Color.cyan)
        .SetAs(parms).SetLoops(-1, LoopType.Yoyo);
    }
}
