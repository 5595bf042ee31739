/*
 * Animates a caught fish as a projectile. MoveFish spawns the fish as a child of the projectile
 * transform, adds it to the camera group, and starts a coroutine that moves the projectile along a
 * parabola toward a target point. The loop runs until EndMovement clears keepGoing; EndMovement is
 * triggered by the bucket-catch end event. It then parks the projectile and shows the fish only if
 * it was caught.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using Random = UnityEngine.Random;

public class FishCaughtMotion : MonoBehaviour
{
    [SerializeField] private Transform startingPosition;
    [SerializeField] private Transform projectile;
    [SerializeField] private float firingAngle;
    [SerializeField] private float velocity;
    [SerializeField] private Transform endPosition;
    [SerializeField] private CinemachineTargetGroup cameraTargetGroup;
    [SerializeField] private Transform endPositionIndicator;
    
    private MoveFishModel moveFishModel;
    private GameObject lastFish;
    private Vector3 endDirection;
    private Vector3 targetPositionEnd;
    private float curLeapSpeed;
    private bool keepGoing = false;

    private void Start()
    {
        GameEvents.Cur.onResetState += () => lastFish?.SetActive(false);
        GameEvents.Cur.onBucketCatchEnd += (fishCaught) => EndMovement(fishCaught);
    }

    public void MoveFish(FishProperties fishProperties, Vector3 endDirection, Vector3 endPos)
    {
        endPositionIndicator.gameObject.SetActive(true);
        endPositionIndicator.position = endPos;

        targetPositionEnd = endPos;

        // Only one spawned fish exists at a time, so the previous one is destroyed first.
        if (lastFish != null)
        {
            Destroy(lastFish);
            lastFish = null;
        }

        this.endDirection = endDirection;
            
        // Parented to projectile, so translating projectile carries the fish along.
        GameObject fish = Instantiate(fishProperties.prefab, projectile.position, Quaternion.identity, projectile);
        lastFish = fish;
        moveFishModel = fish.GetComponent<MoveFishModel>();
        var sizeScale = fishProperties.GetNewSize();
        curLeapSpeed = fishProperties.leapSpeed * velocity;
        
        moveFishModel.SetSizeScale(sizeScale);
        cameraTargetGroup.AddMember(moveFishModel.Front, 1, 0);
        cameraTargetGroup.AddMember(moveFishModel.Back, 1, 0);

        projectile.rotation = Quaternion.identity;
        
        StartCoroutine(SimulateProjectile());
    }
    
    IEnumerator SimulateProjectile()
    {
        projectile.position = startingPosition.position;
        
        float target_Distance = Vector3.Distance(projectile.position, targetPositionEnd);
        
        // Range formula d = v²·sin(2θ)/g solved for v², with curLeapSpeed used as gravity.
        float squaredVelocity = target_Distance / (Mathf.Sin(2 * firingAngle * Mathf.Deg2Rad) / curLeapSpeed);
        
        // Example: distance 10, firingAngle 45 and curLeapSpeed 9.8 give squaredVelocity 98, a
        // speed of about 9.9, Vx and Vy of about 7, and a flightDuration of about 1.43 s. A
        // firingAngle near 0 or 90 degrees drives the sine toward zero and the speed without
        // bound.
        float Vx = Mathf.Sqrt(squaredVelocity) * Mathf.Cos(firingAngle * Mathf.Deg2Rad);
        float Vy = Mathf.Sqrt(squaredVelocity) * Mathf.Sin(firingAngle * Mathf.Deg2Rad);

        float flightDuration = target_Distance / Vx;
        
        // Facing the target points local z at it, the axis Translate uses for Vx below; local y
        // carries the rising and falling speed.
        projectile.rotation = Quaternion.LookRotation(targetPositionEnd - projectile.position);

        float elapse_time = 0;

        keepGoing = true;
        
        while (keepGoing)
        {
            Vector3 lastPos = projectile.position;
            
            // Vertical speed drops by curLeapSpeed per second, so the arc peaks after Vy /
            // curLeapSpeed seconds, about 0.71 s in the example above.
            projectile.Translate(0, (Vy - curLeapSpeed * elapse_time) * Time.fixedDeltaTime, Vx * Time.fixedDeltaTime);
            moveFishModel.RotateFish((projectile.position - lastPos).normalized);

            elapse_time += Time.fixedDeltaTime;

            // After flightDuration, the end event fires and the indicator hides on every step
            // until EndMovement stops the loop.
            if (elapse_time > flightDuration)
            {
                GameEvents.Cur.CaughtAnimationEnd();
                endPositionIndicator.gameObject.SetActive(false);
            }

            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Requires MoveFish to have run first, since it uses moveFishModel; the fish ends up facing
    /// the direction given to MoveFish.
    /// </summary>
    public void EndMovement(bool fishCaught)
    {
        keepGoing = false;
        projectile.position = endPosition.position;
        projectile.rotation = Quaternion.identity;
        cameraTargetGroup.RemoveMember(moveFishModel.Front);
        cameraTargetGroup.RemoveMember(moveFishModel.Back);
        moveFishModel.gameObject.SetActive(fishCaught);
        moveFishModel.ResetRotation();
        moveFishModel.RotateFish(endDirection);
    }
}
