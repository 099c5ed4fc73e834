using UnityEngine;
using System.Collections;

/// <summary>
/// Boot scene entry point. It opens the main menu directly or, on builds that need the expansion
/// file, only after the main OBB has loaded.
/// </summary>
public class Boot : MonoBehaviour
{
    #region Constants

    private const string m_ksLevelToLoad = "MenuLevel";
    private const string m_ksFirstLoad = "FirstLoad";
    private const string m_ksAchInit = "AchInit";
    
    private const string m_ksDeviceInfoCategory = "DeviceInfo:";
    private const string m_ksDeviceModelEvent = "DeviceModel";
    private const string m_ksOSEvent = "OperatingSystem";
    private const string m_ksProcessorTypeEvent = "ProcessorType";
    private const string m_ksGraphicDeviceEvent = "GraphicDevice";
    private const string m_ksGraphicMemoryEvent = "GraphicMemory";
    private const string m_ksSystemMemoryEvent = "SystemMemory";

    #endregion Constants

    #region Inspector_Members

    [SerializeField] private bool m_bAmazon;
    [SerializeField] private sGUIImage m_oSplashScreenGUI;
    [SerializeField] private Texture m_oJalroniaSplash;
    [SerializeField] private Texture m_oLantaRaSplash;

    #endregion Ispector_Members

    #region Members

    string m_sExpPath;
    string m_sMainPath;
    // Marca si he cargado o no ya los archivos del bundle.
    private bool m_bLoading = false;

    TimerUtils m_oTimer = null;

    #endregion Members

    #region Unity_Methods

    void Awake()
    {
        m_oTimer = gameObject.AddComponent<TimerUtils>() as TimerUtils;

        // These keys are reset on every launch, so menu state from a previous session does not
        // carry over.
        PlayerPrefs.SetInt(m_ksFirstLoad, 1);
        PlayerPrefs.SetInt(m_ksAchInit, 1);
        PlayerPrefs.SetInt(LevelMenuSliceManager.s_ksLevelButtonToFocusOn, -1);

        PlayerPrefs.DeleteKey(MenuSliceManager.m_ksWheelDegrees);
        PlayerPrefs.DeleteKey(LevelMenuSliceManager.s_ksLevelButtonToFocusOn);

        PlayerPrefs.Save();
        Application.targetFrameRate = 60;

        // Amazon builds and the editor skip the OBB step and open the menu after half a second.
        // All other builds are handled from Update.
        if(m_bAmazon || Application.isEditor)
        {
            m_oTimer.Start(0.5f, LoadMainMenu);
        }
    }

    public void LoadMainMenu()
    {
        Application.LoadLevel(m_ksLevelToLoad);
    }

    void Update()
    {
        // If we want to load the main menu dependent of the BUNNDLE data.
        if (m_bLoading == false && !m_bAmazon && !Application.isEditor)
        {
            // Set before the call so that Update starts the OBB load only once.
            m_bLoading = true;
            LoadOBBFile();
        }
    }
	
    void LoadOBBFile()
    {
        // Primero localizamos los archivos
        m_sExpPath = GooglePlayDownloader.GetExpansionFilePath ();
        m_sMainPath = GooglePlayDownloader.GetMainOBBPath (m_sExpPath);
		
        // Si no hubo una descarga de los archivos OBB, tratamos de cargarlos.
        if (m_sMainPath == null)
        {
            GooglePlayDownloader.FetchOBB ();
        }
		
        // Hacemos iniciar a la aplicacion una vez que ya se haya hecho la descarga
        StartCoroutine(LoadLevel());
    }
	
    protected IEnumerator LoadLevel()
    {
        // Mientras aun no haya terminado la descarga inicial
        while(m_sMainPath == null)
        {
            m_sMainPath = GooglePlayDownloader.GetMainOBBPath (m_sExpPath);
            // Hacemos una pequeña espera hasta que ya termine la descarga (si fue necesaria)
            yield return new WaitForSeconds (0.5f);
        }
        // Ya teniendo los archivos descargados, cargamos el archivo OBB principal
        string uri = "file://" + m_sMainPath;
        // The cache entry is keyed by the file URI together with version 0.
        WWW www = WWW.LoadFromCacheOrDownload(uri, 0);
		
        // Esperamos a que termine la carga
        yield return www;
		
        // Una vez que ya este todo listo, cargamos el primer nivel
        if (www.error != null)
        {
            Debug.Log("www.error: " + www.error);
        }
        else
        {
            m_oTimer.Start(0.5f, LoadMainMenu);
        }
    }
    #endregion Unity_Methods
}
