/*
 * Discards the pending tower selection when a left-button press or release casts a ray from the
 * assigned camera that lands on this object's BoxCollider.
 */
using UnityEngine;

public class DetectOutsideClick : MonoBehaviour {

	private Collider m_oThisCollider = null;

	[SerializeField] private TowerNewSelectionGUI m_oTowerNewSelectionGUI = null;
	[SerializeField] private Camera m_oCamera = null;

	private void Start() {
		m_oThisCollider = GetComponent<BoxCollider>();
	}

	private void Update() {
		if(Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0)) {
			Ray oRay = m_oCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit oHitInfo;
			if(Physics.Raycast(oRay, out oHitInfo)) {
				// Only the nearest hit counts, so any other collider in front of this one blocks
				// the discard.
				if(oHitInfo.collider == m_oThisCollider) {
					m_oTowerNewSelectionGUI.DiscardTowerSelection();
				}
			}
		}
	}
}
