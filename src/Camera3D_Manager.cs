using UnityEngine;

/// <summary>
/// 3D attack scene for the unit objects of DisplayControlManager: places the attacker's model
/// and plays the attack camera clip on its side's camera, with the model's move clip.
/// </summary>
public class Camera3D_Manager : MonoBehaviour
{
	//ポジション
	private static Vector3[] msPosition =
	{
		new Vector3(   0f, 0f, 0f),
		new Vector3( -25f, 0f, 0f),
		new Vector3(  25f, 0f, 0f)
	};

	/// <summary>
	/// シングルトン(camera3D)
	/// </summary>
	public static Camera3D_Manager instance = null;

	public Animation _playerAnimation;
	public Animation _enemyAnimation;
	public GameObject _playerModelObject;
	public GameObject _enemyModelObject;

	private void Awake()
	{
		instance = this;
		_playerAnimation.wrapMode = WrapMode.Once;
		_playerAnimation.playAutomatically = false;
		_enemyAnimation.wrapMode = WrapMode.Once;
		_enemyAnimation.playAutomatically = false;
	}

	private void OnDestroy()
	{
		instance = null;
	}

	/// <summary>
	/// Places the model at the slot's offset; slots past the table (0 to 2) are refused.
	/// </summary>
	public static bool ObjectDeploy(ObjectMS objectMS, int index)
	{
		//配置
		if (index >= msPosition.Length)
		{
			return false;
		}
		objectMS.ChangeModelLocalPosition(msPosition[index]);
		return true;
	}

	/// <summary>
	/// attack animation play: only the attacker's side camera is on; space (out of a 1136 high
	/// screen) keeps the views off the screen edges on tall screens.
	/// </summary>
	public void AnimationPlay_Attack(ObjectMS objMS, AnimationClip cameraClip, AnimationClip modelClip = null, float space = 88f)
	{
		Camera pCamera = DisplayControlManager.GetInstance().playerCamera;
		Camera eCamera = DisplayControlManager.GetInstance().enemyCamera;
		if (cameraClip != null)
		{
			float aspect = Screen.height / (float)Screen.width;
			float vectorY = aspect <= 1.5f ? 0f : space / 1136.0f;
			pCamera.rect = new Rect(pCamera.rect.x, vectorY, pCamera.rect.width, pCamera.rect.height);
			eCamera.rect = new Rect(eCamera.rect.x, 1f - eCamera.rect.height - vectorY, eCamera.rect.width, eCamera.rect.height);

			pCamera.enabled = objMS.isFriend;
			eCamera.enabled = !objMS.isFriend;
			Animation cameraAnim = objMS.isFriend ? _playerAnimation : _enemyAnimation;
			if (cameraAnim.GetClipCount() > 0)
			{
				cameraAnim.RemoveClip("attack");
			}
			cameraAnim.AddClip(cameraClip, "attack");
			cameraAnim.Play("attack");
		}
		if (modelClip != null && objMS.model != null)
		{
			Animation modelAnim = objMS.model.GetComponent<Animation>();
			if (modelAnim == null)
			{
				modelAnim = objMS.model.AddComponent<Animation>();
			}
			modelAnim.transform.parent = (objMS.isFriend ? _playerModelObject : _enemyModelObject).transform;
			modelAnim.transform.localPosition = Vector3.zero;
			modelAnim.transform.localScale = Vector3.one;
			if (modelAnim.GetClipCount() > 0)
			{
				modelAnim.RemoveClip("move");
			}
			modelAnim.AddClip(modelClip, "move");
			modelAnim.Play("move");
		}
	}

	/// <summary>
	/// 攻撃アニメーションの中断
	/// </summary>
	public void CancelAnimation()
	{
		_playerAnimation.Stop();
		_enemyAnimation.Stop();
	}
}
