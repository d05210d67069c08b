/*
 * Immutable description of one asset bundle: its type, name and version. fileName appends the
 * ".unity3d" extension, so "pilot_01" becomes "pilot_01.unity3d". BundleType gives each kind an
 * explicit integer value from 0 to 9.
 */
namespace FenvaTo
{
	public sealed class BundleFileInfo
	{
		const string FILENAME_FORMAT = "{0}.unity3d";

		private BundleType type;
		private string bundleName;
		private int version;

		public BundleFileInfo (BundleType type, string assetName, int version)
		{
			this.type = type;
			bundleName = assetName;
			this.version = version;
		}

		public string fileName {
			get { return string.Format (FILENAME_FORMAT, bundleName); }
		}

		public int fileVersion {
			get { return version; }
		}

		public BundleType bundleType {
			get { return type; }
		}

		public enum BundleType
		{
			Meta = 0,
			Pilot = 1,
			Model = 2,
			Effect = 3,
			Texture = 4,
			Sound = 5,
			Animation = 6,
			Sprite = 7,
			Image = 8,
			Mspilot = 9,
		}
	}
}
