using System;
using System.Collections;

/// <summary>
/// ライティング設定: keeps the lighting setting of the current map, the text downloaded as
/// "rendersetting_(field)", for the renderer (nothing is drawn here, so nothing else reads it).
/// </summary>
public static class RenderSettingManager
{
	/// <summary>
	/// 現在のライティング設定
	/// </summary>
	public static string CurrentSetting { get; private set; }

	public static void Init(string setting)
	{
		CurrentSetting = setting;
	}

	/// <summary>
	/// Keeps the setting as a coroutine step; isDownloaded tells a fresh download from a cached
	/// text, which is kept the same way. onComplete runs once it is kept.
	/// </summary>
	public static IEnumerator InitAsync(string setting, bool isDownloaded = false, Action onComplete = null)
	{
		Init(setting);
		if (onComplete != null)
		{
			onComplete();
		}
		yield break;
	}

	public static void UnInit()
	{
		CurrentSetting = null;
	}
}
