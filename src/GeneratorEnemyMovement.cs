/*
 * Adjusts base movement for generator enemies. For a GENERATORBOSS without UseNormalCheck, a point
 * counts as reached once the position ratio is at least 1, and the path element is then cleared;
 * other types use the base check. Unless bUsualFindNewPath is set, FindNewPath skips the base
 * logic and passes the generator path element from EnemyManager straight to the enemy.
 */
using UnityEngine;

public class GeneratorEnemyMovement : BaseEnemyMovement {
    private bool m_UseNormalCheck;

    private bool m_bUsualFindNewPath;


    public override void Start() {
        base.Start();
        // This is set after base.Start, so it overrides whatever base Start assigns.
        m_bUseOffset = false;
    }


    public void NullMyPathElement() {
        m_oMyPathElement = null;
    }

    protected override bool CheckNewPoint(float fPosRatio) {
        if (m_oEnemy.m_eEnemyType == EnemyManager.eEnemyType.GENERATORBOSS) {
            if (m_UseNormalCheck)
                return base.CheckNewPoint(fPosRatio);
            else {
                if (fPosRatio >= 1) {
                    m_oMyPathElement = null;
                    return true;
                }
            }
            return false;
        }
        else {
            return base.CheckNewPoint(fPosRatio);
        }
    }

    protected override void FindNewPath() {
        if (m_bUsualFindNewPath)
            base.FindNewPath();
        else {
            //Generator is only inside buildings

            PathElement oBuildingGeneratorPath = Singleton<EnemyManager>.Instance.GetGeneratorPathElement();

            // The enemy receives that element's path type as the path to follow.
            m_oEnemy.EnteredInPathElement(oBuildingGeneratorPath.GetPathType(), oBuildingGeneratorPath);

        }
    }

    public bool UseNormalCheck {
        set {
            if (value != m_UseNormalCheck)
                m_UseNormalCheck = value;
        }
    }

    public bool bUsualFindNewPath {
        get { return m_bUsualFindNewPath; }
        set {
            if (value != m_bUsualFindNewPath)
                m_bUsualFindNewPath = value;
        }
    }
}
