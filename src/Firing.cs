/*
 * Spawns bullets at this transform's pose at most once per fireRate seconds: for the user only
 * while flagPlayerFire is set, for the robber always, flying along local -z.
 */
using UnityEngine;

public class Firing : MonoBehaviour {

	public FirePlayer firePlayer;
	public GameObject bullet;
	private float nextFire;
	public float speed = 20.0f;
	public float fireRate = 0.5f;

	GameObject gameManager;

	void  Start ()
	{
		gameManager = GameObject.Find("GameManager");
	}

	void  Update ()
	{
		// nextFire advances even when no shot is fired, so a press waits up to fireRate (0.5 s)
		// for the next tick; clearing the flag gives one bullet per press.
		if (Time.time>nextFire)
		{
			// Calculate and record when was the last shot
			nextFire = Time.time + fireRate;
			switch(firePlayer)
			{
				case FirePlayer.UserPlayer:
				{
					if(gameManager.GetComponent<GameManager>().flagPlayerFire){
						GameObject obj = Instantiate(bullet,transform.position,transform.rotation) as GameObject;
						obj.GetComponent<Rigidbody>().velocity = transform.TransformDirection(new Vector3(0,0,speed));
						gameManager.GetComponent<GameManager>().flagPlayerFire = false;}
					break;
				}
				case FirePlayer.RobberPlayer:
				{
					GameObject obj = Instantiate(bullet,transform.position,transform.rotation) as GameObject;
					obj.GetComponent<Rigidbody>().velocity = transform.TransformDirection(new Vector3(0,0,-speed));
					break;
				}
			}
		}
	}
}
