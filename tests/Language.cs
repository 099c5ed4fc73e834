// Localised text: each sheet has its keys in every language the options offer, and a switch of language reaches the labels.
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Exercises Language against its sheets and against a LocalizableLabel in a scene built in code.
/// Both tests switch languages, so each one ends in English.
/// </summary>
public class LanguageTests
{
	// A key that the game asks for in each sheet
	static readonly string[,] s_asKeys =
	{
		{ "ADV_OPS", "TUT_BUTTONS" },
		{ "TOW_WIKI_DAMAGE", "TOWERS" },
		{ "ENE_WIKI_TYPE", "ENEMIES" },
		{ "PU_WIKI_COST", "POWER_UP" },
		{ "SHARE_SCORE", "SOCIAL" },
	};

	[Fact]
	public void EverySheetHasItsKeysInEveryLanguage()
	{
		UnityHost.Reset();
		try
		{
			// Every LanguageCode value is checked, so a language added to the enum must have these
			// keys in every sheet too.
			foreach (LanguageCode eLanguage in Enum.GetValues(typeof(LanguageCode)))
			{
				Language.SwitchLanguage(eLanguage);
				for (int i = 0; i < s_asKeys.GetLength(0); i++)
				{
					string sText = Language.Get(s_asKeys[i, 0], s_asKeys[i, 1]);
					// An empty result, or one that echoes the key back, both count as missing
					// text.
					Assert.False(string.IsNullOrEmpty(sText) || sText == s_asKeys[i, 0], eLanguage + ": no text for " + s_asKeys[i, 0] + " in " + s_asKeys[i, 1]);
					// The single-argument lookup must give the same text as the one naming the
					// sheet.
					Assert.Equal(sText, Language.Get(s_asKeys[i, 0]));
				}
			}
		}
		finally
		{
			// The chosen language lasts beyond this test, so it is set back to English whether or
			// not the test passed.
			Language.SwitchLanguage(LanguageCode.EN);
		}
	}

	[Fact]
	public void ASwitchOfLanguageReachesALocalizableLabel()
	{
		UnityHost.Reset();
		Language.SwitchLanguage(LanguageCode.EN);
		UnityHost.RegisterScene("Language", () =>
		{
			GameObject oFonts = Scenes.Obj("LocalizationFonts");
			Scenes.Add<LocalizationFonts>(oFonts, "m_aoFonts", new[] { Font("Font_EN", oFonts), Font("Font_ES", oFonts), Font("Font_IT", oFonts) });
			GameObject oLabel = Scenes.Obj("Quit_Label");
			Scenes.Add<sGUILabel>(oLabel);
			// SheetType is a private nested enum, so it is reached by reflection. Its ADV_TUTORIAL
			// value is the sheet the key is read from below as TUT_BUTTONS.
			Type tSheet = typeof(LocalizableLabel).GetNestedType("SheetType", BindingFlags.NonPublic);
			Scenes.Add<LocalizableLabel>(oLabel, "m_sLocalizationTag", "ADV_QUIT_THE_GAME", "m_eSheet", Enum.Parse(tSheet, "ADV_TUTORIAL"));
		});
		UnityHost.LoadLevel("Language");
		sGUILabel oText = GameObject.Find("Quit_Label").GetComponent<sGUILabel>();
		string sEnglish = oText.text;
		Assert.Equal(Language.Get("ADV_QUIT_THE_GAME", "TUT_BUTTONS"), sEnglish);
		try
		{
			Language.SwitchLanguage(LanguageCode.ES);
			Assert.Equal(Language.Get("ADV_QUIT_THE_GAME", "TUT_BUTTONS"), oText.text);
			Assert.NotEqual(sEnglish, oText.text);
			// The switch also swaps the label's font, picked by its name from the three fonts
			// registered with LocalizationFonts.
			Assert.Equal("Font_ES", oText.font.name);
		}
		finally
		{
			Language.SwitchLanguage(LanguageCode.EN);
		}
		// After the switch back to English, the label again shows the first text.
		Assert.Equal(sEnglish, oText.text);
	}

	static GameObject Font(string sName, GameObject oParent)
	{
		GameObject o = Scenes.Obj(sName, oParent);
		Scenes.Add<sGUIFont>(o);
		return o;
	}
}
