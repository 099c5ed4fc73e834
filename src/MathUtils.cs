// Geometry helpers: point-to-segment distance and moving a point from one camera's view onto a plane seen by another camera.
using UnityEngine;

public static class MathUtils
{
	// False when vPoint does not project onto the segment vA-vB; otherwise vDistance is |vPoint - projection| on each axis.
	public static bool SegmentToPointDistance(Vector2 vA, Vector2 vB, Vector2 vPoint, out Vector2 vDistance)
	{
		float fDX = vB.x - vA.x;
		float fDY = vB.y - vA.y;
		// fT is the projection along the segment: 0 at vA, 1 at vB. For A(0,0), B(10,0), P(4,3),
		// fT is 0.4 and the distance is (0,3).
		float fT = ((vPoint.x - vA.x) * fDX + (vPoint.y - vA.y) * fDY) / (fDX * fDX + fDY * fDY);
		vDistance = Vector2.zero;
		// This is written as a negated range test so that a zero-length segment, where fT is NaN,
		// also returns false.
		if (!(fT >= 0f && fT <= 1f))
			return false;
		vDistance = new Vector2(Mathf.Abs(vPoint.x - vA.x - fDX * fT), Mathf.Abs(vPoint.y - vA.y - fDY * fT));
		return true;
	}

	// The point of oPlane that oTo shows at the screen position where oFrom shows vPoint.
	public static Vector3 TrasformPointFromCameraToCamera(Camera oFrom, Camera oTo, Plane oPlane, Vector3 vPoint)
	{
		Ray oRay = oTo.ScreenPointToRay(oFrom.WorldToScreenPoint(vPoint));
		float fDistance;
		oPlane.Raycast(oRay, out fDistance);
		return oRay.GetPoint(fDistance);
	}
}
