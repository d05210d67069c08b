using Evmelio.Common;

namespace Evmelio.Manager
{
	/// <summary>
	/// AudioListenerManager UnityエディタのAudioListerComponentを
	/// システム（ゲーム終了時に掲載する名義などが動的に必要になるためシステム側からの制御が必要）から
	/// アクセスしようとするとエラーになるのでシステムからアクセスできるようにするためのクラス
	/// </summary>
	public class AudioListenerManager : SingletonMonoBehaviour<AudioListenerManager>
	{
	}
}
