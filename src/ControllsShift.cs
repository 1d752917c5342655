/*
 * Turns this object's contacts into GameManager state by tag: which car the switch button would
 * take over (newCar), whether the robber hunt has started or ended, and whether the bomb button
 * and the save flag apply. Each assignment looks the manager up by name again, so an object named
 * GameManager with that component must exist whenever a contact happens. Exit handlers undo only
 * some of what the enter handlers set.
 */
using UnityEngine;

public class ControllsShift : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	
	void OnCollisionEnter(Collision col)
	{
		// An inCar or RobberCar contact sets isPlayerCarActive, so PlayerActiveDeactive destroys
		// newCar and moves the player car to its place.
		if(col.gameObject.tag == "inCar")
		{
			GameObject.Find("GameManager").GetComponent<GameManager>().isPlayerCarActive = true;
			GameObject.Find("GameManager").GetComponent<GameManager>().controllChangeButton.SetActive(true);
			GameObject.Find("GameManager").GetComponent<GameManager>().newCar = col.gameObject.transform;
		}
		// A Player contact sets onlyPlayerCar instead, so the switch moves the player car there
		// without destroying the touched object.
		if(col.gameObject.tag == "Player"){
			GameObject.Find("GameManager").GetComponent<GameManager>().onlyPlayerCar = true;
			GameObject.Find("GameManager").GetComponent<GameManager>().controllChangeButton.SetActive(true);
			GameObject.Find("GameManager").GetComponent<GameManager>().newCar = col.gameObject.transform;
		}
		if(col.gameObject.tag == "RobberCar")
		{
			GameObject.Find("GameManager").GetComponent<GameManager>().isPlayerCarActive = true;
			GameObject.Find("GameManager").GetComponent<GameManager>().controllChangeButton.SetActive(true);
			GameObject.Find("GameManager").GetComponent<GameManager>().newCar = col.gameObject.transform;
			GameObject.Find("GameManager").GetComponent<GameManager>().robberStart = true;
		}
		// Touching the robber ends the mission only after a RobberCar contact has set robberStart;
		// GameManager.Update then shows the win text in career mode.
		if(col.gameObject.tag == "Robber")
		{
			if(GameObject.Find("GameManager").GetComponent<GameManager>().robberStart)
			{
				Debug.Log("You Earned 100 Dollars");
				GameObject.Find("GameManager").GetComponent<GameManager>().robberEnd	= true;
			}
			else
			{
				Debug.Log("You Must Find Such Type Of Car");
			}
		}
		if(col.gameObject.tag == "carshoot")
		{
			GameObject.Find("GameManager").GetComponent<GameManager>().bomb = true;
			GameObject.Find("GameManager").GetComponent<GameManager>().BombButton.SetActive(true);
			GameObject.Find("GameManager").GetComponent<GameManager>().newCar = col.gameObject.transform;
			Debug.Log("In Bomb");
		}
		// save is false while touching a save object and true once contact ends; waitForBlost
		// completes the level only when it is true.
		if(col.gameObject.tag == "save")
		{
			GameObject.Find("GameManager").GetComponent<GameManager>().save = false;
			Debug.Log("In Save");
		}
	}
	
	void OnCollisionExit(Collision col)
	{
		if(col.gameObject.tag == "inCar")
		{
			GameObject.Find("GameManager").GetComponent<GameManager>().controllChangeButton.SetActive(false);
			GameObject.Find("GameManager").GetComponent<GameManager>().BombButton.SetActive(false);
		}
		if(col.gameObject.tag == "save")
		{
			GameObject.Find("GameManager").GetComponent<GameManager>().save = true;
		}
	}

	void OnTriggerStay(Collider col)
	{
		// Stay repeats every physics step inside the trigger, so BombButton stays shown until
		// OnTriggerExit hides it.
		if(col.gameObject.tag == "bomb")
		{
			GameObject.Find("GameManager").GetComponent<GameManager>().bomb = true;
			GameObject.Find("GameManager").GetComponent<GameManager>().BombButton.SetActive(true);
			Debug.Log("In Bomb");
		}
		if(col.gameObject.tag == "save")
		{
			GameObject.Find("GameManager").GetComponent<GameManager>().save = false;
			Debug.Log("In Save");
		}
	}

	void OnTriggerExit(Collider col)
	{
		if(col.gameObject.tag == "bomb")
		{
			GameObject.Find("GameManager").GetComponent<GameManager>().bomb = false;
			GameObject.Find("GameManager").GetComponent<GameManager>().BombButton.SetActive(false);
		}
		if(col.gameObject.tag == "save")
		{
			GameObject.Find("GameManager").GetComponent<GameManager>().save = true;
		}
	}
}
