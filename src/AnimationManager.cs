/*
 * Drives the monster's Animator, which Initialize finds on the monster image and which must be set
 * before any other call. An isDefeated flag blocks ordinary hit animations until a new monster or
 * the override clears it.
 */
using UnityEngine;

public class AnimationManager
{
    public static Animator animator;

    public static void Initialize()
    {
        animator = GameObjectRef.MonsterImage.gameObject.GetComponent<Animator>();
    }

    public static void UpdateMonster(int monsterId)
    {
        animator.SetBool("isDefeated", false);
        AnimationHelper.UpdateMonster(monsterId);
    }

    public static void PlayDeathAnimation()
    {
        animator.SetBool("isDefeated", true);
    }

    public static void PlayHitAnimation()
    {
        if (!animator.GetBool("isDefeated"))
        {
            animator.Play("Hit Animation", -1, 0f);
        }
    }

    public static void PlayHitAnimationOverride()
    {
        animator.SetBool("isDefeated", false);
        animator.Play("Hit Animation", -1, 0f);
    }
}
