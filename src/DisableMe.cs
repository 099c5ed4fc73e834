/*
 * Removes its GameObject by destroying it in both Awake and Start.
 */
using UnityEngine;

public class DisableMe : MonoBehaviour 
{
    void Awake()
    {
        Destroy(gameObject);    
    }
    void Start()
    {
        Destroy(gameObject);
    }
}
