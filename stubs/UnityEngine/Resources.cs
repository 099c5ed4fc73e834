// Stand-in for Resources and TextAsset: text files from the resources folder, the host's prefabs and assets, else a blank texture.
using System;
using System.Collections.Generic;
using System.IO;
namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_dCache = new Dictionary<string, Object>();

		internal static string DefaultFolder()
		{
			for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
			{
				string s = Path.Combine(d.FullName, "src", "Assets", "Resources");
				if (Directory.Exists(s)) return s;
			}
			return null;
		}

		public static Object Load(string path)
		{
			Object o;
			if (s_dCache.TryGetValue(path, out o) || (o = UnityHost.Prefab(path)) != null || UnityHost.s_dAssets.TryGetValue(path, out o)) return o;
			// A path with no match still gives an empty Texture, cached under that path, where
			// Unity's Load returns null.
			o = new Texture();
			foreach (string sExt in new[] { ".json", ".txt", ".xml", ".bytes", "" })
			{
				string sFile = UnityHost.ResourcesFolder == null ? null : Path.Combine(UnityHost.ResourcesFolder, path + sExt);
				if (File.Exists(sFile))
				{
					o = new TextAsset { text = File.ReadAllText(sFile) };
					break;
				}
			}
			o.name = Path.GetFileName(path);
			return s_dCache[path] = o;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
		public static void UnloadAsset(Object assetToUnload) { }
		public static Object[] FindObjectsOfTypeAll(Type type) { return UnityHost.FindAll(type, false); }
	}
}
