using UnityEngine;

/// <summary>
/// 背景データ
/// </summary>
public class BackgroundData
{
	/// <summary>
	/// 名前
	/// </summary>
	private string _name;

	/// <summary>
	/// 名前
	/// </summary>
	public string name
	{
		// LitJson fills these properties by name from the keys of each background entry.
		get { return _name;   }
		set { _name = value ; }
	}

	/// <summary>
	/// サムネイルロードパス
	/// </summary>
	private string _thumbnail_loading_path;

	/// <summary>
	/// サムネイルロードパス
	/// </summary>
	public string thumbnail_loading_path
	{
		get { return _thumbnail_loading_path;   }
		// This is a load path for the thumbnail, separate from the object's path below.
		set { _thumbnail_loading_path = value ; }
	}

	/// <summary>
	/// オブジェクトロードパス
	/// </summary>
	private string _object_loading_path;

	/// <summary>
	/// オブジェクトロードパス
	/// </summary>
	public string object_loading_path
	{
		get { return _object_loading_path;   }
		set { _object_loading_path = value ; }
	}
}
