// The component on the GameObject "LevelLoader": tells its listeners that a scene is about to be loaded, then loads it.
using UnityEngine;

public class LevelLoader : MonoBehaviour
{
	public event System.Action OnBeforeLoadLevel;

	public void LoadLevel(string sScene)
	{
		// Listeners run first, while the current scene is still loaded.
		if (OnBeforeLoadLevel != null)
			OnBeforeLoadLevel();
		Application.LoadLevel(sScene);
	}
}
