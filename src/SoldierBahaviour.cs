/*
 * Registers four clips by name at start; each damage call takes 10 health and plays the hit clip,
 * and at 10 or less plays the death clip, turns off the collider and destroys the object.
 */
using UnityEngine;

public class SoldierBahaviour : MonoBehaviour
{
    public AnimationClip clipIdle, clipWalk, clipDead, clipGetHit;
    public Animation anim;
    public int health;
    // Use this for initialization
    void Start()
    {
        anim = gameObject.GetComponent<Animation>();
        // These names are the keys the Play calls look up.
        anim.AddClip(clipIdle, "idle");
        anim.AddClip(clipWalk, "walk");
        anim.AddClip(clipDead, "dead");
        anim.AddClip(clipGetHit, "gethit");
    }


    void FixedUpdate()
    {

    }

    void ApplyDamage()
    {
        Debug.Log("Damage");
        health -= 10;
        anim.Play("gethit");
        if(health <= 10)
        {
            anim.Play("dead");
            gameObject.GetComponent<CapsuleCollider>().enabled = false;
            // The 3-second delay gives the death clip time to play before removal.
            Destroy(gameObject, 3);
        }
    }
}
