/*
 * Draws one battle unit: its texture, skill icon and title sprites, HP bar and floating damage
 * numbers. init takes the unit data, then gets the texture from BattleController's pool or
 * downloads it, and sets isInitComplete when either path finishes. HP changes go through
 * SetDamagePoint or SetApplyValue into SetStatusAnimation. That method stores a per-frame slider
 * in _updateHpBarDelegate, and Update runs it until the bar reaches its target, then hides the bar
 * a second later. Skill icon names collect in unitEffectList, which init creates, so the skill
 * methods, CancelSkill and RemoveData need init to have run first.
 */
using Evmelio.Manager.Battle;
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using Evmelio.Controller.Battle;


using Holoville.HOTween;


/// <summary>
/// Unity adds a TweenPosition and a TweenAlpha to the GameObject carrying this component.
/// </summary>
[RequireComponent(typeof(TweenPosition))]
[RequireComponent(typeof(TweenAlpha))] 
	
public class UnitContainer : MonoBehaviour {




	/// <summary>
	/// One step of HP bar movement. Update calls whichever of Idle, SliderMinus or SliderPlus is
	/// stored each frame.
	/// </summary>
	private delegate void UpdateHpBarDelegate();

	/// <summary> 機動戦士オブジェクト情報</summary>
	public	UITexture unitTexture;
	public	UISprite  skillSprite;
	public	UISprite  skillTitleSprite;

	public	UIProgressBar healthPointProgressBar;
	public	UISprite healthPointProgressBarBackGround;

	public	GameObject damageGameObject;

	public GameObject explosionGameObject;
	
	public GameObject slotBase;


	/// <summary>
	/// Set by init or ReplaceData and cleared by RemoveData. Most methods read isFriend, maxHp or
	/// rangeType from it, so they need it set.
	/// </summary>
	private Evmelio.Controller.Battle.MSObject objectMSData ;	
	public Evmelio.Controller.Battle.MSObject ObjectMSData { get { return this.objectMSData; } }
	
	private string SLIDER_MINUS_METHOD_NAME = "SliderMinus";
	private string SLIDER_PLUS_METHOD_NAME  = "SliderPlus";
	
	/// <summary>
	/// Running HP, seeded from nowHp. Only SetApplyValue clamps it to 0..maxHp; the other HP
	/// methods add to it unchecked.
	/// </summary>
	private long _mobileSuitCurrentHp;					




	/// <summary>
	/// Share of the full bar moved per second by the sliders, so a full-to-empty slide takes about
	/// 1 / 1.3 ≈ 0.77 s.
	/// </summary>
	private float MOVE_BAR_SPEED = 1.3f;


    /// <summary>
    /// Texture bundle names are the unit id plus one of these suffixes, e.g. id 12 on the ally side
    /// gives "12_player".
    /// </summary>
    private string ALLY_MS_FILENAME_SUFFIX              = "_player";
    private string ENEMY_MS_FILENAME_SUFFIX             = "_enemy";
    /// <summary>
    /// Prepended to the sprite name found in the skill dictionaries to get the icon and title
    /// sprite names.
    /// </summary>
    private string SKILL_ICO_FILENAME_PRIFIX            = "SkillIcon_";
    private string SKILL_TEXT_FILENAME_PRIFIX           = "SkillText_";



	/// <summary>
	/// White numbers mark damage and green numbers mark recovery; SetApplyValue picks one by the
	/// sign of the value.
	/// </summary>
	private Color32 DISPLAY_COLOR_DAMAGE = new Color32(255, 255, 255, 255);
	private Color32 DISPLAY_COLOR_RECOVERY = new Color32( 90, 255,  90, 255);

	
	
	
	/// <summary>
	/// These three are cached in Awake from the serialized fields, so those fields must be assigned
	/// in the inspector.
	/// </summary>
	private Animation _unitAnimation;
	private UISprite _uiHpBar;
	private NumberDisplayController _numberDisplayController;

	/// <summary>
	/// Distinct sprite names of the icons currently shown. RotationStatusIcon cycles through them,
	/// and CancelSkill removes them.
	/// </summary>
	private List<string>	unitEffectList;					// エフェクト
	
	/// <summary>
	/// Vertical distance for the move-to-top animation; it is negated for enemy units so they move
	/// down instead.
	/// </summary>
	private float MOVE_TOP_Y = 140f;

	/// <summary>
	/// Tracks whether the texture sits in the forward offset, so repeated Front/Back calls do not
	/// restart the tween from the wrong end.
	/// </summary>
	private bool isFront = false;

    //ステータス上昇用アニメーションのステータスレベルの開始座標
    private Vector3 statusUPSpriteVector;

    //ステータス下減用アニメーションのステータスレベルの開始座標
    private Vector3 statusDOWNSpriteVector;

	/// <summary>
	/// Becomes true once the texture has been found in the pool or the download callback has run,
	/// whether it succeeded or failed.
	/// </summary>
	public bool isInitComplete;

	/// <summary>
	/// Clamped HP fraction that SliderMinus and SliderPlus stop at.
	/// </summary>
	private float _divTarget;

	/// <summary>
	/// True when the unit's rangeType is MA. UpdateBaseScale then fixes the explosion scale at 0.6.
	/// </summary>
	public bool isMA;
	
	private UpdateHpBarDelegate _updateHpBarDelegate;





	/// <summary>
	/// Index of the next icon RotationStatusIcon shows; it wraps to 0 when it reaches the list
	/// length.
	/// </summary>
	private int statusSpriteindex = 0;

	void Awake()
	{
		// Both title animation endpoints start at the title sprite's resting position. The "down"
		// point is then put 17 units lower, and the rise animation runs from it up to the resting
		// point.
		statusUPSpriteVector = skillTitleSprite.transform.localPosition;
		statusDOWNSpriteVector = skillTitleSprite.transform.localPosition;
		statusDOWNSpriteVector.y -=17;
		
		isInitComplete = false;
		this._unitAnimation = this.unitTexture.gameObject.GetComponent<Animation>();
		this._uiHpBar = this.healthPointProgressBar.GetComponent<UISprite>();
		this._numberDisplayController = this.damageGameObject.GetComponent<NumberDisplayController>();

		// Starting with Idle means Update always has a delegate to call before any HP change
		// arrives.
		this._updateHpBarDelegate = new UpdateHpBarDelegate( this.Idle );
	}

	void OnDestroy()
	{
		this._updateHpBarDelegate = null;
	}
	void Update()
	{
		this._updateHpBarDelegate();
	}
	
	void Idle()
	{
	}
	
	
	/// <summary>
	/// Copies another container's shown state into this one. The running slider is reset to Idle so
	/// a slide from the old unit does not continue. unitEffectList and the rotation are not carried
	/// over.
	/// </summary>
	public void ReplaceData(UnitContainer nowContainer)
	{
		this._updateHpBarDelegate = new UpdateHpBarDelegate( this.Idle );

		this.objectMSData = nowContainer.objectMSData;

		// Must follow the objectMSData assignment, because SetUnitTexture reads isFriend for small
		// textures.
		this.SetUnitTexture( nowContainer.unitTexture.mainTexture );

		this._mobileSuitCurrentHp = this.objectMSData.nowHp;
		// The bar value is copied but stays hidden until the next HP change enables it.
		this.healthPointProgressBar.value = nowContainer.healthPointProgressBar.value;

		this.skillSprite.spriteName = nowContainer.skillSprite.spriteName;
		this.skillTitleSprite.spriteName = nowContainer.skillTitleSprite.spriteName;

		this.skillSprite.gameObject.SetActive(true);
		this.skillTitleSprite.gameObject.SetActive(true);
		
		this.healthPointProgressBar.gameObject.GetComponent<UISprite>().enabled = false;
		this.healthPointProgressBarBackGround.enabled = false;
		
		this.healthPointProgressBarBackGround.gameObject.SetActive(true);
		this.unitTexture.gameObject.SetActive(true);
		
		this.isMA = this.objectMSData.rangeType == RangeType.MA;
	}
	
	
	/// <summary>
	/// Empties the container. CancelInvoke stops icon rotation, which would otherwise index into
	/// the cleared list.
	/// </summary>
	public void RemoveData()
	{
		this.unitTexture.mainTexture = null;
		this.unitEffectList.Clear();
		
		
		this.CancelInvoke("RotationStatusIcon");
		
		this.objectMSData = null;
		this.skillSprite.spriteName = null;
		this.skillTitleSprite.spriteName = null;
	}
	
    /// <summary>
    /// Nudges the texture 25 units diagonally over 0.12 s: up-left for allies and down-right for
    /// enemies. BackMobileSuit plays the same path in reverse.
    /// </summary>
    public void FrontMobileSuit()
    {
		if( this.isFront )
		{
			return;
		}
		
		this.isFront = true;
		
		TweenPosition twp = this.unitTexture.gameObject.GetComponent<TweenPosition>();
		
		
		if( this.objectMSData.isFriend )
		{
			twp.from = new Vector3(0f,0f,0f);
			twp.to = new Vector3(-25f,25f,0f);			
		}
		else
		{
			twp.from = new Vector3(0f,0f,0f);
			twp.to = new Vector3(25f,-25f,0f);
		}
		
		twp.duration = 0.12f;	
		twp.ResetToBeginning();
		twp.Play(true);
	}
	
	/// <summary>
	/// Returns the texture from the forward offset to the origin; it does nothing unless
	/// FrontMobileSuit moved it.
	/// </summary>
	public void BackMobileSuit()
    {
		if( !this.isFront )
		{
			return;
		}
		
		this.isFront = false;
		
		TweenPosition twp = this.unitTexture.gameObject.GetComponent<TweenPosition>();
		
		
		if( this.objectMSData.isFriend )
		{
			twp.from = new Vector3(-25f,25f,0f);
			twp.to = new Vector3(0f,0f,0f);
		}
		else
		{
			twp.from = new Vector3(25f,-25f,0f);
			twp.to = new Vector3(0f,0f,0f);
		}
		
		twp.duration = 0.12f;	
		twp.ResetToBeginning();
		twp.Play(true);
		
	}
	
	
	
	/// <summary>
	/// Dodge effect. A fading ghost copy of the texture drifts slightly while the real texture
	/// jumps sideways and comes back. With the defaults and mode -1, pos is (-25, -12.5). The ghost
	/// drifts to (-5, -2.5) in 0.3 s and fades to clear over 1 s. The real texture reaches pos in
	/// 0.2 s and returns to zero in 0.4 s.
	/// </summary>
	public void Avoid(float duration_ = 0.2f, float distance_ = 25f)
	{
		// The ghost is a sibling of the texture, drawn one depth above it at the same size and
		// scale, starting at the parent's origin.
		GameObject go = NGUITools.AddChild(this.unitTexture.transform.parent.gameObject);
		UITexture ut = go.AddComponent<UITexture>();
		
		ut.mainTexture = this.unitTexture.mainTexture;
		
		ut.pivot = UIWidget.Pivot.Bottom;
		
		ut.width = this.unitTexture.width;
		ut.height = this.unitTexture.height;
		
		ut.depth = this.unitTexture.depth+1;
		
		go.transform.localScale = this.unitTexture.transform.localScale;
		
		go.transform.localPosition = Vector3.zero;
		
		
		
		TweenPosition target = this.unitTexture.gameObject.GetComponent<TweenPosition>();
		
		// The integer Range(0, 2) returns 0 or 1, so the dodge direction is left-down or right-up
		// with equal chance.
		int mode = (UnityEngine.Random.Range(0,2) == 1 ) ? -1 : 1;
		
		Vector3	pos = Vector3.zero;
		pos = new Vector3( distance_ * mode, distance_ * 0.5f * mode, 0f );
		
		Sequence tweenerFadeOut = new Sequence();
		
		tweenerFadeOut.Insert(0, HOTween.To(ut, 1f, "color",
			Color.clear, false, EaseType.EaseOutCubic, 0f
		));
		
		tweenerFadeOut.Insert(0, HOTween.To(ut.transform, 0.3f, "localPosition",
			pos*0.2f, false, EaseType.Linear, 0f
		));
		
		// The callback is appended after both tweens, so the ghost is destroyed only once the 1 s
		// fade has finished.
		tweenerFadeOut.AppendCallback( 
				(TweenEvent p_callbackData) =>{
				UnityEngine.Object.Destroy(go);
			}
		);
	
		tweenerFadeOut.Play();
		
		
		
		Sequence seq = new Sequence();
		
		seq.Append(HOTween.To(target.transform, duration_, "localPosition",
			pos, false, EaseType.EaseOutBack, 0f
		));
		
		seq.Append(HOTween.To(target.transform, duration_*2, "localPosition",
			Vector3.zero , false, EaseType.EaseInOutQuad, 0f
		));
		
		seq.Play();
		
	}
	

    /// <summary>
    /// Coroutine that binds the unit data and loads its texture. When the pooled texture exists,
    /// everything is set at once. Otherwise the coroutine yields on the download, and the callback
    /// applies the texture, shows the slot and pools the texture for later containers.
    /// </summary>
    public IEnumerator init(MSObject mobileSuit)
	{
		this.objectMSData = mobileSuit;
		
		this.healthPointProgressBar.gameObject.GetComponent<UISprite>().enabled = false;
		this.healthPointProgressBarBackGround.enabled = false;

		this._mobileSuitCurrentHp = this.objectMSData.nowHp;
		// Float division, so a maxHp of 0 gives infinity or NaN instead of throwing.
		this.healthPointProgressBar.value = (float)mobileSuit.nowHp / (float)mobileSuit.maxHp;
		
		unitEffectList = new List<string>();
    
		string downLoadFile = mobileSuit.id +  (mobileSuit.isFriend ? this.ALLY_MS_FILENAME_SUFFIX : this.ENEMY_MS_FILENAME_SUFFIX);
	    // The pool is keyed by the string hash of the bundle name. LoadTexture builds the same
	    // name, so both share entries.
	    int hash = downLoadFile.GetHashCode();
	    Texture tex = BattleController.GetTexture( hash );
	    if( tex != null )
	    {
	        SetUnitTexture(tex);
			
			this.skillSprite.transform.parent.gameObject.SetActive(true);
			isInitComplete = true;
	    }else
	    {
	        UnityEngine.Events.UnityAction<object , ConnectResponceInfo>  callbackMsTextureDownload = delegate(object downloadObject, ConnectResponceInfo info)
	        {     
	            // On a failed download isInitComplete is still set, so code waiting on it goes on
	            // with the texture unchanged.
	            if(info.statusCode != 0)
	            {
	                Debug.LogError("---------- LoadMetaData_CallBack error ----------");
	                Debug.LogError( "    statusCode:" + info.statusCode );
	                Debug.LogError( "    infoText:" + info.infoText );
					
					isInitComplete = true;
	            }
	            else
	            {
	                Texture downloadedTexture = downloadObject as Texture;
	                this.SetUnitTexture(downloadedTexture);
					
					this.skillSprite.transform.parent.gameObject.SetActive(true);
					isInitComplete = true;
					
					BattleController.PoolTexture( hash , downloadedTexture );
	            }
	    
	        };
	        
	
	        yield return AssetManager.LoadCacheOrDownLoadObject(downLoadFile, AssetManager.AssetBundleNameToVersion(downLoadFile), typeof(Texture), callbackMsTextureDownload , null ,"Mspilot" , "Dummy/Battle/texture_dummy");
	    }
	    
	    // Runs after the download yield returns, so isMA is set only once the loading step has
	    // finished.
	    isMA = this.objectMSData.rangeType == RangeType.MA;
	    
	}
	
	
	
	/// <summary>
	/// Fetches and pools a unit texture without putting it on unitTexture. It only fills
	/// BattleController's pool, shows the slot and sets isInitComplete.
	/// </summary>
	public IEnumerator LoadTexture(int id, bool isFriend)
	{
		string downLoadFile = string.Format("{0}{1}", id, (isFriend ? this.ALLY_MS_FILENAME_SUFFIX : this.ENEMY_MS_FILENAME_SUFFIX));
	    int hash = downLoadFile.GetHashCode();
	    Texture tex = BattleController.GetTexture( hash );
		
	    if( tex != null )
	    {
			this.skillSprite.transform.parent.gameObject.SetActive(true);
			isInitComplete = true;
	    }else
	    {
	        UnityEngine.Events.UnityAction<object , ConnectResponceInfo>  callbackMsTextureDownload = delegate(object downloadObject, ConnectResponceInfo info)
	        {     
	            if(info.statusCode != 0)
	            {
	                Debug.LogError("---------- LoadMetaData_CallBack error ----------");
	                Debug.LogError( "    statusCode:" + info.statusCode );
	                Debug.LogError( "    infoText:" + info.infoText );
					
					isInitComplete = true;
	            }
	            else
	            {
	                Texture downloadedTexture = downloadObject as Texture;
					
					this.skillSprite.transform.parent.gameObject.SetActive(true);
					isInitComplete = true;
					
					BattleController.PoolTexture( hash , downloadedTexture );
	            }
	    
	        };
	        
	
	        yield return AssetManager.LoadCacheOrDownLoadObject(downLoadFile, AssetManager.AssetBundleNameToVersion(downLoadFile), typeof(Texture), callbackMsTextureDownload , null ,"Mspilot" , "Dummy/Battle/texture_dummy");
	    }
	}
	
	
	
	/// <summary>
	/// Applies one uniform scale to the texture, the explosion object and the slot base together.
	/// </summary>
	public void SetScale(float scale_)
	{
		this.unitTexture.transform.localScale = Vector3.one * scale_;
	
		this.explosionGameObject.transform.localScale = Vector3.one * scale_;

		Vector3 baseScale = Vector3.one * scale_;
		this.slotBase.transform.localScale = baseScale;
		
	}
	
	/// <summary>
	/// MA units always get a 0.6 explosion scale, and other units get scale_. The slot base is
	/// tweened to scale_ over 0.4 s only while UnitContainerController reports an MA unit;
	/// otherwise it is left as it is.
	/// </summary>
	public void UpdateBaseScale(float scale_ = 1f)
	{
		Vector3 baseScale;

		if( this.isMA )
		{
			baseScale = Vector3.one * 0.6f;
		}else
		{
			baseScale = Vector3.one * scale_;
		}
		
		this.explosionGameObject.transform.localScale = baseScale;
		
		if( UnitContainerController.MAUnitExist )
		{
			HOTween.To(this.slotBase.transform, 0.4f, new TweenParms().Ease(EaseType.EaseInOutCubic).Prop("localScale", Vector3.one * scale_));
		}

	}
	
	
	/// <summary>
	/// A null texture clears the widget and keeps the parent where it was. Otherwise the parent's
	/// height is set from the texture: taller than 256 px sits at y -90, and shorter ones sit at
	/// -50, or -40 for allies. MakePixelPerfect then sizes the widget to the texture.
	/// </summary>
	public void SetUnitTexture(Texture mobileSuitTexture) 
	{
		if( mobileSuitTexture == null )
		{
			this.unitTexture.mainTexture = null;
			return;
		}
		
		if( mobileSuitTexture.height > 256 )
		{
			this.unitTexture.transform.parent.localPosition = new Vector3( 0f, -90f , 0f);
		}else
		{
			this.unitTexture.transform.parent.localPosition = new Vector3( 0f, -50f , 0f);
			if( this.objectMSData.isFriend )
			{
				this.unitTexture.transform.parent.localPosition = new Vector3( 0f, -40f , 0f);
			}
		}
		
		this.unitTexture.mainTexture = mobileSuitTexture;
		this.unitTexture.MakePixelPerfect();
		this.unitTexture.MarkAsChanged();
	}
	
	
	
	
	/// <summary>
	/// Sets the skill effect.
	/// エフェクトのセット
	/// </summary>
	/// <param name='skillName'>
	/// Skill name.
	/// </param>
    public IEnumerator SetSkillEffect(string skillName)
    {
        // Spawns the downloaded effect under this unit at y -60 and destroys it after 3 s. An
        // error only logs.
        UnityEngine.Events.UnityAction<object , ConnectResponceInfo>  callbackEffectDownload = delegate(object downloadObject, ConnectResponceInfo info)
        {

			Debug.Log( skillName );
			
            if(info.statusCode != 0)
            {
                Debug.LogError("---------- LoadMetaData_CallBack error ----------");
                Debug.LogError( "    statusCode:" + info.statusCode );
                Debug.LogError( "    infoText:" + info.infoText );
            }
            else
            {
                GameObject prefab = (GameObject)downloadObject;

                GameObject go = (GameObject)GameObject.Instantiate(prefab);
                go.transform.parent = this.gameObject.transform;       
                go.transform.localPosition = new Vector3(0.0f, -60.0f, 0.0f);
                go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				
                GameObject.Destroy(go,3.0f);
            }
	    
        };
        
		//スキルIDをスキルエフェクトのファイル名に変換する
		string skillNameMeta = string.Empty;
		// The player dictionary is checked before the enemy one. An id found in neither leaves
		// skillNameMeta empty.
		if( DisplayManager.PlayerSkillDictionary.ContainsKey( skillName ))
		{
			skillNameMeta = DisplayManager.PlayerSkillDictionary[skillName];
		}else if( DisplayManager.EnemySkillDictionary.ContainsKey( skillName ))
		{
			skillNameMeta = DisplayManager.EnemySkillDictionary[skillName];
		}
		
		


        IDictionary dictionary = this.objectMSData.GetDynamicAssetDictionary();
        // Looks up the unit's own asset name for the effect. When none is found, the raw skill id
        // is used as the bundle name.
        string skillFileName = dictionary[skillNameMeta] as string;
        if (string.IsNullOrEmpty(skillFileName)) {
            skillFileName = skillName;
        }
        // The load is not awaited; the coroutine yields one frame, and the effect appears whenever
        // the callback fires.
        AssetManager.LoadCacheOrDownLoadObject(skillFileName, AssetManager.AssetBundleNameToVersion(skillFileName), typeof(GameObject), callbackEffectDownload , null, "Effect", "Dummy/Battle/effect_dummy");
        yield return null;
    }


	
	/// <summary>
	/// Sets the skill.
	/// スキルをセットする
	/// </summary>
	/// <returns>
	/// The skill.
	/// </returns>
	/// <param name='skillName'>
	/// SkillName.
	/// </param>
	/// <param name='skillIconNameList'>
	/// Skill icon name list.
	/// </param>
    public IEnumerator SetSkill(string skillName,string[] skillIconNameList)
    {
    	// An id found in neither skill dictionary skips all work, so title, icons and effect stay
    	// unchanged.
    	bool isSkip = false;
		
		if( DisplayManager.PlayerSkillDictionary.ContainsKey( skillName ))
		{
			this.skillTitleSprite.spriteName = this.SKILL_TEXT_FILENAME_PRIFIX + DisplayManager.PlayerSkillDictionary[skillName];
		}else if( DisplayManager.EnemySkillDictionary.ContainsKey( skillName ))
		{
			this.skillTitleSprite.spriteName = this.SKILL_TEXT_FILENAME_PRIFIX + DisplayManager.EnemySkillDictionary[skillName];
		}else
		{
			isSkip = true;
		}
		
		
		if( !isSkip )
		{
		    this.skillSprite.gameObject.SetActive(true);
		    this.skillTitleSprite.gameObject.SetActive(true);

		    this.skillTitleSprite.MakePixelPerfect();
		    
		    // Every known icon overwrites the icon sprite, so the last known one stays visible.
		    // Names are added to unitEffectList at most once.
		    foreach(string skillIcon in skillIconNameList)
		    {
				Debug.Log( skillIcon );
				
		        if( DisplayManager.PlayerSkillDictionary.ContainsKey( skillIcon ))
				{
		            string spriteName = DisplayManager.PlayerSkillDictionary[skillIcon];
		            this.skillSprite.spriteName = this.SKILL_ICO_FILENAME_PRIFIX + spriteName;
		            
		            if( !this.unitEffectList.Contains(spriteName) )
		            {
		                this.unitEffectList.Add(spriteName);
		            }
				}else if( DisplayManager.EnemySkillDictionary.ContainsKey( skillIcon ))
				{
		            string spriteName = DisplayManager.EnemySkillDictionary[skillIcon];
		            this.skillSprite.spriteName = this.SKILL_ICO_FILENAME_PRIFIX + spriteName;
		            
		            if( !this.unitEffectList.Contains(spriteName) )
		            {
		                this.unitEffectList.Add(spriteName);
		            }
				}
		    }
			
		    // With two or more icons the sprite rotates every 0.5 s, starting at once. Cancelling
		    // first prevents two repeating invokes from running together.
		    if( this.unitEffectList.Count >= 2 )
		    {
				this.CancelInvoke("RotationStatusIcon");
		        this.InvokeRepeating("RotationStatusIcon",0f,0.5f);
		    }
			
			
				
		
        
        
        UnityEngine.Events.UnityAction<object , ConnectResponceInfo> callbackClassObjectDownload = delegate(object downloadObject, ConnectResponceInfo info) {
	  
			Debug.Log( skillName );
			
			// IndexOf(...) >= 1 ignores a match at position 0: "atk_up" finds "up" at 4 and plays
			// the rise, while "upper" plays nothing. "up" is tested first, so a name with both
			// plays the rise. A name with neither returns before the effect is spawned.
			if( skillName.IndexOf("up") >= 1)
			{
				StartCoroutine( this.StartSkillAnimation( true ) );
			}else if( skillName.IndexOf("down") >= 1 )
			{
				StartCoroutine( this.StartSkillAnimation( false ) );
			}else
			{
				return;
			}
				
			
	      if(info.statusCode != 0){
	        Debug.LogError("---------- LoadMetaData_CallBack error ----------");
	        Debug.LogError( "    statusCode:" + info.statusCode );
	        Debug.LogError( "    infoText:" + info.infoText );
	      }else{
	        GameObject prefab = (GameObject)downloadObject;
	        GameObject go = (GameObject)GameObject.Instantiate(prefab);
	        go.transform.parent = this.gameObject.transform;       
            go.transform.localPosition = new Vector3(0.0f, -60.0f, 0.0f);
            go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            GameObject.Destroy(go, 3.0f);
	      }  
	    };
			
				string skillFileName = string.Empty;
				
				if( DisplayManager.PlayerSkillDictionary.ContainsKey( skillName ))
				{
					skillFileName = DisplayManager.PlayerSkillDictionary[skillName];
				}else if( DisplayManager.EnemySkillDictionary.ContainsKey( skillName ))
				{
					skillFileName = DisplayManager.EnemySkillDictionary[skillName];
				}
				
		
	
				IDictionary dictionary = this.objectMSData.GetDynamicAssetDictionary();
		        // The effect bundle name comes from the unit's asset dictionary, keyed by the
		        // dictionary sprite name found above.
		        string downLoadFile = dictionary[skillFileName] as string;
		        AssetManager.LoadCacheOrDownLoadObject(downLoadFile, AssetManager.AssetBundleNameToVersion(downLoadFile), typeof(GameObject), callbackClassObjectDownload , null ,null , "Dummy/Battle/effect_dummy");
		}
	
        yield return null;
    }
    
    
    /// <summary>
    /// Shows the skill at once, with no title tween, no effect download and no rotation start. Only
    /// the player dictionary sets the title, so an enemy id keeps the previous title sprite.
    /// </summary>
    public void SetSkillWithoutAnimation(string skillName,string[] skillIconNameList)
    {
        this.skillSprite.gameObject.SetActive(true);
		
		if( DisplayManager.PlayerSkillDictionary.ContainsKey( skillName ))
		{
			this.skillTitleSprite.spriteName = this.SKILL_TEXT_FILENAME_PRIFIX + DisplayManager.PlayerSkillDictionary[skillName];
		}
		
        this.skillTitleSprite.gameObject.SetActive(true);

        this.skillTitleSprite.MakePixelPerfect();
        
        foreach(string skillIcon in skillIconNameList)
        {
			Debug.Log( skillIcon );
			
	        if( DisplayManager.PlayerSkillDictionary.ContainsKey( skillIcon ))
			{
	            string spriteName = DisplayManager.PlayerSkillDictionary[skillIcon];
	            this.skillSprite.spriteName = this.SKILL_ICO_FILENAME_PRIFIX + spriteName;
	            
	            if( !this.unitEffectList.Contains(spriteName) )
	            {
	                this.unitEffectList.Add(spriteName);
	            }
			}else if( DisplayManager.EnemySkillDictionary.ContainsKey( skillIcon ))
			{
	            string spriteName = DisplayManager.EnemySkillDictionary[skillIcon];
	            this.skillSprite.spriteName = this.SKILL_ICO_FILENAME_PRIFIX + spriteName;
	            
	            if( !this.unitEffectList.Contains(spriteName) )
	            {
	                this.unitEffectList.Add(spriteName);
	            }
			}
        }

    }



	/// <summary>
	/// Cancels the skill.
	/// </summary>
	/// <param name='skillName'>
	/// Icon Sprite Name.
	/// </param>
	public void CancelSkill(string skillName)
	{ 
	    if( this.unitEffectList.Contains( skillName ) )
	    {
	        this.unitEffectList.Remove( skillName );
	    }
	    
	    // The icon hides and the rotation timer stops once no effects are left.
	    if( this.unitEffectList.Count <= 0 )
	    {
	        this.CancelInvoke("RotationStatusIcon");
	        this.skillSprite.gameObject.SetActive(false);
	    }
	}



    /// <summary>
    /// The title sprite slides 17 units over 1 s while fading from opaque to clear. true moves it
    /// up and false moves it down. Both tweens run on their own once started; the coroutine just
    /// yields one frame.
    /// </summary>
    IEnumerator StartSkillAnimation(bool isAnimationVector)
    {
        if (isAnimationVector)
        {
                TweenPosition twp = this.skillTitleSprite.gameObject.GetComponent<TweenPosition>();	
                twp.from = this.statusDOWNSpriteVector;
                twp.to = this.statusUPSpriteVector;
                twp.duration = 1f;
                twp.ResetToBeginning();
                twp.PlayForward();						
                
                TweenAlpha twa = this.skillTitleSprite.gameObject.GetComponent<TweenAlpha>();	
                twa.from = 1f;
                twa.to = 0f;
                twa.duration = 1f;	
                twa.ResetToBeginning();
                twa.PlayForward();
            
        }else
        {
                    TweenPosition twp = this.skillTitleSprite.gameObject.GetComponent<TweenPosition>();	
                    twp.from = this.statusUPSpriteVector;
                    twp.to = this.statusDOWNSpriteVector;
                    twp.duration = 1f;	
                    twp.ResetToBeginning();
                    twp.PlayForward();						

                    TweenAlpha twa = this.skillTitleSprite.gameObject.GetComponent<TweenAlpha>();	
                    twa.from = 1f;
                    twa.to = 0f;
                    twa.duration = 1f;
                    twa.ResetToBeginning();
                    twa.PlayForward();
        }
        
        yield return null;



    }

    
    /// <summary>
    /// Tweens the texture from the origin to MOVE_TOP_Y over 0.4 s, up for allies and down for
    /// enemies. MoveTopExecute then commits the offset.
    /// </summary>
    public IEnumerator MoveTopAnimation()
    {
		TweenPosition twp = this.unitTexture.gameObject.GetComponent<TweenPosition>();	
		
		float move_top_y = this.MOVE_TOP_Y;
		
		if( !this.objectMSData.isFriend )
		{
			move_top_y *= -1f;
		}
		
		twp.from = new Vector3(0f,0f,0f);
		twp.to = new Vector3(0f,move_top_y,0f);			
		
		twp.duration = 0.4f;	
		twp.ResetToBeginning();
		twp.Play(true);
		
        yield return null;
    }
	
	
	/// <summary>
	/// Replaces the tweened offset with a real move. The tween is stopped and the texture reset to
	/// zero. The whole container is moved by the offset, and its direct child "Base" is moved back
	/// by the same amount so it keeps its place on screen.
	/// </summary>
	public void MoveTopExecute()
	{
		float move_top_y = this.MOVE_TOP_Y;
		
		if( !this.objectMSData.isFriend )
		{
			move_top_y *= -1f;
		}
	
		TweenPosition twp = this.unitTexture.GetComponent<TweenPosition>();
		
		twp.ResetToBeginning();
		twp.enabled = false;
		
		this.unitTexture.transform.localPosition = Vector3.zero;
		
		base.transform.localPosition += (Vector3.up * move_top_y);
		base.transform.Find("Base").transform.localPosition += (Vector3.up* -1*move_top_y);
	}	
	
	
    
	/// <summary>
	/// Shows the icon at statusSpriteindex, then advances. With [a, b] it shows a, b, then wraps to
	/// a. The wrap check also handles the list shrinking after CancelSkill.
	/// </summary>
	void RotationStatusIcon()
	{
	    if (this.unitEffectList.Count <= this.statusSpriteindex) 
		{
	        this.statusSpriteindex = 0;
	    }
	    this.skillSprite.spriteName = this.SKILL_ICO_FILENAME_PRIFIX + this.unitEffectList[this.statusSpriteindex++];
	}
	

	/// ダメージエフェクトを表示し状態を変更する
	public void SetDamagePoint(long applyValue)
	{
		// No clamping here. SetStatusAnimation still limits the bar target to 0 or more even if HP
		// goes negative.
		this._mobileSuitCurrentHp += applyValue;

		this.SetStatusAnimation((float)this._mobileSuitCurrentHp / (float) this.objectMSData.maxHp);
		
		this._unitAnimation.Play("damage_MS");
		
		this._numberDisplayController.SetDisplayColor(this.DISPLAY_COLOR_DAMAGE);
		
		// The damage number shows the magnitude, so a signed change is always displayed as a
		// positive amount.
		StartCoroutine(this.DisplayValue(System.Math.Abs(applyValue)));
	}
	
	/// <summary>
	/// Sets the apply value.
	/// </summary>
	/// <param name='value'>
	/// Value.
	/// </param>
	public void SetApplyValue(long value)
	{
		this._mobileSuitCurrentHp += value;

		// Clamped to 0..maxHp. With maxHp 1000, current 950 and value +200, HP becomes 1000 and
		// the bar targets 1.0, but the number shown is still 200.
		if (this._mobileSuitCurrentHp > this.objectMSData.maxHp) {
			this._mobileSuitCurrentHp = this.objectMSData.maxHp;
		} else if( this._mobileSuitCurrentHp < 0) {
			this._mobileSuitCurrentHp = 0;
		}

		this.SetStatusAnimation((float)this._mobileSuitCurrentHp / (float) this.objectMSData.maxHp);
		
		this._numberDisplayController.SetDisplayColor(
			(value < 0) ? this.DISPLAY_COLOR_DAMAGE : this.DISPLAY_COLOR_RECOVERY
		);
		
		StartCoroutine(this.DisplayValue(System.Math.Abs(value)));
	}

	//ダメージ表示するが、メーターとエフェクトを出さない
	public void SetDamagePointWithoutShowing(long applyValue)
	{		
		this._mobileSuitCurrentHp += applyValue;
		
		// Sets the bar instantly and keeps it hidden. Any slider already running is left in place.
		this.healthPointProgressBar.value = (float)this._mobileSuitCurrentHp / (float) this.objectMSData.maxHp;
		
		this.healthPointProgressBar.gameObject.GetComponent<UISprite>().enabled = false;
		this.healthPointProgressBarBackGround.enabled = false;
	}
	
	
	
	/// <summary>
	/// Shows the miss sprite for one second, then hides the damage object again.
	/// </summary>
	public IEnumerator ShowMissSprite()
	{
		this.damageGameObject.SetActive(true);
		
		this._numberDisplayController.ShowMissSprite();
		
		yield return new WaitForSeconds(1);
		
		this.damageGameObject.SetActive(false);
    }
	



	/// <summary>
	/// Deads the container.
	/// DEadの場合
	/// </summary>
	public void DeadContainer()
	{
		this.skillSprite.gameObject.SetActive(false);
		this.skillTitleSprite.gameObject.SetActive(false);
		
		this.healthPointProgressBarBackGround.gameObject.SetActive(false);
		this.unitTexture.gameObject.SetActive(false);
	}

	/// ダメージ値を表示する
	IEnumerator DisplayValue(long applyValue)
	{
		Debug.Log( "DisplayValue applyValue: "+applyValue );

		this.damageGameObject.SetActive(true);
		
		// The damage object stays visible for one second after the number animation starts, then
		// is hidden.
		this._numberDisplayController.PlayAnimation(applyValue, 0.5f);
		yield return new WaitForSeconds(1);
		
		this.damageGameObject.SetActive(false);
	}

	/// <summary>
	/// Sets the status animation.
	/// HPゲージを動かす
	/// </summary>
	/// <param name='div'>
	/// Div.
	/// </param>
	public void SetStatusAnimation(float div) 
	{
		// Keeps the bar at least one pixel wide unless div is negative. With a 200 px bar, div
		// 0.002 gives 0.4 px, so the target becomes 1/200 = 0.005. div 1.0 gives 200 px, which is
		// above 199, so the target becomes 0.995. Negative div goes straight to 0.
		this._divTarget = div;
		
		float divWidth = this._uiHpBar.localSize.x * this._divTarget;
		
		if(this._divTarget < 0)
		{
			this._divTarget = 0;
		}else if(divWidth < 1)
		{
			this._divTarget = 1/this._uiHpBar.localSize.x;
		}else if(divWidth > this._uiHpBar.localSize.x - 1)
		{
			this._divTarget = 1 -(1/this._uiHpBar.localSize.x);
		}
		
		this.healthPointProgressBar.gameObject.GetComponent<UISprite>().enabled = true;
		this.healthPointProgressBarBackGround.enabled = true;
		
		this._updateHpBarDelegate = new UpdateHpBarDelegate( this.Idle );

		// Direction is chosen from the raw div and not the clamped target. An equal value picks
		// SliderPlus, which snaps on its first frame and starts the hide timer.
		if ( this.healthPointProgressBar.value > div )
		{
			this._updateHpBarDelegate = new UpdateHpBarDelegate( this.SliderMinus );
		} else if ( this.healthPointProgressBar.value <= div )
		{
			this._updateHpBarDelegate = new UpdateHpBarDelegate( this.SliderPlus );
		}
	}
	
	/// <summary>
	/// Moves down by MOVE_BAR_SPEED × deltaTime each frame (about 0.022 at 60 fps). Once it passes
	/// the target, it snaps to it, returns to Idle and hides the bar a second later.
	/// </summary>
	void SliderMinus()
	{
		this.healthPointProgressBar.value -= this.MOVE_BAR_SPEED * Time.deltaTime;
			
		if ( this.healthPointProgressBar.value < this._divTarget )
		{
			this._updateHpBarDelegate = new UpdateHpBarDelegate( this.Idle );
			
			this.healthPointProgressBar.value = this._divTarget;
			
			StartCoroutine(HelthBarCancel());
		}
	}
	
	/// <summary>
	/// Mirror of SliderMinus for rising HP. It stops on reaching or passing the target.
	/// </summary>
	void SliderPlus()
	{
		this.healthPointProgressBar.value += this.MOVE_BAR_SPEED * Time.deltaTime;
		
		if ( this.healthPointProgressBar.value >= this._divTarget )
		{
			this._updateHpBarDelegate = new UpdateHpBarDelegate( this.Idle );
			
			this.healthPointProgressBar.value = this._divTarget;
			
			StartCoroutine(HelthBarCancel());
		}
	}
	
	/// <summary>
	/// One second after a slide ends, the bar and its background are hidden, whatever HP change may
	/// have started meanwhile.
	/// </summary>
	IEnumerator HelthBarCancel()
	{
		yield return new WaitForSeconds(1);
		
		this.DisableHealthPointSprite();
	}
	
	void DisableHealthPointSprite()
	{
		this.healthPointProgressBar.gameObject.GetComponent<UISprite>().enabled = false;
		this.healthPointProgressBarBackGround.enabled = false;
	}
	
}
