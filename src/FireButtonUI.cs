using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Only sets the fire flag. Firing reads it and clears it after one shot, so holding the button
/// fires once per press.
/// </summary>
public class FireButtonUI : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

	//Player
	GameObject player;

	void Start ()
	{
		player = GameObject.Find("GameManager");
	}

	public void OnPointerDown(PointerEventData data)
	{
		player.GetComponent<GameManager>().flagPlayerFire = true;
	}

	public void OnPointerUp(PointerEventData data)
	{
		player.GetComponent<GameManager>().flagPlayerFire = false;
	}
}
