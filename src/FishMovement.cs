/*
 * Drives a hooked fish by pushing the float's rigidbody with impulses along a direction that
 * swings left and right. StartMovingFish sets the fish, float and starting heading and gives the
 * first push. After that, FixedUpdate fills a delay meter and pushes again each time it is full.
 * Game events reset the catching stage or set the catching state and stage, and they can force an
 * extra push at any time. The delay for each push depends on that catching state, and the first
 * push after each change of direction uses the feedback multiplier.
 */
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class FishMovement : MonoBehaviour
{
    FishProperties fishProperties;
    WaterFloat fishingFloat;
    bool fishIsMoving = false;
    int lastMovementDirection = 0;

    Vector3 movementOrientation;

    bool isPlayerPulling;
    bool fishCanSuperPull;

    float changeDirectionTimeBuildUp = 0;

    float speedToApply;

    /// <summary>
    /// Rate at which the delay meter fills per second, so a push happens about every
    /// 1/curDelaySpeed seconds; it stays 0 for any catching state other than Struggling or CanPull,
    /// and then the meter never fills.
    /// </summary>
    float curDelaySpeed;
    float curDelayBuildUp;

    CatchingStateEnum catchingStateEnum;

    int curCatchingStage;

    void OnDrawGizmos(){
        if (fishingFloat != null){
            Gizmos.color = Color.black;
            Gizmos.DrawLine(fishingFloat.Rb.position, fishingFloat.Rb.position + movementOrientation);
        }

    }

    private void Start()
    {
        curDelayBuildUp = 0;
        GameEvents.Cur.onFishingStateChanged += (FishingState newState, FishProperties c) =>
        {
            if (newState == FishingState.Throw) curCatchingStage = 0;

        };

        GameEvents.Cur.onCatchingStateChanged += (CatchingStateEnum newCatchingState, int newCatchingStage) =>
        {
            this.catchingStateEnum = newCatchingState;
            this.curCatchingStage = newCatchingStage;

            if(catchingStateEnum == CatchingStateEnum.CanPull)
                CalculateMovement();

        };

        GameEvents.Cur.onFailedPrecisionCheck += () =>
        {
            CalculateMovement();
        };
    }

    private void FixedUpdate()
    {
        if(fishIsMoving){
            // With curDelaySpeed 2 and a 0.02 s step, the meter gains 0.04 per step and reaches 1
            // after 25 steps, about 0.5 s; the clamp makes the equality test below reliable.
            curDelayBuildUp += Time.deltaTime * curDelaySpeed;
            curDelayBuildUp = Mathf.Clamp(curDelayBuildUp, 0, 1);

            if(curDelayBuildUp == 1)
                CalculateMovement();

            changeDirectionTimeBuildUp += Time.fixedDeltaTime;

            // A timed direction change only happens when the fish allows it, and resetting the
            // timer here keeps it from firing again on the next step.
            if (fishProperties.canChangeDirectionWithTime && changeDirectionTimeBuildUp > fishProperties.changeDirectionTime){
                changeDirectionTimeBuildUp = 0;
                ChangeMovementDirection();
            };
        }
    }

    public void FishNotMoving(){
        fishIsMoving = false;
    }

    public void SetPlayerPulling(bool isPlayerPulling){
        this.isPlayerPulling = isPlayerPulling;
    }

    /// <summary>
    /// Player input turns the fish, adds the pull impulse directly to the float, and decides
    /// whether the automatic pushes continue.
    /// </summary>
    public void FishControlled(Vector3 pullForce, bool fishCanKeepMoving){
        ChangeMovementDirection();

        fishingFloat.Rb.AddForce(pullForce, ForceMode.Impulse);        

        fishIsMoving = fishCanKeepMoving;
    }

    public void StartMovingFish(FishProperties fishProperties, WaterFloat fishingFloat, Vector3 movementOrientation){

        this.fishProperties = fishProperties;
        this.fishingFloat = fishingFloat;
        this.movementOrientation = movementOrientation;

        fishIsMoving = true;

        // The direction is turned before the first push, so that push is a feedback push.
        ChangeMovementDirection();
        CalculateMovement();
    }

    public void ChangeMovementDirection(){
        GetNewDirection(fishProperties.minAngleDirectionChange, fishProperties.maxAngleDirectionChange);
        // The next CalculateMovement uses pullFeedbackSpeed once and then clears this flag.
        fishCanSuperPull = true;
        
        changeDirectionTimeBuildUp = 0;
    }

    Vector3 GetNewDirection(float minAngleChange, float maxAngleChange){
        int direction = 1;

        if(Random.Range(0,2) == 1){
            direction = 1;
        }else{
            direction = -1;
        }

        // After the first call, the sign strictly alternates. For example, a turn of +20° is
        // always followed by a turn of -min to -max degrees.
        if(lastMovementDirection == direction){
            direction *= -1;
        }

        lastMovementDirection = direction;

        float randomAngle = Random.Range(minAngleChange,maxAngleChange) * direction;

        // The rotation is around the world Y axis, so the heading turns in the horizontal plane
        // and keeps its length.
        movementOrientation = Quaternion.Euler(0, randomAngle,0) * movementOrientation;

        return movementOrientation;
    }

    IEnumerator MoveFish(){

        do{
            CalculateMovement();

            yield return new WaitForSeconds(curDelaySpeed);
        }while(fishIsMoving);

    }

    void CalculateMovement(){
        // The meter is reset on every push, including pushes forced by events, so the next timed
        // push counts from now.
        curDelayBuildUp = 0;
        curDelaySpeed = GetNewDelayTime();

        if(!fishCanSuperPull){
            if(!isPlayerPulling){
                speedToApply = fishProperties.speed;
            }else{
                speedToApply = fishProperties.speed * fishProperties.speedBeingPulled;
            }
        }else{
            speedToApply = fishProperties.speed * fishProperties.pullFeedbackSpeed;
            fishCanSuperPull = false;
        }

        ApplyForce(movementOrientation, speedToApply);
    }

    float GetNewDelayTime(){
        float time = 0;

        switch (catchingStateEnum)
        {
            case CatchingStateEnum.Struggling:
            time =  Random.Range(fishProperties.minSwimRate, fishProperties.maxSwimRate);
            break;
            case CatchingStateEnum.CanPull:
            // In CanPull the delay comes from the current stage's entry, so curCatchingStage must
            // be a valid index into catchingStages_1.
            time = fishProperties.catchingStages_1[curCatchingStage].speed;
            break;
        }

        return time;
    }

    void ApplyForce(Vector3 orientation, float speed){

        GameEvents.Cur.OnFishMoved(fishProperties);

        // The push is applied at PullForcePosition rather than the centre of mass, so it can also
        // rotate the float.
        fishingFloat.Rb.AddForceAtPosition(orientation * speed, fishingFloat.PullForcePosition.position, ForceMode.Impulse);
        // A downward impulse of one fifth of the speed goes with each push. For example, a speed
        // of 10 gives a downward impulse of 2.
        fishingFloat.Rb.AddForce(Vector3.down * speed / 5, ForceMode.Impulse);
    }
}
