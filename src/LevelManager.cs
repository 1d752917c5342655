/*
 * Activates the entry of Levels for Preferences.Instance.Level, counted from 1, or the last entry
 * when the level is past the list, and moves RobberCar to a random spawn point; showStory shows
 * that level's story board for 4 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class LevelManager : MonoBehaviour {
	
	public Transform[] spownRobber;
	public Transform RobberCar;
	
	
	public GameObject[] storyBoard;
	public List<GameObject> Levels = new List<GameObject>();
	// Use this for initialization
	void Start () {
		// Integer Random.Range excludes the maximum, so k indexes spownRobber from 0 to Length-1.
		int k = Random.Range(0,spownRobber.Length);
		if(Preferences.Instance.Level <= Levels.Count)
		{
			// Example: Level 2 activates Levels[1]; the robber is placed only in this branch.
			Levels[Preferences.Instance.Level-1].gameObject.SetActive(true);
			RobberCar.transform.position = spownRobber[k].transform.position;
		}
		else
		{
			Levels[Levels.Count-1].gameObject.SetActive(true);
		}
	}
	
	IEnumerator CloseObjective()
	{
		yield return new WaitForSeconds(4);
		storyBoard[Preferences.Instance.Level-1].SetActive(false);
	}
	
	public void showStory()
	{
		storyBoard[Preferences.Instance.Level-1].SetActive(true);
		StartCoroutine(CloseObjective());
	}
}
