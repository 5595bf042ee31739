/*
 * Drives an NPC Animator through the bool parameters "idle" and "talking": dialog start switches
 * to talking and dialog end switches back to idle.
 */
using UnityEngine;

public class NpcAnimationController : MonoBehaviour
{ 
    [SerializeField]
    private Animator animator;
    private AnimationClip missionCompletedAnimation;

    private string curAnimation;

    private void Start() 
    {
        curAnimation = "idle";
        animator.SetBool(curAnimation, true);
    }

    public void DialogEnd()
    {
        ChangeAnimation("idle");
    }

    public void DialogStarted()
    {
        ChangeAnimation("talking");
    }

    private void ChangeAnimation(string newAnimation)
    {
        // A request for the current name returns early. Otherwise the old bool is cleared before
        // the new one is set, so only one stays true.
        if(curAnimation.Equals(newAnimation))
        {
            return;
        }

        animator.SetBool(curAnimation, false);
        animator.SetBool(newAnimation, true);
        curAnimation = newAnimation;
    }
}
