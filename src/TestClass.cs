/*
 * Start calls Execute(3), which sets a to 3, 5 or 0 as the input is above, equal to or below a,
 * then logs both values.
 */
using UnityEngine;

public class TestClass : MonoBehaviour 
{
	private int a;
	public int f;

	void Start () 
	{
		Execute(3);


	}
	
	void Update () 
	{

	}

	public void Execute(int f)
	{
		if(f > a)
			a = 3;
		else if(f == a)
			a = 5;
		else
			a = 0;
		
		Debug.Log("a = " + a + " f = " + f);

	}


}
