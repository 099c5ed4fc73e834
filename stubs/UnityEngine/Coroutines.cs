// Stand-in for Unity's yield instructions, Coroutine, AsyncOperation and WWW (file:// only; no network, as a phone offline).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_fSeconds;
		public WaitForSeconds(float seconds) { m_fSeconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>
	/// Carries no isDone or progress here; a coroutine that yields one resumes on the next frame,
	/// like any value it does not recognise.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_oOwner;
		internal readonly Stack<IEnumerator> m_oStack = new Stack<IEnumerator>();
		internal object m_oWait;
		internal float m_fUntil;
		internal int m_iFrame;
		internal bool m_bDone;

		internal bool Ready(bool bEndOfFrame)
		{
			if (m_oWait is WaitForEndOfFrame) return bEndOfFrame;
			if (bEndOfFrame || m_iFrame >= Time.frameCount) return false;
			if (m_oWait is WaitForSeconds) return Time.time >= m_fUntil;
			if (m_oWait is Coroutine) return ((Coroutine)m_oWait).m_bDone;
			return true;
		}

		internal void Resume()
		{
			while (m_oStack.Count > 0)
			{
				IEnumerator e = m_oStack.Peek();
				bool bMore;
				try { bMore = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); m_oStack.Clear(); break; }
				if (!bMore) { m_oStack.Pop(); continue; }
				if (e.Current is IEnumerator) { m_oStack.Push((IEnumerator)e.Current); continue; }
				m_oWait = e.Current;
				m_iFrame = Time.frameCount;
				if (m_oWait is WaitForSeconds) m_fUntil = Time.time + ((WaitForSeconds)m_oWait).m_fSeconds;
				return;
			}
			m_bDone = true;
		}
	}

	public class WWW
	{
		public WWW(string url)
		{
			string sPath = url.StartsWith("file://") ? url.Substring(7) : null;
			if (sPath != null && File.Exists(sPath)) text = File.ReadAllText(sPath);
			else error = "Couldn't load " + url;
		}
		/// <summary>
		/// The version is ignored; with no cache here, the URL is simply loaded.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public string error { get; private set; }
		public string text { get; private set; } = "";
	}
}
