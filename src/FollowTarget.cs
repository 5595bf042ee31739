/*
 * Moves a set of followers toward a target plus an offset, optionally pinning chosen axes to fixed
 * values. Start gathers the audio, particle and transform followers into one list. In FixedUpdate
 * each follower is moved part of the way to the target and can face a look target. Particle
 * followers stop emitting when the target is inactive. When a follower gets near the target by a
 * distance measure, updating pauses for updateRate seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class FollowTarget : MonoBehaviour {

    [SerializeField] Transform target;
    [SerializeField] Transform lookTarget;

    [SerializeField] Vector3 offset;

    [SerializeField] Vector3 lockPosition;
    [SerializeField] bool LockX;
    [SerializeField] bool LockY;
    [SerializeField] bool LockZ;

    [SerializeField] float updateRate;
    List<Follower> followers;

    [SerializeField] AudioFollower[] audioFollowers;
    [SerializeField] ParticleFollower[] particleFollowers;
    [SerializeField] Follower[] transformFollowers;

    float updateRateCounter;

    bool updating;

    public void Start(){

        followers = new List<Follower>();
        followers.AddRange(audioFollowers);
        followers.AddRange(particleFollowers);
        followers.AddRange(transformFollowers);

        updateRateCounter = 0;
        updating = true;
    }

    public void FixedUpdate() {

        // While paused, time builds up until updateRate is reached, and then updating resumes on
        // the next step.
        if(updateRateCounter < updateRate && !updating){
            updateRateCounter += Time.fixedDeltaTime;
            return;
        }

        updating = true;

        foreach (Follower f in followers)
        {
            Vector3 targetPosition = target.position + offset;

            Vector3 finalPosition = f.transform.position;

            // smoothness is the fraction of the remaining distance covered each step, and Lerp
            // clamps it to 0–1. A value of 1 snaps to the target, and 0.5 halves the gap each
            // step.
            finalPosition = Vector3.Lerp(f.transform.position, 
                        targetPosition, 
                        f.smoothness);
                            
            
            if(LockX){
                finalPosition.x = lockPosition.x;
            }
            if(LockY){
                finalPosition.y = lockPosition.y;
            }
            if(LockZ){
                finalPosition.z = lockPosition.z;
            }

            f.transform.position = finalPosition;

            if(f.isFacingTarget)
                f.transform.LookAt(lookTarget);


            if(f.targetActiveStatus){
                if(!target.gameObject.activeInHierarchy){
                    f.Stop();
                }
            }

            // The measure compares lengths of position vectors, not the distance between the
            // follower and the target. Any follower that passes this test pauses all of them.
            if(Mathf.Abs((f.transform.position + lockPosition).magnitude - target.position.magnitude) < 0.1f){
                updating = false;
                updateRateCounter = 0;
            }

        }
    }

    public void SetOffset(Vector3 vector3){
        offset = vector3;
    }

    public void SetTarget(Transform newTarget){
        target = newTarget;
    }

    public void SetTargetLook(Transform newTarget){
        lookTarget = newTarget;
    }
}

[System.Serializable]
public class Follower{
    public Transform transform;
    public float smoothness = 1;
    public bool targetActiveStatus = false;

    public bool isFacingTarget = false;

    public virtual void Stop(){}
}

[System.Serializable]
public class ParticleFollower : Follower{
    public ParticleSystem ps;

    public override void Stop()
    {
        ps.Stop(true, ParticleSystemStopBehavior.StopEmitting);
    }
}

[System.Serializable]
public class AudioFollower : Follower{
    public AudioSource ps;

    public override void Stop()
    {
    }
}
