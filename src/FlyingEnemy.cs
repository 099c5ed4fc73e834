using UnityEngine;

public class FlyingEnemy : BaseEnemy {

    //Flying enemies will be children of Circle
    private const int m_ciCircleLayer = 512;


    private FlyingEnemyMovement m_oFlyingEnemyMovement;

    // Use this for initialization
    public override void Awake () {
        base.Awake ();
        // Unity's Destroy is deferred to the end of the frame, so the base movement component is
        // removed and its reference is replaced below for base-class calls.
        Destroy(m_oEnemyMovement);
        m_oFlyingEnemyMovement = m_oMovementLogicObj.AddComponent<FlyingEnemyMovement>();
        m_oEnemyMovement = m_oFlyingEnemyMovement;
    }

    public override void Spawn(GameObject[] aoPathToFollow, string sStage, int iWave){
		if(!m_bIsActive){
			// The path is copied with the player base appended as the final node, so flying
			// enemies head there after the given path.
			GameObject[] aoPathFlying = new GameObject[aoPathToFollow.Length + 1];

			for(int i = 0; i < aoPathToFollow.Length; ++i){
				aoPathFlying[i] = aoPathToFollow[i];
			}
			aoPathFlying[aoPathToFollow.Length] = Singleton<PlayerBase>.Instance.gameObject;

			base.Spawn(aoPathFlying, sStage, iWave);
		}
    }

	protected override void Die(bool bWithDeadAnimation){

		//Flying enemies behave differently. When Flying Enemies die, they search for the closest circle layer and stick to it so
		//that it seems as if it were falling from the lower circle layers.
		RaycastHit[] hits;
		Vector3 rayPosition = this.gameObject.transform.position;
		rayPosition.z -= 0.1f;

		hits = Physics.RaycastAll(rayPosition, -this.gameObject.transform.forward, float.PositiveInfinity, m_ciCircleLayer);

		// Keeps the hit circle with the lowest z. If nothing is hit, the parent stays unchanged.
		float fClosestToZero = 0;
		Circle oClosestCircle = null;
		for(int i = 0; i < hits.Length; ++i){
			RaycastHit hit = hits[i];
			Circle oCircle = (Circle)hit.collider.GetComponent("Circle");

			if(oCircle != null){
				float fActualZ = oCircle.transform.position.z;
				if((oClosestCircle == null) || (fActualZ < fClosestToZero)){
					fClosestToZero = fActualZ;
					oClosestCircle = oCircle;
				}
			}
		}


		if(oClosestCircle != null){
			this.gameObject.transform.parent = oClosestCircle.transform;
		}

		// Reparenting happens first so the death sequence runs while attached to the chosen
		// circle.
		base.Die(bWithDeadAnimation);
	}


    public override void EnemyHitCenter() {
        base.EnemyHitCenter();

        // Only reparent if the base call marked this enemy as hit.
        if (m_bHit) {
            //Stick the falling enemy on the middle circle layer so that the falling effect is nicer
            gameObject.transform.parent = Singleton<CirclesManager>.Instance.GetCircle(0).transform;
        }
    }


    public override void EnteredInPathElement(GameObject[] aoPathToFollow, PathElement oPathElement){
		//Override function from component so that it does not try to go to the next path node
	}
}
