// Vector helpers.
using UnityEngine;

public static class VectorUtils
{
	// Angle in degrees from vFrom to vTo, signed about vAxis as Vector3.SignedAngle signs it (so unsigned when vAxis is vFrom).
	public static float Angle(Vector3 vFrom, Vector3 vAxis, Vector3 vTo)
	{
		float fAngle = Vector3.Angle(vFrom, vTo);
		// The sign depends on whether the normal of vFrom and vTo faces along vAxis.
		return Vector3.Dot(vAxis, Vector3.Cross(vFrom, vTo)) < 0f ? -fAngle : fAngle;
	}
}
