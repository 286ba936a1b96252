// Stand-in for the zneGIF plug-in's zneGifAnimation (a component that renders a GIF clip): it keeps
// the clip's path and whether it plays, and warns when the file is missing.
using System.IO;
using UnityEngine;

public class zneGifAnimation : MonoBehaviour
{
	public string clipPath;
	public bool isPlaying;

	public void LoadGifClipByFilename(string path)
	{
		clipPath = path;
		string full = path == null || Path.IsPathRooted(path) ? path : Path.Combine(Application.streamingAssetsPath, path);
		if (full == null || !File.Exists(full))
			Debug.LogWarning("zneGifAnimation: GIF file not found: " + full);
	}

	public void Play() { isPlaying = clipPath != null; }

	public void Stop() { isPlaying = false; }
}
