/*
 * Fills in and shows a skill cut-in panel for one MSObject. Each Init overload hides the panel,
 * picks friend or enemy background, window and light sprites from objMS.isFriend, splits the skill
 * name into a label and level digit sprites, sets the explanation, name and textures, then shows
 * the panel again. Textures come from BattleController.GetTexture, looked up by the string hash of
 * an asset name. While a GameObject named BattleRoot exists, Init schedules ActiveFalse four
 * seconds later and cancels any earlier schedule. Reset cancels that schedule and hides the panel.
 */
using UnityEngine;
using Evmelio.Controller.Battle;
using Evmelio.Common;

public class BeforeSkillCutin : MonoBehaviour {
	[SerializeField]
	private GameObject enemyAttackSkillRoot = null;
	[SerializeField]
	private GameObject playerAttackSkillRoot = null;
	public UISprite[] lightAnimationGameObject;
	public UILabel pilotNameLabel;
	public UILabel skillNameLabel;
	public UILabel m_explainLabel;
	public UITexture charactorTexture;
	public UITexture headOfMSTexture;
	public UISprite background;
	public UISprite skillWindowSprite;
	/// <summary>
	/// Tens and ones digit sprites for the skill level. Their sprite names are digit strings, or
	/// "-" when the skill name carries no level.
	/// </summary>
	public UISprite _lv10, _lv1;

	/// <summary>
	/// Fetches the character portrait by the hash of charcterFileName. With isCharcter the name
	/// label shows objMS.hasPilot, otherwise objMS.msName.
	/// </summary>
	public void Init(string charcterFileName, string skillName, MSObject objMS, bool isCharcter, string explain = null, bool isHeadVisible_ = true)
	{
		Texture texture = null;
		// Hiding first and reactivating at the end means OnEnable handlers on the panel and its
		// children run again on every call, even when the panel was already visible.
		gameObject.SetActive(false);
		if(objMS.isFriend) {
			background.spriteName = "CutScene_Background";
			skillWindowSprite.spriteName = "CutScene_PlayerWindow";
			SetLightSprites("CutScene_PlayerLight");
		} else {
			background.spriteName = "CutScene_EnemyBackground";
			skillWindowSprite.spriteName = "CutScene_EnemyWindow";
			SetLightSprites("CutScene_EnemyLight");
		}

		// Example: "BeamLv12" gives split 4, label "Beam", lv 12, tens sprite "1" and ones sprite
		// "2"; "BeamLv7" disables the tens sprite and shows "7". A name with no "Lv", or one
		// starting with it, is shown whole with both digit sprites set to "-".
		int split = skillName.IndexOf("Lv");
		if(split <= 0) {
			_lv10.spriteName = "-";
			_lv1.spriteName = "-";
			skillNameLabel.text = skillName;
		}
		else {
			skillNameLabel.text = skillName.Substring(0, split);
			split += "Lv".Length;
			// int.Parse throws if the text after the first "Lv" is not an integer, for example
			// "PowerLvUp" or "BeamLv5+".
			int lv = int.Parse(skillName.Substring(split));
			// Levels of 100 or more put two digits into the tens sprite name, e.g. 123 gives "12"
			// and "3".
			if(10 <= lv) {
				_lv10.spriteName = (lv / 10).ToString();
				_lv10.enabled = true;
			}
			else {
				_lv10.enabled = false;
			}
			_lv1.spriteName = (lv % 10).ToString();
		}

		if(m_explainLabel != null) {
			if(!string.IsNullOrEmpty(explain)) {
				m_explainLabel.text = explain;
				m_explainLabel.enabled = true;
			}
			else {
				m_explainLabel.enabled = false;
			}
		}
		pilotNameLabel.text = isCharcter ? objMS.hasPilot : objMS.msName;

		// With a null or empty file name the texture stays null, so the portrait keeps its
		// previous mainTexture and is hidden.
		if(!string.IsNullOrEmpty(charcterFileName)) {
			int hash = charcterFileName.GetHashCode();
			texture = BattleController.GetTexture(hash);
		}

		if(texture != null) {
			charactorTexture.mainTexture = texture;
		}

		if(isCharcter && texture != null) {
			charactorTexture.gameObject.SetActive(true);
		} else {
			charactorTexture.gameObject.SetActive(false);
		}	

		if(isHeadVisible_) {
			string headAssetName = "home_mobilesuit.png";	// FormationSetScene用
			// In battle the panel hides itself after 4 seconds, and CancelInvoke drops a pending
			// hide from an earlier cut-in so the full time restarts. Outside battle it stays up
			// until ActiveFalse or Reset is called.
			if(GameObject.Find("BattleRoot") != null) {		//戦闘中
				CancelInvoke();
				Invoke("ActiveFalse", 4.0f);
				// アイコンだけアウトプットから取得（戦闘で機体IDと同名の機体が出る可能性がある）
				headAssetName = objMS.id + "_face";
			}
			else {		// FormationSetScene
				headAssetName = string.Format("home_{0}.png", objMS.id);
			}

			int hash = headAssetName.GetHashCode();
			texture = BattleController.GetTexture(hash);
			if(texture != null) {
				headOfMSTexture.mainTexture = texture;
			}
			// The head icon is shown only when its texture was found; a missing texture leaves the
			// old mainTexture in place but hidden.
			headOfMSTexture.gameObject.SetActive(texture != null);
		}
		else {
			headOfMSTexture.gameObject.SetActive(false);
		}
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Same steps as the other overload, except the portrait texture is passed in directly and the
	/// name label is cleared.
	/// </summary>
	public void Init(Texture charTexture, string skillName, MSObject objMS, bool isCharcter, string explain = null, bool isHeadVisible_ = true)
	{
		Texture texture = null;
		gameObject.SetActive(false);
		if(objMS.isFriend) {
			background.spriteName = "CutScene_Background";
			skillWindowSprite.spriteName = "CutScene_PlayerWindow";
			SetLightSprites("CutScene_PlayerLight");
		} else {
			background.spriteName = "CutScene_EnemyBackground";
			skillWindowSprite.spriteName = "CutScene_EnemyWindow";
			SetLightSprites("CutScene_EnemyLight");
		}

		int split = skillName.IndexOf("Lv");
		if(split <= 0) {
			_lv10.spriteName = "-";
			_lv1.spriteName = "-";
			skillNameLabel.text = skillName;
		}
		else {
			skillNameLabel.text = skillName.Substring(0, split);
			split += "Lv".Length;
			int lv = int.Parse(skillName.Substring(split));
			if(10 <= lv) {
				_lv10.spriteName = (lv / 10).ToString();
				_lv10.enabled = true;
			}
			else {
				_lv10.enabled = false;
			}
			_lv1.spriteName = (lv % 10).ToString();
		}

		if(m_explainLabel != null) {
			if(!string.IsNullOrEmpty(explain)) {
				m_explainLabel.text = explain;
				m_explainLabel.enabled = true;
			}
			else {
				m_explainLabel.enabled = false;
			}
		}
		pilotNameLabel.text = string.Empty;
		
		texture = charTexture;
		
		if(texture != null) {
			charactorTexture.mainTexture = texture;
		}
		
		if(isCharcter && texture != null) {
			charactorTexture.gameObject.SetActive(true);
		} else {
			charactorTexture.gameObject.SetActive(false);
		}	
		
		if(isHeadVisible_) {
			string headAssetName = "home_mobilesuit.png";	// FormationSetScene用
			if(GameObject.Find("BattleRoot") != null) {		//戦闘中
				CancelInvoke();
				Invoke("ActiveFalse", 4.0f);
				// アイコンだけアウトプットから取得（戦闘で機体IDと同名の機体が出る可能性がある）
				headAssetName = objMS.id + "_face";
			}
			else {		// FormationSetScene
				headAssetName = string.Format("home_{0}.png", objMS.id);
			}
			int hash = headAssetName.GetHashCode();
			texture = BattleController.GetTexture(hash);
			if(texture != null) {
				headOfMSTexture.mainTexture = texture;
			}
			headOfMSTexture.gameObject.SetActive(texture != null);
		}
		else {
			headOfMSTexture.gameObject.SetActive(false);
		}

		gameObject.SetActive(true);
	}

	public GameObject SelfObject {
		get { return gameObject; }
	}
	
	public void ActiveFalse()
	{
		gameObject.SetActive(false);
	}

	public GameObject attackSkillEnemy {
		get { return this.enemyAttackSkillRoot; }
	}
	
	public GameObject attackSkillPlayer {
		get { return this.playerAttackSkillRoot; }
	}

	/// <summary>
	/// Stops any pending ActiveFalse as well as hiding the panel at once.
	/// </summary>
	public void Reset()
	{
		CancelInvoke();
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Gives every light sprite the same sprite name; an empty array changes nothing.
	/// </summary>
	private void SetLightSprites(string spriteName)
	{
		for(int i=0; i<lightAnimationGameObject.Length; i++) {
	 		lightAnimationGameObject[i].spriteName = spriteName; 
		}
	}
}
