/*
 * Self-destructing projectile: it removes itself one second after spawning, or 0.2 seconds after
 * any collision, and sends ApplyDamage with its damage to objects tagged Soldier or Robber,
 * without requiring a receiver.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{

	public float damage = 10.0f;
	
	void Start ()
	{	
		Destroy (gameObject, 1.0f);
	}
	
	
	void OnCollisionEnter (Collision hit)
	{
		
		Destroy (gameObject, 0.2f);

		if (hit.gameObject.tag == "Soldier") {
						Debug.Log ("Arrow Hitted");
						hit.gameObject.SendMessage ("ApplyDamage", damage, SendMessageOptions.DontRequireReceiver);	
				}
		
		if (hit.gameObject.tag == "Fire") {
			Debug.Log ("Hitted To Fire");
		}
		else if (hit.gameObject.tag == "Robber") {
			hit.gameObject.SendMessage ("ApplyDamage", damage, SendMessageOptions.DontRequireReceiver);
		}
		
	}
		
}
