/*
 * Represents one unit or force on a hex battle map as a scene object. Initialize clones a model
 * prefab under this object, collects its reticle, joint and boss sprites, tints the feet light by
 * team and sets widget depths from the vertical position. The Force-based overload also builds
 * per-unit data, sums life, tracks skill points and loads a portrait texture from a shared pool or
 * a download. UpdateLife and the UpdateSP overloads later refresh those values and start
 * coroutines that animate an HP bar and an "SPCount" popup. Most members dereference model, joint
 * or the marker objects, so one Initialize overload has to run first.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;
using Holoville.HOTween;

using Gamelogic.Grids;

using Evmelio.Api;
using Evmelio.Api.Common;
using Evmelio.Api.Mission.Main;
using Evmelio.Controller.Battle;

namespace FenvaTo {
	
	[Serializable]
	public class GameUnit : MonoBehaviour {

		/// <summary>
		/// Holds the child sprite named "Joint" that Initialize finds; it stays null until then.
		/// </summary>
		public UISprite JointSprite {
			get { return joint; }
		}
		
		public int Life {
			get { return m_life; }
		}
		
		public bool IsItOrdered { get {return isItOrdered;} set {isItOrdered = value;} }
		
		
		public int Locomotion {
			get { return m_locomotion; }
		}
		public virtual int Speed {
			get{ return m_speed; }
		}

		public string id {
			get{ return unitId; }
			set{ unitId = value; }
		}

		/// <summary>
		/// PlayPlayerJointAnimation and PlayEnemyJointAnimation do nothing while this is null.
		/// </summary>
		public GameUnit prey {
			get{return _prey;}
			set{_prey = value;}
		}

		public FlatHexPoint dest {
			get{return _dest;}
			set{_dest = value;}
		}
		
		public GameObject model { get; set; }

		public UnityEngine.GameObject m_skillEffectPrefab;

		public OCC_TYPE team { get; set; }
		public OCC_TYPE targetType { get; set; }
		
		public int m_forceID;
		public int m_leaderID;
		public int m_role;
		private GameUnitData uData = new GameUnitData();
		/// <summary>
		/// Filled only by the Force overload of Initialize; InitLife and UpdateLife iterate it, so
		/// they need that overload to have run.
		/// </summary>
		public GameUnitData[] m_forceUnits;
		protected UISprite joint;
		/// <summary>
		/// Gets each child sprite whose name contains "Reticle", in the order
		/// GetComponentsInChildren returns them; SetReticles turns on the first numReticles
		/// entries.
		/// </summary>
		protected List<UISprite> reticles = new List<UISprite>();

		/// <summary>
		/// Assigned only when the model has widgets named "Boss" or "Boss_Label"; SetBossSymbol
		/// checks both for null.
		/// </summary>
		protected UISprite m_bossSprite;
		protected UILabel m_bossNameLabel;

		/// <summary>
		/// m_life is the current sum over m_forceUnits; m_max_life is the maximum sum, computed
		/// once in InitLife and used as the HP bar denominator.
		/// </summary>
		protected int m_life;
		protected int m_max_life;

		/// <summary>
		/// Skill points compared against the cost: the skill counts as ready when m_skill_point
		/// &gt; 0 and m_need_skill_point &lt;= m_skill_point.
		/// </summary>
		public int m_need_skill_point;
		public int m_skill_point;

		private FlatHexPoint _dest = new FlatHexPoint(-99,-99);
		
		private FlatHexPoint previousPosition;
		private FlatHexPoint currentPosition ;
		private FlatHexPoint positionForCalculating ;
		private FlatHexPoint lastPositionForCalculating;

		private GameUnit _prey;
		
		protected int m_locomotion;    // 移動力
		protected int m_speed;         // 行動速度
		
		public bool isFighting {
			get{ return m_isFighting; }
			set{ m_isFighting = value; }
		}
		
		public bool isActionEnd {
			get{ return m_isActionEnd; }
			set{ m_isActionEnd = value; }
		}
		
		public Force ForceMain {
			get { return m_forceMain; }
		}

		public string ActionTypeString
		{
			get {
				return "wait";
			}
		}

		public List<FlatHexPoint> pathList ;
		public List<GameUnitData> m_unitDataList;
		/// <summary>
		/// Maps a widget name to the depth UnitUpdate first saw for it, so later calls start again
		/// from that base instead of stacking offsets. Widgets that share a name share one base.
		/// </summary>
		private Dictionary<string, int> m_depthDict;
		
		public MoveDirection m_direction;
		public UNIT_STATE m_orderType;
		
		private string unitId;
		private short numReticles;
		private bool m_isFighting;   // 戦闘中かどうかはここでチェック

		private bool m_isActionEnd;
		private Vector3 m_MsTexOriginalPosition;
		private bool isItOrdered;   // 行動指示されているかどうか
		
		public GameObject m_lockonMarkerObject;	   //カーソルオブジェクト
		public GameObject m_selectMarkerObject;	   //カーソルオブジェクト
		
		private UITexture MSSkillTexture ;
		private Force m_forceMain;
		
		/// <summary>
		/// Holds the unit that checkLine compares against during DelShowCursorCB's RemoveAll.
		/// </summary>
		private GameUnit m_checkUnit; 
		private List<GameUnit> m_lockonUnit = new List<GameUnit>(); 
		/// <summary>
		/// Hold the marker state currently shown, so the cursor methods touch widgets only when the
		/// state changes.
		/// </summary>
		private bool        m_lockonMarkerFlag; 
		private bool        m_selectMarkerFlag; 
		
		/// <summary>
		/// Creates the depth dictionary before Initialize calls UnitUpdate, which reads it.
		/// </summary>
		void Awake()
		{
			m_depthDict = new Dictionary<string, int>();
		}

		/// <summary>
		/// The setter plays "Reticle_Moving" on the first active child Animator, so an Animator
		/// must exist. It also runs for the reset to 0 in Initialize.
		/// </summary>
		public short NumReticles {
			get{
				return this.numReticles;
			}

			set{                
				this.GetComponentInChildren<Animator>().Play("Reticle_Moving");
				// Clamps to 0..3: setting 5 stores 3 and setting -1 stores 0, so at most three
				// reticles light up.
				this.numReticles = (short)Mathf.Clamp(value, 0, 3);
				this.SetReticles();
			}
		}
		
		/// <summary>
		/// Reticle i is on only when i &lt; numReticles. With 2, indices 0 and 1 are on and all
		/// others are off.
		/// </summary>
		private void SetReticles() {
			for (int i = 0; i < reticles.Count; i++) {
				if (numReticles > i)
					reticles[i].enabled = true;
				else
					reticles[i].enabled = false;
			}
		}
	
		/// <summary>
		/// Duration in seconds for TurnTowards: 0.3 + Range cast to int / 3. For Range 3 this is
		/// 1.3, for Range 0 it is 0.3.
		/// </summary>
		public float rotationSpeed {
			get { return 0.3f + (int)uData.Range / 3f; }
		}
		
		// パラメータから作る場合は不正な値が入っている可能性があるので取扱注意
		public int initiative { get { return (int)uData.Range * -1 - uData.MovementSpeed + (int)team; } }
		
		public override string ToString() { return id; }

		
		public FlatHexPoint PreviousPosition {
			get{ return previousPosition; }
			set{ previousPosition = value; }
		}
		
		public FlatHexPoint CurrentPosition {
			get{ return currentPosition; }
			set{ currentPosition = value; }
		}
		
		/// <summary>
		/// The setter shifts the old value into lastPositionForCalculating, keeping one step of
		/// history. Setting A and then B leaves current B and last A.
		/// </summary>
		public FlatHexPoint PositionForCalculating {
			get{ return positionForCalculating; }
			set{
				lastPositionForCalculating = positionForCalculating;
				positionForCalculating = value;
			}
		}
		
		public FlatHexPoint LastPositionForCalculating {
			get{ return lastPositionForCalculating; }
		}

		// 引数のほうへ向く
		public void TurnTowards(Vector3 newHeading) {
			// Direction from the model to the target, normalized before LookRotation. A target at
			// the model's own position gives a zero vector.
			Vector3 direction = (newHeading - model.transform.position).normalized;
			Quaternion toTarget = Quaternion.LookRotation(direction);
			
			// Tweens over rotationSpeed seconds rather than snapping to the new rotation.
			HOTween.To(model.transform, rotationSpeed, "localRotation", toTarget);
		}
		public void TurnTowards(GameUnit opponent) { TurnTowards(opponent.model.transform.position); }

		/// <summary>
		/// Initialize the specified modelPrefab, team, attack, HP, move count, range, terrain and position.
		/// </summary>
		/// <param name='modelPrefab'>
		/// ユニットのprefab
		/// </param>
		/// <param name='newAttack'>
		/// パワー
		/// </param>
		/// <param name='newHP'>
		/// HP
		/// </param>
		/// <param name='newPos'>
		/// 座標
		/// </param>
		public void Initialize(GameObject modelPrefab, OCC_TYPE newTeam, int newAttack, int newHP, int moveCount, RangeType newRangeType, TERRAIN_TYPE newTerrainType, Vector3 newPos, float cellDiameter) {
			// A null or destroyed prefab skips all setup, but the selection marker below is still
			// reparented, so m_selectMarkerObject must be assigned in either case.
			if (modelPrefab) {
				model = (GameObject)Instantiate(modelPrefab);
				model.transform.parent = transform;
				// Copies the main camera's Euler angles so the model keeps the camera's
				// orientation; this needs a camera tagged as main.
				model.transform.localScale = Vector3.one*1.3f;
				
				model.transform.eulerAngles = new Vector3(Camera.main.transform.eulerAngles.x, Camera.main.transform.eulerAngles.y, Camera.main.transform.eulerAngles.z);

	            UIWidget [] widgets = model.GetComponentsInChildren<UIWidget>();
	            foreach (UIWidget widget in widgets) {
	                // Depth is 5000 minus y. A unit at y 120 gets 4880 and one at y 40 gets 4960,
	                // so units lower on the map draw over higher ones.
	                widget.depth = -(int)newPos.y + 5000;
	            }

	            // The path starts with the instantiated model's name (Unity appends "(Clone)"), so
	            // this finds the model's "standby" child.
	            Transform trans = transform.Find(model.name + "/standby");
	            if(trans != null)
	            {
	                trans.gameObject.SetActive(true);
	            }
	            
	            //足元ライトの取得
	            Light imageLight = null;
	            foreach(Light li in this.GetComponentsInChildren<Light>())
	            {
	                // Every light under the unit is widened by the model's world scale magnitude.
	                // With scale 1.3 on each axis and unscaled parents this is about 1.3 × √3 ≈
	                // 2.25, and each Initialize call multiplies again.
	                li.range *= model.transform.lossyScale.magnitude;
	                // If several lights are named "Feet Light", the last one wins.
	                if(li.name == "Feet Light")imageLight = li;
	            }
	            foreach(UISprite sp in this.GetComponentsInChildren<UISprite>())
	            {
	                // Reticle sprites skip the joint test through continue.
	                if(sp.name.Contains("Reticle"))
	                    {reticles.Add(sp);continue;}
	                // The joint is reparented under the model so it follows the model's transform.
	                // It stays hidden until SetJoint enables it.
	                if(sp.name == "Joint")
	                {
	                    joint = sp;
	                    joint.enabled = false;
	                    if(model != null)
	                    {
	                        joint.transform.parent = model.transform;
	                    }
	                }
	            }
	            NumReticles = 0;
	            // Enemies get red; every other team gets blue.
	            if (imageLight != null && newTeam == OCC_TYPE.ENEMY)
	            {
		            imageLight.color = Color.red;
		            imageLight.enabled = true;
	            }
	            else if (imageLight != null)
	            {
		            imageLight.color = Color.blue;
		            imageLight.enabled = true;
	            }
	            this.team = newTeam;
				// Only this overload fills uData, which rotationSpeed and initiative read.
				uData.Initialize(modelPrefab.name, newRangeType, newTerrainType, newAttack, newHP, moveCount, newHP, null, DATA_USAGE.GAME, cellDiameter);
				
				transform.localPosition = newPos;


				isFighting = false;
			}


			// The marker becomes a sibling of this unit, so destroying the unit no longer takes it
			// along; Destroy removes it separately.
			m_selectMarkerObject.transform.parent = transform.parent;
			m_selectMarkerObject.transform.localScale = new Vector3 (1.75f, 1f, 1f);
			m_selectMarkerObject.transform.localRotation = Quaternion.Euler (0f, 0f, 0f);
		}
			
		
		/// <summary>
		/// Force-based setup. It copies ids and stats from forceMain, clones the model, collects
		/// sprites, builds per-unit data, then sums life and checks skill readiness. The order
		/// matters: InitLife needs m_forceUnits, and the depth pass needs the position set just
		/// before it.
		/// </summary>
		public void Initialize(GameObject modelPrefab, Force forceMain ,Vector3 newPos) {

			if (modelPrefab) {

				m_forceMain = forceMain;
				m_forceID = forceMain.force_id;
				m_leaderID = forceMain.leader_unit;
				m_role = forceMain.role;
				// ToString returns this id, so this overload makes it the force id as text.
				id = m_forceID.ToString();
				
				model = (GameObject)Instantiate(modelPrefab);
				model.transform.parent = transform;
				model.transform.localScale = Vector3.one*1.3f;
				
				model.transform.eulerAngles = new Vector3(Camera.main.transform.eulerAngles.x, Camera.main.transform.eulerAngles.y, Camera.main.transform.eulerAngles.z);

				//足元ライトの取得
				Light imageLight = null;
				foreach(Light li in this.GetComponentsInChildren<Light>())
				{
					li.range *= model.transform.lossyScale.magnitude;
					if(li.name == "Feet Light")imageLight = li;
				}
				foreach(UISprite sp in this.GetComponentsInChildren<UISprite>())
				{
					if(sp.name.Contains("Reticle"))
					{
						reticles.Add(sp);continue;
					}
					
					if(sp.name == "Joint")
					{
						joint = sp;
						joint.enabled = false;
						if(model != null)
						{
							joint.transform.parent = model.transform;
						}
					}
				}

				// Boss widgets start hidden until SetBossSymbol(true).
				UIWidget [] boss_widgets = model.GetComponentsInChildren<UIWidget>();
				foreach (UIWidget widget in boss_widgets) {
					if  (widget.name == "Boss") {
						m_bossSprite = widget.GetComponent<UISprite>();
						m_bossSprite.enabled = false;
					}
					
					if (widget.name == "Boss_Label") {
						m_bossNameLabel = widget.GetComponent<UILabel>();
						m_bossNameLabel.enabled = false;
					}
				}


				NumReticles = 0;
				
				// The team is the force's group_id cast to OCC_TYPE. LoadBackgroundTexture later
				// uses that value to pick a folder.
				team = (OCC_TYPE)forceMain.group_id;
				if (imageLight != null && team == OCC_TYPE.ENEMY)
				{
					imageLight.color = Color.red;
					imageLight.enabled = true;
				}
				else if (imageLight != null)
				{
					imageLight.color = Color.blue;
					imageLight.enabled = true;
				}
				transform.localPosition = newPos;
				m_locomotion = forceMain.move;
				m_speed = forceMain.action_speed;
				
				// Uses the y just assigned to localPosition, so the position must be set before
				// this call.
				UnitUpdate((int)transform.localPosition.y);
				
				// Unit情報の初期化
				m_forceUnits = new GameUnitData[forceMain.units.Length];
				for (int i=0; i<forceMain.units.Length; ++i) {
					m_forceUnits[i] = new GameUnitData();
					m_forceUnits[i].Initialize(forceMain.units[i]);
				}
				
				InitLife();
				// A skill id of 0 leaves the cost and points untouched. If points already meet the
				// cost, SpCountDisp receives m_skill_point itself, so its label first reads
				// "SkillPoint + 0" and then "Skill OK!".
				if (forceMain.force_skill.id != 0)
				{
					m_need_skill_point = forceMain.force_skill.cost;
					m_skill_point = forceMain.skill_point;
					if (m_skill_point >= m_need_skill_point) {
						StartCoroutine("SpCountDisp", m_skill_point);
					}
				}
				
				// Coroutines cannot start on an inactive object. OnEnable starts the load later
				// once the object becomes active.
				if(gameObject.activeInHierarchy)
				{
					StartCoroutine(LoadBackgroundTexture(model.GetComponentInChildren<UITexture>()));
				}
							
				isFighting = false;
			}
			
			m_selectMarkerObject.transform.parent = transform.parent;
			m_selectMarkerObject.transform.localScale = new Vector3 (1.75f, 1f, 1f);
			m_selectMarkerObject.transform.localRotation = Quaternion.Euler (0f, 0f, 0f);
			
			// Marker depth is y + 3000, computed from the position at this moment. UnitUpdate does
			// not adjust it.
			UIWidget[] widgets = m_selectMarkerObject.GetComponentsInChildren<UIWidget>();
			foreach( UIWidget widget in widgets ) {
				widget.depth = (int)transform.localPosition.y+3000;			
			}
			
			// Records the portrait's starting position for the reset methods. SetUnitTexture
			// replaces it once a texture arrives.
			m_MsTexOriginalPosition = GetComponentInChildren<UITexture>().transform.localPosition;
		}
		
		/// <summary>
		/// HOTween.From fades the joint in from clear to its current color over 0.3 s. The fade
		/// also runs when enabled is false.
		/// </summary>
		public void SetJoint(bool enabled) { joint.enabled = enabled; HOTween.From(joint, 0.3f, "color", Color.clear); }
		/// <summary>
		/// The angle rotates the joint about its local Z axis.
		/// </summary>
		public void SetJoint(bool enabled, float angle) { SetJoint(enabled); 
				
			joint.transform.localRotation = Quaternion.Euler(new Vector3(0,0,angle));
		}

		public void SetBossSymbol( bool enable ) {
			if ( m_bossSprite != null ) {
				m_bossSprite.enabled = enable;
			}
			
			if ( m_bossNameLabel != null ) {
				m_bossNameLabel.enabled = enable;
			}
			
		}
		
		/// <summary>
		/// Shows the "Joint_player" child and starts its scale tween. It returns quietly at the
		/// first missing piece; RemovePlayerJointsAfterJointAnimation reverses it.
		/// </summary>
		public void PlayPlayerJointAnimation()
		{
			if(prey == null)
			{
				return;
			}

			Transform playerJointTransform = gameObject.transform.Find("Joint_player");
			
			if(playerJointTransform == null)
			{
				return;
			}

			UISprite playerJointSprite = playerJointTransform.GetComponent<UISprite>();
			
			if(playerJointSprite == null)
			{
				return;
			}

			playerJointSprite.enabled = true;
			
			TweenScale tween = playerJointTransform.GetComponent<TweenScale>();
			
			if(tween == null)
			{
				return;
			}

			tween.enabled = true;
		}
		
		/// <summary>
		/// The enemy joint starts at the unit's local origin and tweens to toPosition in world
		/// space over 0.6 s, then waits 1 s. A caller that yields on this waits about 1.6 s.
		/// </summary>
		public IEnumerator PlayEnemyJointAnimation(Vector3 toPosition)
		{
			if(prey == null)
			{
				yield break;
			}
			
			Transform jointEnemyTransform = gameObject.transform.Find("Joint_enemy");
			
			if(jointEnemyTransform == null)
			{
				yield break;
			}

			UISprite jointEnemySprite = jointEnemyTransform.GetComponent<UISprite>();
			
			if(jointEnemySprite == null)
			{
				yield break;
			}

			jointEnemySprite.enabled = true;
			jointEnemySprite.transform.localPosition = Vector3.zero;

			TweenScale jointEnemyScaleTween = jointEnemyTransform.GetComponent<TweenScale>();
			
			if(jointEnemyScaleTween == null)
			{
				yield break;
			}

			jointEnemyScaleTween.enabled = true;
			
			Holoville.HOTween.Tweener postionTweener = HOTween.To(jointEnemySprite.transform, 0.6f, "position", toPosition);
			
			yield return postionTweener.WaitForCompletion();
			
			// 最後のヒットエフェクトをしばらく表示しておくときのウエイト
			yield return new WaitForSeconds(1.0f);
		}

		
		/// <summary>
		/// Hides the player joint and rewinds its scale tween so the next PlayPlayerJointAnimation
		/// starts from the beginning.
		/// </summary>
		public void RemovePlayerJointsAfterJointAnimation()
		{
			Transform playerJointTransform = gameObject.transform.Find("Joint_player");

			if(playerJointTransform == null)
			{
				return;
			}
			
			UISprite playerJointSprite = playerJointTransform.GetComponent<UISprite>();
			
			if(playerJointSprite == null)
			{
				return;
			}
			
			playerJointSprite.enabled = false;
			
			TweenScale playerJointTween = playerJointTransform.GetComponent<TweenScale>();
			
			if(playerJointTween == null)
			{
				return;
			}
			
			playerJointTween.enabled = false;
			
			playerJointTween.ResetToBeginning();

			// ここでENEMY側の形状などをクリアすると、防御側の弾道情報が残ってしまうので、何もしない
			Transform jointEnemyCapyTransform = gameObject.transform.Find("Joint_enemy");

			if(jointEnemyCapyTransform == null)
			{
				return;
			}

		}

		/// <summary>
		/// Hides the enemy joint, moves it back to the local origin and rewinds its tween, undoing
		/// PlayEnemyJointAnimation.
		/// </summary>
		public void RemoveEnemyJointsAfterJointAnimation()
		{
			Transform jointEnemyTransform = gameObject.transform.Find("Joint_enemy");
			
			if(jointEnemyTransform == null)
			{
				return;
			}

			UISprite jointEnemySprite = jointEnemyTransform.GetComponent<UISprite>();
			
			if(jointEnemySprite == null)
			{
				return;
			}
			
			jointEnemySprite.enabled = false;
			jointEnemySprite.transform.localPosition = Vector3.zero;
						
			TweenScale jointEnemyTween = jointEnemyTransform.GetComponent<TweenScale>();
			
			if(jointEnemyTween == null)
			{
				return;
			}

			jointEnemyTween.enabled = false;
			
			jointEnemyTween.ResetToBeginning();
		}
		
		
		/// <summary>
		/// Acts only when disp_on differs from the current flag. Depth is refreshed only when
		/// showing, from the current y + 3000.
		/// </summary>
		public void ShowCursorCB( bool disp_on ) {
			if ( disp_on != m_lockonMarkerFlag ) {
				m_lockonMarkerFlag = disp_on;
				UIWidget[] widgets = m_lockonMarkerObject.GetComponentsInChildren<UIWidget>();
				foreach( UIWidget widget in widgets ) {
					widget.enabled = m_lockonMarkerFlag;
					if( disp_on == true ){
						widget.depth = (int)transform.localPosition.y+3000;			
					}
				}
				m_lockonMarkerObject.transform.localRotation = Quaternion.Euler(90,0f,0f);
			}
			
		}
		
		/// <summary>
		/// Widgets toggle only when the state changes, but the marker moves to pos on every call.
		/// </summary>
		public void ShowSelectCursorCB( Vector3 pos, bool disp_on ) {
			if ( disp_on != m_selectMarkerFlag ) {
				m_selectMarkerFlag = disp_on;
				UIWidget[] widgets = m_selectMarkerObject.GetComponentsInChildren<UIWidget>();
				foreach( UIWidget widget in widgets ) {
					widget.enabled = m_selectMarkerFlag;
				}
			}
			m_selectMarkerObject.transform.localPosition = pos;
		}
		
		/// <summary>
		/// The list counts each lock-on and allows duplicates, so after an add the cursor is always
		/// shown.
		/// </summary>
		public void AddShowCursorCB( GameUnit unit ) {
			m_lockonUnit.Add( unit );
			ShowCursorCB( (m_lockonUnit.Count>0) );
		}
		
		/// <summary>
		/// Removes every entry equal to unit. Add(A), Add(A), Add(B), Del(A) leaves [B] and the
		/// cursor stays shown; it hides only when the list empties.
		/// </summary>
		public void DelShowCursorCB( GameUnit unit ) {
			m_checkUnit = unit;
			m_lockonUnit.RemoveAll( checkLine );
			ShowCursorCB( (m_lockonUnit.Count>0) );
		}
		
		private bool checkLine( GameUnit unit ) {
			return ( unit == m_checkUnit );
		}
		
		/// <summary>
		/// Lets a caller wait until the portrait load or pool lookup has finished.
		/// </summary>
		public IEnumerator ReloadTexture()
		{
			yield return StartCoroutine(LoadBackgroundTexture(model.GetComponentInChildren<UITexture>()));
		}
		
		/// <summary>
		/// Clears the portrait first, then builds a file name from the leader id and team and
		/// applies a pooled texture or downloads one.
		/// </summary>
		private IEnumerator LoadBackgroundTexture(UITexture textureObject)
		{
			textureObject.mainTexture = null;
			//	MS画像の取得
			string[] bf_folder = { "{0:0000}_player","{0:0000}_enemy" };
			// Team 0 maps to index 1; other teams map to team - 1. Team 1 uses the player folder,
			// team 2 the enemy folder.
			int force_no = ((int)team == 0) ? 1 : (int)team-1;
			int unit_id = m_leaderID;
			// The leader id is padded to four digits: leader 37 with index 0 gives "0037_player".
			string downLoadFile = string.Format(bf_folder[force_no], unit_id);
			int version = AssetManager.AssetBundleNameToVersion(downLoadFile);
			// The name's string hash is the key into BattleController's texture pool. A hit
			// applies the texture without a download.
			int hash = downLoadFile.GetHashCode();
			
			Texture tex = BattleController.GetTexture( hash );
			if ( tex != null ) {
				SetUnitTexture( textureObject, tex, force_no );
			} else {
				// ロード完了時に行われるコールバック
				UnityAction<object, ConnectResponceInfo> callbackMsTextureDownload = delegate(object downloadObject, ConnectResponceInfo info) {
					Texture _texture = downloadObject as Texture;
					if (_texture != null) {
						SetUnitTexture(textureObject, _texture, force_no);
						BattleController.PoolTexture(hash,_texture);
					}
				};
				
				// 読み出し開始
				yield return AssetManager.LoadCacheOrDownLoadObject( downLoadFile, version, typeof( Texture ),
				                                                    callbackMsTextureDownload, null, "Mspilot", "Dummy/Battle/texture_dummy" );
			}
		}
		
		
		/// <summary>
		/// Sizes and places the portrait and its "MSSkill" sibling from the texture height, assigns
		/// the texture, and shows the skill overlay and "SPCount" popup when skill points are
		/// ready.
		/// </summary>
		private void SetUnitTexture(UITexture textureObject, Texture texture, int force_no)
		{
			MSSkillTexture = textureObject.transform.parent.Find("MSSkill").GetComponent<UITexture>();
			int offset_y;
			
			// Textures taller than 256 get 250×250 at y 80; others get 130×130 at y 45.
			if (texture.height > 256) {
				offset_y = 80;
				textureObject.SetDimensions(250, 250);
				MSSkillTexture.SetDimensions(250, 250);
			} else {
				offset_y = 45;
				textureObject.SetDimensions(130, 130);
				MSSkillTexture.SetDimensions(130, 130);
			}

			// Index 1 (enemy folder) sits 5 units lower: a 512-high enemy texture ends up at y 75.
			if (force_no == 1) {
				offset_y -= 5;
			}
			
			textureObject.transform.localPosition = new Vector3(0f, offset_y, 0f);
			MSSkillTexture.transform.localPosition = new Vector3(0f, offset_y, 0f);
			
			// SmoothResetMSTexPosition and ResetMsTexPosition return textures to this position.
			m_MsTexOriginalPosition = textureObject.transform.localPosition;
			
			textureObject.mainTexture = texture;

			// Each call creates a new material using the "Unlit/Text" shader, carrying the same
			// texture.
			Material MaterialParent = new Material(Shader.Find ("Unlit/Text"));
			MaterialParent.mainTexture = texture;
			MSSkillTexture.material = MaterialParent;

			// Cost 3 with points 3 shows the overlay. Points 0 never show it, even when the cost
			// is 0.
			bool isUnitMSSkillActive = m_skill_point > 0 && m_need_skill_point <= m_skill_point;

			if (MSSkillTexture != null) {
				MSSkillTexture.gameObject.SetActive(isUnitMSSkillActive);
			}

			// MAPWEAPON発射可能をPlayerUnitではなくここで表示・発光させる
			if(isUnitMSSkillActive)
			{
				// The tween endpoints are equal (alpha 1, width 137), so the popup appears fully
				// shown with no motion.
				GameObject sp_count = model.transform.Find("SPCount").gameObject;
				sp_count.transform.Find("Label").GetComponent<UILabel>().text = "Skill OK!";
				TweenAlpha tweener = sp_count.GetComponentInChildren<TweenAlpha>();
				tweener.ResetToBeginning();
				tweener.value = 1.0f;
				tweener.from = 1.0f;
				tweener.to = 1.0f;
				tweener.GetComponent<UITweener>().Play(true);
				sp_count.GetComponent<TweenWidth>().ResetToBeginning();
				sp_count.GetComponent<TweenWidth>().value = 137;
				sp_count.GetComponent<TweenWidth>().from = 137;
				sp_count.GetComponent<TweenWidth>().to = 137;
				sp_count.GetComponent<TweenWidth>().PlayForward();
				sp_count.SetActive(true);
			}

			// Reveals the portrait that OnEnable set to clear.
			textureObject.color = Color.white;
		}
				
		/// <summary>
		/// On reactivation, hides the skill overlay and makes the portrait transparent until the
		/// reload finishes. Before Initialize, model is null and nothing happens.
		/// </summary>
		private void OnEnable() {
			if( model != null)
			{
				if(MSSkillTexture != null) MSSkillTexture.gameObject.SetActive(false);
				
				UITexture ms_texture = model.GetComponentInChildren<UITexture>();
				ms_texture.color = Color.clear;
				StartCoroutine( LoadBackgroundTexture( ms_texture ) );
			}
		}
		
		
		/// <summary>
		/// Sums current and maximum life over m_forceUnits. Units at 100/100 and 50/100 give 150 of
		/// 200.
		/// </summary>
		private void InitLife()
		{
			m_life = 0;
			m_max_life = 0;
			foreach(GameUnitData data in m_forceUnits) {
				m_life += data.m_life;
				m_max_life += data.m_max_life;
			}
			// Starting from the maximum, the bar animates from full down to the current ratio,
			// 0.75 in that example.
			StartCoroutine("HpBarDisp", (float)m_max_life);
		}
			
		
		/// <summary>
		/// Re-sums only current life and keeps the maximum fixed. It animates from the previous
		/// total when that changed and returns whether any life remains.
		/// </summary>
		public bool UpdateLife() {
			int last_life = m_life;
			m_life = 0;
			foreach(GameUnitData data in m_forceUnits) {
				m_life += data.m_life;
			}
			if (last_life != m_life) {
				StartCoroutine("HpBarDisp", (float)last_life);
			}
			return (m_life > 0);
		}
		
		
		/// <summary>
		/// Steps the bar down from last_life toward m_life over about 15 frames. The loop runs only
		/// while the value decreases.
		/// </summary>
		private IEnumerator HpBarDisp(float last_life)
		{
			if (model.activeInHierarchy) {
				GameObject hp_bar = model.transform.Find("Progress Bar").gameObject;
				// Dropping from 200 to 150 gives about 3.33 per frame, and each frame sets the bar
				// to last_life / m_max_life.
				float sub_rate = (last_life - m_life) / 15.0f;
				while (m_life < last_life) {
					last_life -= sub_rate;
					hp_bar.GetComponent<UISlider>().value = last_life/m_max_life;
					yield return null;
				}
			}
		}
		
		/// <summary>
		/// Looks up this force by id in the execution result and stores its skill points, even when
		/// they drop. It returns true only when a gain popup started. The SP gauge is cleared
		/// whether or not the force was found.
		/// </summary>
		public bool UpdateSP(Execute exe_res)
		{
			bool isExec = false;
			foreach(Force forceData in exe_res.forces) {
				if (forceData.force_id == m_forceID) {
					if (m_skill_point < forceData.skill_point) {
						// Must start before the assignment below. StartCoroutine runs
						// synchronously to the first yield, so SpCountDisp reads the old
						// m_skill_point to compute the gain: 2 to 5 shows "SkillPoint + 3".
						StartCoroutine("SpCountDisp", forceData.skill_point);
						isExec = true;
					}
					m_skill_point = forceData.skill_point;
					if(MSSkillTexture != null) MSSkillTexture.gameObject.SetActive( ( m_skill_point > 0 && m_need_skill_point <=m_skill_point ));
					break;
				}
			}
			
			// UIのSP次弾ゲージ更新
			SceneMissionScript.Instance.m_missionMainUI.ClearSPGauge(this);
			return isExec;
		}
		
		/// <summary>
		/// The popup fades in while its width grows to 137, waits 1 s, slides up 100, then fades
		/// out over the next 0.3 s. After that it either stays as "Skill OK!" or hides, depending
		/// on points at that moment.
		/// </summary>
		private IEnumerator SpCountDisp(int sp)
		{
			if (model.activeInHierarchy) {
				int dispSp = sp-m_skill_point;
				GameObject sp_count = model.transform.Find("SPCount").gameObject;
				sp_count.transform.Find("Label").GetComponent<UILabel>().text = "SkillPoint + "+dispSp;
				sp_count.SetActive(true);
				sp_count.transform.localPosition = Vector3.zero;
				TweenAlpha tweener = sp_count.GetComponentInChildren<TweenAlpha>();
				tweener.ResetToBeginning();
				tweener.value = 0;
				tweener.from = 0;
				tweener.to = 1;
				tweener.GetComponent<UITweener>().Play(true);
				sp_count.GetComponent<TweenWidth>().ResetToBeginning();
				sp_count.GetComponent<TweenWidth>().value = 0;
				sp_count.GetComponent<TweenWidth>().from = 0;
				sp_count.GetComponent<TweenWidth>().to = 137;
				sp_count.GetComponent<TweenWidth>().PlayForward();
				
				yield return new WaitForSeconds(1);
				sp_count.GetComponent<TweenPosition>().ResetToBeginning();
				sp_count.GetComponent<TweenPosition>().value = new Vector3(0,0,0);
				sp_count.GetComponent<TweenPosition>().from = new Vector3(0,0,0);
				sp_count.GetComponent<TweenPosition>().to = new Vector3(0,100,0);
				sp_count.GetComponent<TweenPosition>().PlayForward();
				yield return new WaitForSeconds(0.1f);
				tweener.ResetToBeginning();
				tweener.value = 1;
				tweener.from = 1;
				tweener.to = 0;
				tweener.GetComponent<UITweener>().Play(true);
				yield return new WaitForSeconds(0.2f);
				// This check runs about 1.3 s after the start, so it sees any skill point change
				// made meanwhile.
				if (m_skill_point >= m_need_skill_point)
                {
					sp_count.transform.Find ("Label").GetComponent<UILabel> ().text = "Skill OK!";
					sp_count.transform.localPosition = Vector3.zero;
					sp_count.transform.GetComponent<UISprite> ().alpha = 1;
				} else {
					sp_count.SetActive (false);
				}
			}
		}
		
		/// <summary>
		/// Adds points up to the cost and no further. It returns true only when a positive amount
		/// was added.
		/// </summary>
		public bool UpdateSP(int add_point)
		{
			bool isExec = false;
			// With cost 5 and points 3, adding 4 is cut to 2. With points already at or above the
			// cost, the amount becomes 0 or negative and nothing happens.
			if (m_skill_point + add_point > m_need_skill_point) {
				add_point = m_need_skill_point - m_skill_point;
			}
			
			if (add_point > 0) {
				
				StartCoroutine("SpCountDispAdd", add_point);
				isExec = true;
				m_skill_point += add_point;
				if(MSSkillTexture != null){
					MSSkillTexture.gameObject.SetActive( ( m_skill_point > 0 && m_need_skill_point <=m_skill_point ));
				}
			}
			
			// UIのSP次弾ゲージ更新
			SceneMissionScript.Instance.m_missionMainUI.ClearSPGauge(this);
			return isExec;
		}
		
		/// <summary>
		/// Same popup sequence as SpCountDisp, but the label shows the amount passed in rather than
		/// a difference.
		/// </summary>
		private IEnumerator SpCountDispAdd(int sp)
		{
			if (model.activeInHierarchy) {
				int dispSp = sp;
				GameObject sp_count = model.transform.Find("SPCount").gameObject;
				sp_count.transform.Find("Label").GetComponent<UILabel>().text = "SkillPoint + "+dispSp;
				sp_count.SetActive(true);
				sp_count.transform.localPosition = Vector3.zero;
				TweenAlpha tweener = sp_count.GetComponentInChildren<TweenAlpha>();
				tweener.ResetToBeginning();
				tweener.value = 0;
				tweener.from = 0;
				tweener.to = 1;
				tweener.GetComponent<UITweener>().Play(true);
				sp_count.GetComponent<TweenWidth>().ResetToBeginning();
				sp_count.GetComponent<TweenWidth>().value = 0;
				sp_count.GetComponent<TweenWidth>().from = 0;
				sp_count.GetComponent<TweenWidth>().to = 137;
				sp_count.GetComponent<TweenWidth>().PlayForward();
				
				yield return new WaitForSeconds(1);
				sp_count.GetComponent<TweenPosition>().ResetToBeginning();
				sp_count.GetComponent<TweenPosition>().value = new Vector3(0,0,0);
				sp_count.GetComponent<TweenPosition>().from = new Vector3(0,0,0);
				sp_count.GetComponent<TweenPosition>().to = new Vector3(0,100,0);
				sp_count.GetComponent<TweenPosition>().PlayForward();
				yield return new WaitForSeconds(0.1f);
				tweener.ResetToBeginning();
				tweener.value = 1;
				tweener.from = 1;
				tweener.to = 0;
				tweener.GetComponent<UITweener>().Play(true);
				yield return new WaitForSeconds(0.2f);
				if (m_skill_point >= m_need_skill_point) {
					sp_count.transform.Find("Label").GetComponent<UILabel>().text = "Skill OK!";
					sp_count.transform.localPosition = Vector3.zero;
					sp_count.transform.GetComponent<UISprite>().alpha = 1;
				} else {
					sp_count.SetActive(false);
				}
			}
		}
		
		/// <summary>
		/// Shows the popup statically as "Skill OK!" at the origin with full alpha.
		/// </summary>
		public void EnableSPMAX(){
			GameObject sp_count = model.transform.Find("SPCount").gameObject;
			sp_count.SetActive(true);
			sp_count.transform.Find("Label").GetComponent<UILabel>().text = "Skill OK!";
			sp_count.transform.localPosition = Vector3.zero;
			sp_count.transform.GetComponent<UISprite>().alpha = 1;
		}
		
		public void DisableSPMAX() {
			GameObject sp_count = model.transform.Find("SPCount").gameObject;
			sp_count.SetActive(false);
		}
		
		/// <summary>
		/// Spends one skill's cost: 7 points with cost 5 leaves 2. It hides the overlay and popup
		/// and clears the gauge for the unit passed in.
		/// </summary>
		public void DisableMSSkillEffect(GameUnit unit) {
			MSSkillTexture.gameObject.SetActive(false);
			m_skill_point -= m_need_skill_point;
			SceneMissionScript.Instance.m_missionMainUI.ClearSPGauge(unit);
			DisableSPMAX();
		}

		/// <summary>
		/// Returns false when points are 0 or below, whatever the cost. When ready, it pulses the
		/// popup's scale tween as a side effect.
		/// </summary>
		public bool CheckMapWeaponOK() {
			if ( m_skill_point <= 0 ) {
				return false;
			}
			
			if ( m_need_skill_point <= m_skill_point ) {
				GameObject sp_count = model.transform.Find("SPCount").gameObject;
				sp_count.GetComponent<TweenScale>().ResetToBeginning();
				sp_count.GetComponent<TweenScale>().PlayForward();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Destroys the direction object if set, then the selection marker (a sibling since
		/// Initialize), then this unit. Unity performs these destroys at the end of the frame.
		/// </summary>
		public void Destroy()
		{
			if(m_direction != null)
				Destroy(m_direction.gameObject);

			Destroy(m_selectMarkerObject);

			Destroy(this.gameObject);
		}
		
		public void UnitUpdate(int positionY)
		{
			UIWidget[] widgets = model.GetComponentsInChildren<UIWidget>();
			foreach (UIWidget widget in widgets) {
				// The first call records each widget's base depth by name; later calls restore
				// that base before adding the offset.
				if(m_depthDict.ContainsKey(widget.name))
				{
					widget.depth = m_depthDict[widget.name];
				}
				else
				{
					m_depthDict.Add(widget.name, widget.depth);
				}
				
				// The joint gets 2000 - y; everything else gets 5000 - y. A base of 10 at y 100
				// becomes 4910, and moving to y 60 gives 4950.
				if(widget.name == "Joint")
				{
					widget.depth += -positionY + 2000;
				}
				else widget.depth += -positionY + 5000;
			}
		}
		
		
		/// <summary>
		/// Moves every child UITexture back to the recorded portrait position over 0.25 s with
		/// DOTween.
		/// </summary>
		public void SmoothResetMSTexPosition()
		{
			UITexture[] textures = GetComponentsInChildren<UITexture>();
			foreach(UITexture texture in textures)
			{
				texture.transform.DOLocalMove(m_MsTexOriginalPosition, 0.25f)
					.OnComplete(()=>{ 
					});
			}
		}
		
		/// <summary>
		/// Same reset with no tween.
		/// </summary>
		public void ResetMsTexPosition()
		{
			UITexture[] textures = GetComponentsInChildren<UITexture>();
			foreach(UITexture texture in textures)
			{
				texture.transform.localPosition = m_MsTexOriginalPosition;
			}
		}
		
		/// <summary>
		/// Spawns the effect prefab as a child at the local origin and activates its up or down
		/// variant.
		/// </summary>
		public void SetSkillEffect(bool isUp)
		{
			GameObject obj = (GameObject)Instantiate(m_skillEffectPrefab);
			obj.transform.parent = transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localRotation = Quaternion.identity;
			obj.transform.localScale = Vector3.one;

			if (isUp) {
				obj.transform.Find ("Skill_Up_Effect").gameObject.SetActive (true);
			} else {
				obj.transform.Find ("Skill_Down_Effect").gameObject.SetActive (true);
			}
			
			foreach( UIWidget widget in obj.transform.GetComponentsInChildren<UIWidget>() )
			{
				// Offsets by 5000 - y like the unit's widgets, so the effect draws at the unit's
				// layer.
				widget.depth += -(int)transform.localPosition.y + 5000;
			}

			// The spawned effect is destroyed after 1 s.
			Destroy(obj, 1);
		}
		
	}

}
