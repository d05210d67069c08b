/// <summary>
/// How a unit's attack is animated ("AnimationType" in its meta data; -1 when missing).
/// </summary>
public enum AnimationType
{
	ActionAnimation = 1,	/// モデルアニメーションとカメラアニメーション
	CameraAnimation = 2,	/// カメラアニメーションのみ
}
