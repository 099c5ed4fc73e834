// Stand-in for Prime31's Play Game Services plugin: a phone with no Google account: not signed in, sign-in and unlocks fail (answers on the next frame).
// A test's own SetSignedInForTest(true) signs in: snapshots are then kept in memory by name, and a load gives back what was saved.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public enum GPGSnapshotConflictPolicy { MostRecentlyModified }

	public class GPGSnapshotMetadata { public string name; }

	public class GPGSnapshot
	{
		public GPGSnapshotMetadata metadata;
		public bool hasDataAvailable;
		public byte[] snapshotData;
	}

	public class GPGAchievementMetadata { public string achievementId, name, achievementDescription; }

	public class GPGPlayerInfo { public string avatarUrl; }

	// The plugin's events (subscribed with += and -=).
	public static class GPGManager
	{
		public static Action<string> authenticationSucceededEvent, authenticationFailedEvent, saveSnapshotFailedEvent, loadSnapshotFailedEvent;
		public static Action<string, bool> unlockAchievementSucceededEvent;
		public static Action<string, string> unlockAchievementFailedEvent;
		public static Action<GPGSnapshotMetadata> snapshotListUserSelectedSnapshotEvent;
		public static Action snapshotListUserRequestedNewSnapshotEvent, snapshotListCanceledEvent, saveSnapshotSucceededEvent;
		public static Action<GPGSnapshot> loadSnapshotSucceededEvent;
	}

	public static class PlayGameServices
	{
		const string mk_sNotSignedIn = "Not signed in";
		static bool s_bSignedIn;
		static readonly Dictionary<string, byte[]> s_dicSnapshots = new Dictionary<string, byte[]>();
		static readonly HashSet<string> s_oUnlocked = new HashSet<string>();

		public static void SetSignedInForTest(bool bSignedIn)
		{
			s_bSignedIn = bSignedIn;
		}

		public static bool isSignedIn() { return s_bSignedIn; }

		public static void enableDebugLog(bool bEnable) { }

		// Silent sign-in needs an account signed in before: with none, nothing happens.
		public static void attemptSilentAuthentication()
		{
			if (s_bSignedIn)
				authenticate();
		}

		public static void authenticate()
		{
			bool bSignedIn = s_bSignedIn;
			PluginCallbacks.Next(() =>
			{
				if (bSignedIn)
					GPGManager.authenticationSucceededEvent?.Invoke("TestPlayer");
				else
					GPGManager.authenticationFailedEvent?.Invoke("Sign-in failed: no Google account on this phone");
			});
		}

		/// <summary>
		/// Shows nothing, where the plugin opens the achievements screen. showLeaderboard is empty
		/// in the same way.
		/// </summary>
		public static void showAchievements() { }

		public static void showLeaderboard(string sLeaderboardId) { }

		// The list closes with nothing chosen.
		public static void showSnapshotList(int iMaxSaves, string sTitle, bool bAllowAdd, bool bAllowDelete)
		{
			// Every argument is ignored and no list appears. The canceled event follows even when
			// signed in.
			PluginCallbacks.Next(() => GPGManager.snapshotListCanceledEvent?.Invoke());
		}

		public static void saveSnapshot(string sName, bool bCreateIfMissing, byte[] aData, string sDescription, GPGSnapshotConflictPolicy ePolicy)
		{
			bool bSignedIn = s_bSignedIn;
			if (bSignedIn)
				s_dicSnapshots[sName] = (byte[])aData.Clone();
			PluginCallbacks.Next(() =>
			{
				if (bSignedIn)
					GPGManager.saveSnapshotSucceededEvent?.Invoke();
				else
					GPGManager.saveSnapshotFailedEvent?.Invoke(mk_sNotSignedIn);
			});
		}

		public static void loadSnapshot(string sName)
		{
			byte[] aData = null;
			bool bFound = s_bSignedIn && s_dicSnapshots.TryGetValue(sName, out aData);
			string sError = s_bSignedIn ? "Snapshot not found" : mk_sNotSignedIn;
			PluginCallbacks.Next(() =>
			{
				if (bFound)
					GPGManager.loadSnapshotSucceededEvent?.Invoke(new GPGSnapshot { metadata = new GPGSnapshotMetadata { name = sName }, hasDataAvailable = true, snapshotData = (byte[])aData.Clone() });
				else
					GPGManager.loadSnapshotFailedEvent?.Invoke(sError);
			});
		}

		/// <summary>
		/// The score is dropped: no leaderboard gets it and no event follows.
		/// </summary>
		public static void submitScore(string sLeaderboardId, long lScore, string sTag) { }

		public static void unlockAchievement(string sAchievementId, bool bShowsPopup)
		{
			bool bOk = s_bSignedIn && sAchievementId != null;
			bool bNew = bOk && s_oUnlocked.Add(sAchievementId);
			PluginCallbacks.Next(() =>
			{
				if (bOk)
					GPGManager.unlockAchievementSucceededEvent?.Invoke(sAchievementId, bNew);
				else
					GPGManager.unlockAchievementFailedEvent?.Invoke(sAchievementId, mk_sNotSignedIn);
			});
		}

		/// <summary>
		/// This is always empty, even when signed in, so no achievement names or descriptions are
		/// ever known here.
		/// </summary>
		public static List<GPGAchievementMetadata> getAllAchievementMetadata() { return new List<GPGAchievementMetadata>(); }

		/// <summary>
		/// Returns a new info with a null avatarUrl, whatever the sign-in state.
		/// </summary>
		public static GPGPlayerInfo getLocalPlayerInfo() { return new GPGPlayerInfo(); }

		public static void loadProfileImageForUri(string sUri) { }
	}
}
