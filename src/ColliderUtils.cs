/*
 * Enables or disables the Collider on a GameObject and, when asked, recursively on every
 * descendant.
 */
using UnityEngine;

public class ColliderUtils
{
    public static void SetCollider(GameObject obj, bool bActive, bool bChildrenToo)
    {
        // Only the component returned by GetComponent is switched.
        if (obj.GetComponent<Collider>() != null)
            obj.GetComponent<Collider>().enabled = bActive;

        if (bChildrenToo && obj.transform.childCount > 0)
        {
            for (int i = 0; i < obj.transform.childCount; i++)
            {
                SetCollider(obj.transform.GetChild(i).gameObject, bActive, true);
            }
        }
    }
}
