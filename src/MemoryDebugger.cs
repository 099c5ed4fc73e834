/*
 * Logs the count and names of every GameObject Unity has loaded, including assets and inactive
 * objects, when four fingers touch the screen or D is pressed.
 */
using UnityEngine;
using System.Collections.Generic;

public class MemoryDebugger : MonoBehaviour 
{
	bool m_bPrintingObjects;

	void Start () 
	{
	}
		
	void Update () 
	{
		// The latch is set after a print and cleared when four touches are not present or D is not
		// held, which allows the next print.
		if(m_bPrintingObjects == false)
		{
			if(Input.touchCount == 4 || Input.GetKeyDown(KeyCode.D))
			{
				PrintLoadedObject();
				m_bPrintingObjects = true;
			}
		}
		else
		{
			if(Input.touchCount != 4 || Input.GetKeyUp(KeyCode.D) || Input.GetKey(KeyCode.D) == false)
			{
				m_bPrintingObjects = false;
			}
		}
	}

	void PrintLoadedObject()
	{
		List<GameObject> aoList = GetAllObjectsInScene();

		Debug.Log("Total Loaded = " + aoList.Count);
		string sLoadedObjects = string.Empty;

		foreach(GameObject go in aoList)
		{
			sLoadedObjects = sLoadedObjects + "\n Loaded = " + go.name;
		}

		Debug.Log(sLoadedObjects);
	}

	List<GameObject> GetAllObjectsInScene()
	{
		List<GameObject> objectsInScene = new List<GameObject>();

		foreach (GameObject go in Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[])
		{
			// Only these two exact flag values are skipped; objects with other flag combinations
			// are listed.
			if(go.hideFlags == HideFlags.NotEditable || go.hideFlags == HideFlags.HideAndDontSave)
			continue;

			objectsInScene.Add(go);
		}

		return objectsInScene;
	}
}
