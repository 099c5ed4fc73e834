/*
 * Positions a menu wheel when it is activated and saves its angle when it is deactivated. Activate
 * takes the wheel's limits from the first and last entries of m_afButtonFocusDegrees. When the
 * starting angle is reset, it reads the stored wheel angle, which a pending new-world focus or a
 * pending level-button index can override. Each pending key is cleared and saved once it has been
 * applied. Deactivate writes the current angle back through StoreCurrentAngle for the next
 * Activate to read.
 */
using UnityEngine;

public class LevelMenuSliceManager : MenuSliceManager
{

    /*MEGA HACK*/
    public static string s_ksLevelButtonToFocusOn = "LevelButtonToFocusOn";
    /*END_MEGA HACK*/

    private const string m_ksNewWorldToFocusOn = "NewWorldToFocusOn";

    private const float m_kfReachTargetSpeed = 45.0f;

    [SerializeField]
    private float[] m_afButtonFocusDegrees;

    [SerializeField]
    private bool m_bUseStoredDegree = true;

    private bool m_bReachTargetAngle = false;


    public override void Update()
    {
        // The base update runs only while m_bReachTargetAngle is false; Activate clears it.
        if ( !m_bReachTargetAngle )
            base.Update();
    }

    public override void Activate( bool bResetStartingAngle )
    {
        m_bReachTargetAngle = false;

        // With an empty array, the limits keep whatever values they already had.
        if ( m_afButtonFocusDegrees.Length > 0 )
        {
            m_fMinAngle = m_afButtonFocusDegrees[ 0 ];
            m_fMaXAngle = m_afButtonFocusDegrees[ m_afButtonFocusDegrees.Length - 1 ];
        }

        if ( bResetStartingAngle )
        {
            // Use different starting angle each scene change
            m_fStartingAngle = m_bUseStoredDegree ? PlayerPrefs.GetFloat( MenuSliceManager.m_ksWheelDegrees, m_fMinAngle ) : m_fMinAngle;

            m_fCurrentAngle = m_fStartingAngle;

            if ( m_bUseStoredDegree )
            {
                int iNewWorldFocus = PlayerPrefs.GetInt( m_ksNewWorldToFocusOn, 0 );

                if ( iNewWorldFocus != 0 )
                {
                    // The key is cleared before the target is applied, so each world focus is used
                    // only once.
                    PlayerPrefs.SetInt( m_ksNewWorldToFocusOn, 0 );

                    PlayerPrefs.Save();

                    float fAngleTarget = 0.0f;

                    // Each case takes the midpoint of two neighbouring entries: with entries 5 and
                    // 6 at 100 and 120, case 1 gives 110. Case 4 reads entry 18, so it needs at
                    // least 19 entries.
                    switch ( iNewWorldFocus )
                    {
                        case 1: fAngleTarget = ( m_afButtonFocusDegrees[ 5] +  m_afButtonFocusDegrees[ 6] ) / 2.0f;     break;
                        case 2: fAngleTarget = ( m_afButtonFocusDegrees[ 9] +  m_afButtonFocusDegrees[10] ) / 2.0f;     break;
                        case 3: fAngleTarget = ( m_afButtonFocusDegrees[13] +  m_afButtonFocusDegrees[14] ) / 2.0f;     break;
                        case 4: fAngleTarget = ( m_afButtonFocusDegrees[17] +  m_afButtonFocusDegrees[18] ) / 2.0f;     break;
                        default: fAngleTarget = 275.0f;                                                                 break;
                    }

                    if ( m_fCurrentAngle != fAngleTarget )
                    {
                        m_fCurrentAngle = m_fStartingAngle = fAngleTarget;
                    }
                }
                else
                {
                    /*MEGA HACK*/
                    int   iLevelButtonToFocusOn = PlayerPrefs.GetInt( s_ksLevelButtonToFocusOn, -1);

                    // The key is cleared only when the angle actually changes; if the wheel
                    // already sits on that button, the key stays set.
                    if ( iLevelButtonToFocusOn != -1 && iLevelButtonToFocusOn  < m_afButtonFocusDegrees.Length && m_fCurrentAngle != m_afButtonFocusDegrees[ iLevelButtonToFocusOn ]  )
                    {
                        m_fCurrentAngle = m_fStartingAngle = m_afButtonFocusDegrees[iLevelButtonToFocusOn];

                        PlayerPrefs.SetInt( s_ksLevelButtonToFocusOn, -1 );
                        PlayerPrefs.Save();
                        /*FIN_MEGA HACK*/
                    }
                }
            }
        }

        // The base activation runs last, after the starting and current angles have been chosen.
        base.Activate( bResetStartingAngle );
    }

    public override void Deactivate()
    {
        base.Deactivate();

        StoreCurrentAngle();
    }

    public void StoreCurrentAngle()
    {
        // A zero angle is never written, so it cannot replace a previously stored angle.
        if ( m_fCurrentAngle != 0.0f && m_bUseStoredDegree )
        {
            PlayerPrefs.SetFloat( MenuSliceManager.m_ksWheelDegrees, m_fCurrentAngle );
            PlayerPrefs.Save();
        }
    }
}
