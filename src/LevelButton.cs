using UnityEngine;

/// <summary>
/// LevelButton component, has a reference to the star images of the button and allows to change how many are lit
/// </summary>
public class LevelButton : MonoBehaviour
{
	[SerializeField] private sGUIImage[] m_aoLevelStars;

	[SerializeField] private Texture m_oStarOff;
	[SerializeField] private Texture m_oStarOn;
    private const string m_sStarPath = "GUI/LevelMenu/";

	/// <summary>
	/// On awake, load the star textures matching the current quality
	/// </summary>
 	private void Awake()
	{
        // Skipped outside play mode, so the serialized textures stay as assigned. The path is the
        // folder plus texture name plus quality suffix.
        if (Application.isPlaying)
        {
            m_oStarOff = Resources.Load(m_sStarPath + m_oStarOff.name + Quality.GetQualitySuffix()) as Texture;
		    m_oStarOn = Resources.Load(m_sStarPath + m_oStarOn.name + Quality.GetQualitySuffix()) as Texture;
        }
	}

	private void Start()
	{
        
	}

	private void Update()
	{
		//Keep normal rotation on the label, avoiding the overall rotation of the level button
		transform.rotation = Quaternion.identity;
	}

	
	public void HideStars()
	{
		for (int i = 0; i < m_aoLevelStars.Length; ++i)
		{
			m_aoLevelStars[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The first iStars stars are lit and the rest are shown off. 0 lights none, and any value
	/// above the star count lights them all. For example, 2 of 3 stars lit.
	/// </summary>
	public void SetStars(int iStars)
	{
		for (int i = 0; i < m_aoLevelStars.Length; ++i)
		{
			m_aoLevelStars[i].gameObject.SetActive(true);
			m_aoLevelStars[i].BaseTexture = i < iStars ? m_oStarOn : m_oStarOff;
		}
	}
}
