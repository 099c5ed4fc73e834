// Helper of the plugin stand-ins: runs their answers on a later frame, as the native plugins answer asynchronously.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class PluginCallbacks : MonoBehaviour
{
	static PluginCallbacks s_oInstance;
	readonly List<Action> m_aoCalls = new List<Action>();

	public static void Next(Action oCall)
	{
		if (s_oInstance == null)
		{
			GameObject oHost = new GameObject("PluginCallbacks");
			DontDestroyOnLoad(oHost);
			s_oInstance = oHost.AddComponent<PluginCallbacks>();
		}
		s_oInstance.m_aoCalls.Add(oCall);
	}

	void Update()
	{
		Action[] aoCalls = m_aoCalls.ToArray();
		m_aoCalls.Clear();
		foreach (Action oCall in aoCalls)
			oCall();
	}
}
