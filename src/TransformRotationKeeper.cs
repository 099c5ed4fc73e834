/*
 * Resets the object's world rotation to identity every frame.
 */
using UnityEngine;

public class TransformRotationKeeper : MonoBehaviour 
{
	void Update ()
	{
        transform.rotation = Quaternion.identity;
	}
}
