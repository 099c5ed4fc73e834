/*
 * Holds a static low-graphics flag that Init computes from the runtime platform: iOS and Android
 * have their own routines, and any other platform sets the flag to true. Until Init runs,
 * UseLowGraphic reads false.
 */
using UnityEngine;

public class DeviceInformation
{
    private static bool m_bUseLowGraphic = false;

    public static void Init()
    {
        ComputeGraphicCapabilities();
    }

    public static bool UseLowGraphic
    {
        get
        {
            return m_bUseLowGraphic;
        }
    }

    private static void ComputeGraphicCapabilities()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                ComputeGraphicCapabilitiesIOS();
                break;

            case RuntimePlatform.Android:
                ComputeGraphicCapabilitiesAndroid();
                break;

            default:
                m_bUseLowGraphic = true;
                break;
        }
    }

    private static void ComputeGraphicCapabilitiesIOS()
    {

    }

    private static void ComputeGraphicCapabilitiesAndroid()
    {

    }
}
