/// <summary>
/// An asset kept by AssetManager's preload pool under its bundle name and version.
/// </summary>
public class BundlePoolData
{
	public object _bundle;	/// 読み込んだアセット

	public BundlePoolData(string assetName, int version, object asset)
	{
		_bundle = asset;
	}
}
