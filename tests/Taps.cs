// Taps through the player's input on an sGUI: the root gives the tapped button ray control, the button sends its messages.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TapsTests
{
	// Stands in for the Actions_* components: notes the buttons' messages that reach the root.
	public class Receiver : MonoBehaviour
	{
		public List<string> m_asMessages = new List<string>();

		/// <summary>
		/// Each handler is named after a button plus its event, so renaming a button in LoadMenu
		/// means renaming these too, or its messages are not recorded.
		/// </summary>
		void Play_OnMouseDown(GameObject o) { m_asMessages.Add("Play_OnMouseDown"); }
		void Play_OnMouseUp(GameObject o) { m_asMessages.Add("Play_OnMouseUp"); }
		void Options_OnMouseDown(GameObject o) { m_asMessages.Add("Options_OnMouseDown"); }
		void Options_OnMouseUp(GameObject o) { m_asMessages.Add("Options_OnMouseUp"); }
	}

	// A GUI camera, a root with a receiver, two buttons apart and a plain sprite beside them, on the GUI layer.
	static sGUIRoot LoadMenu()
	{
		UnityHost.Reset();
		UnityHost.RegisterScene("Taps", () =>
		{
			// The culling mask covers only the GUI layer, which is why the root is moved onto it
			// below.
			Scenes.Cam("GUICamera", "GUICamera", 1 << Scenes.GUILayer, 1f);
			GameObject oRoot = Scenes.Obj("SGUI_Menu");
			oRoot.layer = Scenes.GUILayer;
			Scenes.Add<sGUIRoot>(oRoot);
			Scenes.Add<Receiver>(oRoot);
			// Four units apart, so a tap on one button cannot land on the other.
			Scenes.Button("Play", oRoot, -2f, 1f);
			Scenes.Button("Options", oRoot, 2f, 1f);
			// Has no button, so tapping it must reach nothing.
			Scenes.Obj("Title", oRoot, 0f, -3f);
		});
		UnityHost.LoadLevel("Taps");
		UnityHost.Step(Host.Frame);
		return GameObject.Find("SGUI_Menu").GetComponent<sGUIRoot>();
	}

	[Fact]
	public void ATapOnAButtonReachesItAndOnlyIt()
	{
		sGUIRoot oRoot = LoadMenu();
		Host.Tap("Options");
		sGUIButton oButton = GameObject.Find("Options").GetComponent<sGUIButton>();
		Assert.Same(oButton.gameObject, oRoot.m_oButtonHitByRay);
		Assert.Equal(new[] { "Options_OnMouseDown", "Options_OnMouseUp" }, oRoot.GetComponent<Receiver>().m_asMessages);
		Assert.Equal(sGUIButton.buttonState.ACTIVE, oButton.m_buttonState);
		Assert.True(oRoot.m_bRayControl);
	}

	[Fact]
	public void ATapBesideEveryButtonReachesNone()
	{
		sGUIRoot oRoot = LoadMenu();
		Host.Tap("Title");
		Assert.Null(oRoot.m_oButtonHitByRay);
		Assert.Empty(oRoot.GetComponent<Receiver>().m_asMessages);
	}
}
