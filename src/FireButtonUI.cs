/*
 * Holds GameManager.flagPlayerFire true from pointer press to release on this UI element; Firing
 * reads it for player shots and clears it after each one.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FireButtonUI : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

	GameObject gameManager;

	void Start ()
	{
		gameManager = GameObject.Find("GameManager");
	}

	public void OnPointerDown(PointerEventData data)
	{
		gameManager.GetComponent<GameManager>().flagPlayerFire = true;
	}

	public void OnPointerUp(PointerEventData data)
	{
		gameManager.GetComponent<GameManager>().flagPlayerFire = false;
	}
}
