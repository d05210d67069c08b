/*
 * Displays one force on a hex mission map and plays its steps: building a model from a prefab,
 * launching it, moving, attacking, retreating, taking damage and exploding. EnumCreate must finish
 * before Launch, because Launch and most other methods use the _model and SelectMarker it
 * prepares. Each unit's data is copied into _units, and Life is always rebuilt as the sum of their
 * m_life values. Movement, attack, damage and destruction run as coroutines or tweens, and each
 * reports completion by raising a SpriteForceState through a static event table shared by every
 * instance.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using Evmelio.Api.Common;
using Evmelio.Api.Events.Chronicle;
using Evmelio.Event;
using System;
using Gaw.PreBattle;
using Gamelogic.Grids;
using Evmelio.Chronicle;
using System.Collections.Generic;
using UnityEngine.UI;
using Holoville.HOTween;

namespace Evmelio.Mission
{
	public class SpriteForce : MonoBehaviour
	{
		[SerializeField] protected Force _force;
		[SerializeField] protected GameObject _model;
		/// <summary>
		/// One entry per unit of the force, filled in EnumCreate; Life, MaxLife and the
		/// battle-result damage path all read these entries.
		/// </summary>
		[SerializeField] protected FenvaTo.GameUnitData[] _units;
		[SerializeField] protected SpriteForce _prey;
		[SerializeField] protected int _life;
		/// <summary>
		/// Set once in EnumCreate to the starting sum of unit lives; every HP bar fill is the
		/// current value divided by this.
		/// </summary>
		[SerializeField] protected int _maxLife;
		/// <summary>
		/// Sum of each unit's attack, accumulated in EnumCreate.
		/// </summary>
		[SerializeField] protected int _AttackStrength;
		[SerializeField] protected FlatHexPoint _currentPosition;
		[SerializeField] protected FlatHexPoint _targetPosition;
		[SerializeField] protected FlatHexPoint _previousPosition;
		[SerializeField] protected FlatHexPoint _lastTargetPosition;
		[SerializeField] protected FlatHexPoint _destination;
		[SerializeField] protected OCC_TYPE _destinationType;
		
		protected UISprite joint;
		protected UISprite m_bossSprite;
		protected UILabel m_bossNameLabel;
		
		/// <summary>
		/// Saved by Attack and used as the tween target in Retreat; it stays Vector3.zero until
		/// Attack runs.
		/// </summary>
		private Vector3 PreviousAttackPosition = Vector3.zero;
		
		/// <summary>
		/// Only written through NumReticles, which clamps it to 0..3.
		/// </summary>
		private short _numReticles;
		protected List<UISprite> reticles = new List<UISprite>();
		
		[SerializeField] protected GameObject HexEffectPrefab;
		[SerializeField] protected GameObject HexContainerPrefab;
		[SerializeField] protected GameObject EasyBattlePrefab;
		[SerializeField] protected GameObject BombPrefab;
		[SerializeField] protected GameObject SpriteForceEffectPrefab;
		
		[SerializeField] protected GameObject SelectMarker;
		[SerializeField] protected bool SelectMarkerEnabled;
		
		[SerializeField] protected MoveDirection _m_direction;
		[SerializeField] protected GameObject LockOnMarker;
		
		private GameCamera _cameraControl;
		
		/// <summary>
		/// First depth seen for each widget name, so UnitUpdate can rebuild each depth from that
		/// base instead of stacking offsets on every call. Widgets that share a name share the base
		/// recorded for the first one.
		/// </summary>
		private Dictionary<string, int> m_depthDict = new Dictionary<string, int>();
		
		public const string SESELECTUNIT = "direction_5";
		public const string SEDECIDEUNIT = "lock_on";
		public const string SECANCELUNIT = "lock_off";
		public const string SESTARTUNITMOVE = "jet_start_s";
		public const string SEGETCONTAINER = "get_apple";
		/// <summary>
		/// SEBOMB is played in ShowBombDestroy when the force explodes.
		/// </summary>
		public const string SEBOMB = "exp_l";
		
		private bool IsLaunched;
		public int Life { get { return _life; } set { _life = value; } }
		public int MaxLife { get { return _maxLife; } set { _maxLife = value; } }
		public FenvaTo.GameUnitData[] Units {	get{ return _units;	} }
		public Force Force { get{ return _force; } }
		public SpriteForce Prey { get { return _prey; } set { _prey = value; } }
		public int AttackStrength { get { return _AttackStrength; } set { _AttackStrength = value; } }
		public OCC_TYPE DestinationType { get { return _destinationType; } set { _destinationType = value; } }
		public FlatHexPoint Destination { get { return _destination; } set { _destination = value; } }
		public FlatHexPoint CurrentPosition { get { return _currentPosition; } set { _currentPosition = value; } }
		public FlatHexPoint LastTargetPosition { get { return _lastTargetPosition; } set { _lastTargetPosition = value; } }
		/// <summary>
		/// The setter moves the old target into _lastTargetPosition before storing the new one, so
		/// LastTargetPosition always holds the value replaced by the latest assignment.
		/// </summary>
		public FlatHexPoint TargetPosition 
		{
			get
			{
				return _targetPosition;
			}
			set
			{
				_lastTargetPosition = _targetPosition;
				_targetPosition = value;
			}
		}
		public FlatHexPoint PreviousPosition
		{
			get{ return _lastTargetPosition; }
			set{ _lastTargetPosition = value; }
		}
		/// <summary>
		/// Set in EnumCreate from the force's group_id; it picks the feet light colour and the
		/// texture index used for layout and asset folders.
		/// </summary>
		public OCC_TYPE team { get; set; }
		
		public bool isActionEnd {
			get { return _isActionEnd; }
			set { _isActionEnd = value; }
		}
		
		[SerializeField]
		protected bool _isActionEnd;
		public MoveDirection m_direction {
			get { return _m_direction; }
			set { _m_direction = value; }
		}
		
		/// <summary>
		/// Static, so all instances share it. An entry per state is created the first time a
		/// listener is added for that state.
		/// </summary>
		protected static Dictionary<SpriteForceState, SpriteForceEvent> _SpriteForceEvent = new Dictionary<SpriteForceState, SpriteForceEvent>();
	
		/// <summary>
		/// Returns at once if _model already exists, so a second call does nothing. units is
		/// indexed in step with forceMain.units, so it needs at least as many entries.
		/// </summary>
		public IEnumerator EnumCreate(Unit[] units, Force forceMain)
		{
			if(_model != null)
			{
				yield break;
			}
			
			_cameraControl = Camera.FindObjectOfType<GameCamera>();
			
			_force = forceMain;
			
			{
				AttackStrength = 0;
				_units = new FenvaTo.GameUnitData[ forceMain.units.Length];
				for (int i = 0; i < forceMain.units.Length; i++)
				{
					_units[i] = new FenvaTo.GameUnitData();
					_units[i].Initialize(units[i]);
					AttackStrength += units[i].attack;
				}
			}
			
			string groupName = string.Empty;
			string msPrefabName;
			
			// Player forces load "Prefabs/Mission/MSPrefab001"; any other group loads
			// "Prefabs/Mission/MSPrefabE001".
			if(forceMain.group_id == (int)(UnitCategoryGWL.GWL_PLAYER))
			{
				msPrefabName = "MSPrefab" + groupName + "001";
			}
			else
			{
				groupName = "E";
				msPrefabName = "MSPrefab" + groupName + "001";
			}
			
			msPrefabName = "Prefabs/Mission/" + msPrefabName;
			
			_model = Instantiate(Resources.Load<GameObject>(msPrefabName));
			
			// Stays hidden until Launch activates it.
			_model.SetActive(false);
	
			_model.transform.parent = transform;
			_model.transform.parent = transform;
			_model.transform.localScale = Vector3.one * 1f;
			// Copies the main camera's rotation so the model faces the same way as the view.
			_model.transform.eulerAngles = new Vector3( Camera.main.transform.eulerAngles.x, Camera.main.transform.eulerAngles.y, Camera.main.transform.eulerAngles.z );
			
			// If no child light is named "Feet Light", none is recolored or enabled further down.
			Light feetLight = null;
			foreach( Light light in GetComponentsInChildren<Light>())
			{
				// The range is scaled by the length of the lossy scale vector; with a scale of
				// (1,1,1) that length is about 1.732, so a range of 10 becomes about 17.3.
				light.range *= _model.transform.lossyScale.magnitude;
				if(light.name == "Feet Light")
				{
					feetLight = light;
				}
			}
			
			// Searches all children of this object, not only the model. Reticle sprites are kept
			// in hierarchy order, and the Joint sprite is hidden and moved under the model.
			foreach (UISprite s in GetComponentsInChildren<UISprite>())
			{
				if (s.name.Contains("Reticle"))
				{
					reticles.Add(s);
				}
				else if (s.name == "Joint")
				{
					joint = s;
					joint.enabled = false;
					
					if(_model != null)
						joint.transform.parent = _model.transform;
				}
			}
			
			// Boss sprite and label start hidden; SetBossSymbol shows them after the launch tween
			// for boss forces.
			foreach(UIWidget w in _model.GetComponentsInChildren<UIWidget>())
			{
				if(w.name == "Boss")
				{
					m_bossSprite = w.GetComponent<UISprite>();
					m_bossSprite.enabled = false;
				}
				else if(w.name == "Boss_Label")
				{
					m_bossNameLabel = w.GetComponent<UILabel>();
					m_bossNameLabel.enabled = false;
				}
			}
			

			
			// The NumReticles setter also plays the "Reticle_Moving" animation, so an Animator
			// must exist among the children.
			NumReticles = 0;
			team = (OCC_TYPE) forceMain.group_id;
			
			// Enemy forces get a red feet light; every other team gets blue.
			if (feetLight != null && team == OCC_TYPE.ENEMY)
			{
				feetLight.color = Color.red;
				feetLight.enabled = true;
			}
			else if (feetLight != null)
			{
				feetLight.color = Color.blue;
				feetLight.enabled = true;
			}
			
			// Kept for UpdateIsometricSprite, which swaps frames on this texture.
			MSTexture = _model.GetComponentInChildren<UITexture>();
			// Only an active object can start the coroutine. If it is skipped, IsoSprite stays
			// null and UpdateIsometricSprite returns without effect.
			if(gameObject.activeInHierarchy)
			{
				UITexture targetTexture = _model.GetComponentInChildren<UITexture>();
				yield return StartCoroutine( MSIsometricManager.Instance.LoadMSIsometric( forceMain.leader_unit, targetTexture, delegate(IsometricSprite spr)
				{
					IsoSprite = spr;
					
					// Team 0 maps to index 1, and any other team maps to team minus 1; for
					// example, team 1 gives 0 and team 2 gives 1.
					SetIsometricTexture(targetTexture, IsoSprite, (int)team == 0? 1: (int)team - 1);

					// Runs after SetIsometricTexture, so it replaces the height that method chose
					// with a fixed y of 100.
					targetTexture.transform.localPosition = new Vector3( 0f, 100f, 0f );
				}, (int) MSIsometricManager.FromKind.Mission));
			}
			
			// Started by name, with the skill point total at this moment, only when the force has
			// a skill and enough points to pay for it.
			if(forceMain.force_skill.id != 0 && _force.skill_point >= _force.force_skill.cost)
			{
				StartCoroutine("SpCountDisp", _force.skill_point);
			}
			
			// Rebuilt from the copied units, and the result becomes MaxLife.
			Life = 0;
			foreach (FenvaTo.GameUnitData unit in Units)
			{
				Life += unit.m_life;
			}
			
			MaxLife = Life;
		}
		
		/// <summary>
		/// Shows the model, then scales the force from zero to full size over 0.2 s after a 1 s
		/// delay. The select marker is moved under this object's parent, so later moves of this
		/// force do not carry it along. Ends by raising LAUNCHED.
		/// </summary>
		public void Launch(Vector3 pos)
		{
			_model.SetActive(true);
			transform.localScale = Vector3.zero;
			TweenScale tween = TweenScale.Begin(gameObject, 0.2f, Vector3.one);
			tween.delay = 1f;
			// The delay was just set to 1, so the hex effect receives a delay of 1 s.
			EffectOn = (tween.delay > 0 ? tween.delay : 0.001f);
			
			// Boss forces show their boss sprite and label only once the grow tween has finished.
			if(_force.role == (int)UnitCategoryARR.ARR_BOSS)
			{
				EventDelegate.Set(tween.onFinished, delegate()
				{
					SetBossSymbol(true);
				});
			}
			
			transform.localPosition = pos;
			
			SelectMarker.transform.parent = transform.parent;
			SelectMarker.transform.localScale = new Vector3(1.75f, 1f, 1f);
			SelectMarker.transform.localRotation = Quaternion.Euler( 0f, 0f, 0f );
			UIWidget[] widgets = SelectMarker.GetComponentsInChildren<UIWidget>();
			foreach (UIWidget w in widgets)
			{
				// Marker depth follows the launch height; for example, y = -120 gives a depth of
				// 2880.
				w.depth = (int)transform.localPosition.y + 3000;
			}
			
			UnitUpdate((int)transform.localPosition.z);
			IsLaunched = true;
			TriggerSpriteForceEvent( SpriteForceState.LAUNCHED, this );
		}
		
		/// <summary>
		/// pos and rotationRefs are parallel waypoint arrays; rotationRefs needs at least as many
		/// entries as pos.
		/// </summary>
		public void Move(Vector3[] pos, Vector3[] rotationRefs)
		{
			StartCoroutine( MoveSequence( pos, rotationRefs ) );
		}
		
		public void Attack( SpriteForce prey, Battle ExecuteResponse )
		{
			PreviousAttackPosition = transform.localPosition;
			
			Prey = prey;
			// Runs with isSideAttack false and BattleMode 2; the ATTACKED event arrives later,
			// from the battle UI.
			StartCoroutine( AttackSequence( prey, false, 2, ExecuteResponse ) );
		}
		
		
		public void MapWeapon(Vector3[] pos)
		{
			
		}
		
		/// <summary>
		/// Tweens back to the position saved by Attack over 0.25 s. When it completes, depth is
		/// refreshed for the new z and RETREATED is raised.
		/// </summary>
		public void Retreat()
		{
			const float step = 0.25f;
			
			HOTween.To( transform, step, new TweenParms()
				.Prop("localPosition", PreviousAttackPosition)
				.OnStepComplete(delegate()
				{
					UnitUpdate((int)transform.localPosition.z);
					TriggerSpriteForceEvent( SpriteForceState.RETREATED, this );
				}));
		}
		
		/// <summary>
		/// Builds one HOTween sequence: a 0.1 s pause, then a 0.25 s tween to each waypoint in
		/// order. MOVED is raised only after the whole sequence completes; with no waypoints, that
		/// happens after the pause alone.
		/// </summary>
		private IEnumerator MoveSequence(Vector3[] pos, Vector3[] rotationRefs)
		{
			Sequence seq = new Sequence();
			
			seq.AppendInterval(0.1f);
			
			for(int i = 0; i < pos.Length; i++)
			{
				Vector3 endValue = pos[i];
				
				var parms = new TweenParms();
				parms.Prop("localPosition", endValue);
				
				// The waypoint index is passed through the callback's parameters rather than read
				// from i, because all the closures share the single loop variable.
				parms.OnStepComplete(delegate(TweenEvent callbackEvent)
				{
					int position = (int)((object[])callbackEvent.parms)[0];
					
					UnitUpdate((int)(transform.localPosition.z));
					// After waypoint k the sprite turns toward rotationRefs[k + 1], the next leg's
					// target. With three waypoints it turns after 0 and 1, but not after 2.
					if(pos.Length > position + 1)
					{
						UpdateIsometricSprite(rotationRefs[position + 1]);
					}
				},
				new object[] { i });
				
				seq.Append(HOTween.To (transform, 0.25f, parms));
			}
			
			seq.Play();
			
			while(!seq.isComplete)
			{
				yield return seq.WaitForCompletion();
			}
			
			TriggerSpriteForceEvent( SpriteForceState.MOVED, this  );
		}
		
		/// <summary>
		/// Reduces life by a fixed amount; the overload below takes unit lives from a battle result
		/// instead.
		/// </summary>
		public void Damage(int damage, Action callback = null)
		{
			StartCoroutine(DamageSequence(damage, callback));
		}
		
		public void Damage(Battle ExecuteResponse, Action callback = null)
		{
			StartCoroutine(DamageSequence(ExecuteResponse, callback));
		}
		
		private IEnumerator DamageSequence(int damage, Action callback)
		{
			yield return StartCoroutine( DecreaseLife(damage, this, callback) );
		}
		
		private IEnumerator DamageSequence(Battle ExecuteResponse, Action callback)
		{				
			yield return StartCoroutine( DecreaseLife(ExecuteResponse, this, callback) );
		}
		
		/// <summary>
		/// This parameterless method is separate from the Object.Destroy(obj, t) calls used in
		/// ShowBombDestroy. It plays the explosion and then raises DESTROYED, but does not destroy
		/// this GameObject itself.
		/// </summary>
		public void Destroy()
		{
			StartCoroutine(DestroySequence());
		}
		
		private IEnumerator DestroySequence()
		{
			yield return StartCoroutine( ShowBombDestroy() );
			
			yield return new WaitForSeconds(0.2f);
	
			TriggerSpriteForceEvent( SpriteForceState.DESTROYED, this );
		}

		/// <summary>
		/// The info window step and the approach move run in order, and the battle scene starts
		/// only after both.
		/// </summary>
		private IEnumerator AttackSequence(SpriteForce prey, bool isSideAttack = false, int BattleMode = 2, Battle ExecuteResponse = null)
		{
			yield return StartCoroutine(ShowBattleInfoWindow(isSideAttack));
			
			yield return ShowAttackMove(prey.transform.localPosition);
			
			yield return StartCoroutine( ShowBattleScene(this, prey, isSideAttack, BattleMode, ExecuteResponse) );
			
			yield break;
		}
		
		/// <summary>
		/// Needs a TweenPosition component on this object. It moves halfway toward the target: from
		/// (0,0,0) toward a prey at (100,40,0), the midpoint term is (-50,-20,0), so the tween ends
		/// at (50,20,0).
		/// </summary>
		private IEnumerator ShowAttackMove(Vector3 pos)
		{
			SoundManager.Instance.LoadAndPlayUISE( SoundDiv.SE_HITIMPACT.GetSoundName(), AudioClipLoader.Instance );
			
			TweenPosition tween = gameObject.GetComponent<TweenPosition>();
			tween.from = transform.localPosition;
			
			var midpoint = (transform.localPosition - pos) / 2f;
			tween.to = transform.localPosition - midpoint;
			
			tween.PlayForward();
			TweenAlpha WhiteBGTween = ((GameObject)Instantiate( SpriteForceEffectPrefab )).GetComponent<TweenAlpha>();
			WhiteBGTween.enabled = true;
			WhiteBGTween.value = 0f;
			WhiteBGTween.PlayForward();
			// Set replaces the flash tween's finish listeners with one that does nothing.
			EventDelegate.Set( WhiteBGTween.onFinished, delegate() {
			} );
			
			yield return new WaitForEndOfFrame();
		}
		
		/// <summary>
		/// The battle UI receives a callback that raises ATTACKED, so that event follows the UI's
		/// completion, not the end of this coroutine.
		/// </summary>
		private IEnumerator ShowBattleScene(SpriteForce unit, SpriteForce prey, bool isSideAttack, int BattleMode, Battle ExecuteResponse)
		{
			GameObject easyBattle = GameObject.Instantiate( EasyBattlePrefab ) as GameObject;
			
			yield return new WaitForEndOfFrame();

			easyBattle.GetComponent<UIEasyBattleMain>().Initialize(unit, prey, delegate()
				{
					TriggerSpriteForceEvent( SpriteForceState.ATTACKED, this );
				}, ExecuteResponse);
		
			yield return new WaitForEndOfFrame();
		}
		
		/// <summary>
		/// Nudges every child texture 30 units along the flat direction to the prey over 0.5 s. The
		/// z component keeps its normalized size, and the wait ends when any one texture's tween
		/// reports finished.
		/// </summary>
		private IEnumerator ShowUnitMoveToPrey(SpriteForce prey)
		{
			Vector3 direction = (prey.transform.localPosition - this.transform.localPosition).normalized;
			direction.x *= 30f;
			direction.y *= 30f;
			
			bool isEndBeginBattleMove = false;
			
			foreach (UITexture tex in this.GetComponentsInChildren<UITexture>())
			{
				TweenPosition tweenPos = TweenPosition.Begin( tex.gameObject, 0.5f, tex.transform.localPosition + direction );
				EventDelegate.Set( tweenPos.onFinished, delegate()
				{
					isEndBeginBattleMove = true;
				});
			}
			
			while (!isEndBeginBattleMove)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		
		private IEnumerator ShowBattleInfoWindow(bool isSideAttack)
		{
			yield return new WaitForEndOfFrame();
		}
		
		/// <summary>
		/// The bomb is parented beside this force, drawn one depth above the model's first widget,
		/// and removed after 1 s. Halfway through, the direction object and select marker are
		/// destroyed.
		/// </summary>
		private IEnumerator ShowBombDestroy()
		{
			GameObject m_bombObject = (GameObject) GameObject.Instantiate( BombPrefab );
			m_bombObject.transform.parent = this.transform.parent;
			m_bombObject.transform.localPosition = this.transform.localPosition;
			m_bombObject.transform.localScale = Vector3.one;
			m_bombObject.GetComponentInChildren<UISprite>().depth = _model.GetComponentInChildren<UIWidget>().depth + 1;
			
			Destroy(m_bombObject, 1f);
			
			PlaySE( SEBOMB );
			
			yield return new WaitForSeconds(0.5f);
			
			if (m_direction != null)
				Destroy(m_direction.gameObject);
			
			Destroy(SelectMarker);
		}
		
		/// <summary>
		/// Picks the sprite frame for the direction from the model to targetLookAt. For example, a
		/// look rotation with y = 120 gives (360 - 120) % 360 = 240, and with 6 directions 240 /
		/// 360 * 6 = 4, so frame 4 is shown. The final % 6 folds a rounded 6 back to 0.
		/// </summary>
		public void UpdateIsometricSprite(Vector3 targetLookAt)
		{
			if(IsoSprite == null)
			{
				return;
			}
			
			// Identical points give no direction to look along, so the frame is left unchanged.
			if( targetLookAt.Equals(_model.transform.position) )
			{
				return;
			}
			
			Vector3 transformDirection = ( targetLookAt - _model.transform.position ).normalized;
			Quaternion rotQuat = Quaternion.LookRotation(transformDirection);

			float y = (360 - rotQuat.eulerAngles.y) % 360;
			int direction = (Mathf.RoundToInt(y / 360 * IsoSprite.GetNumberOfDirections()) % 6);

			IsoSprite.SetSprite(MSTexture, direction);
		}
		
		/// <summary>
		/// Enables or disables the marker's widgets only when the requested state differs from the
		/// stored one, but always moves the marker to pos.
		/// </summary>
		public void ShowSelectCursorCB(Vector3 pos, bool disp_on)
		{
			if (disp_on != SelectMarkerEnabled)
			{
				SelectMarkerEnabled = disp_on;
				UIWidget[] widgets = SelectMarker.GetComponentsInChildren<UIWidget>();
				foreach (UIWidget w in widgets)
				{
					w.enabled = SelectMarkerEnabled;
				}
			}
			SelectMarker.transform.localPosition = pos;
		}
		

		/// <summary>
		/// Found in SetUnitTexture as the "MSSkill" sibling of the unit texture.
		/// </summary>
		private UITexture MSSkillTexture;
		
		/// <summary>
		/// When the model is inactive, nothing happens: Life is not changed and the callback is not
		/// invoked. Otherwise Life is clamped at 0, and the bar drains in 15 equal per-frame steps.
		/// For example, Life 300, damage 120 and MaxLife 600 give steps of 8, so the bar moves from
		/// 292/600 toward 180/600.
		/// </summary>
		private IEnumerator DecreaseLife(int damage, SpriteForce sf, Action callback)
		{
			if(_model.activeInHierarchy)
			{
				GameObject hp_bar = _model.transform.Find("Progress Bar").gameObject;
				float previous_life = Life;
				
				float tLife = (int)Mathf.Max(0, Life - damage);
				float new_life = tLife;
				float sub_rate = (previous_life - new_life)/15.0f;
				Life = (int)Mathf.Max(0, Life - damage);

				// Runs only when life actually dropped; zero or negative damage skips the
				// animation.
				while (new_life < previous_life)
				{
					previous_life -= sub_rate;
					hp_bar.GetComponent<UISlider>().value = previous_life/MaxLife;
					yield return new WaitForEndOfFrame();	
				}
				
				if(callback != null)
				{
					callback();
				}
			}
			yield break;
		}
		
		/// <summary>
		/// Replaces each unit's life with its value in the battle result; a unit that cannot be
		/// found there gets 0. Life becomes the new sum, the bar drains in 15 frame steps, and one
		/// more frame passes before the callback.
		/// </summary>
		private IEnumerator DecreaseLife(Battle ExecuteResponse, SpriteForce sf, Action callback)
		{
			if(_model.activeInHierarchy)
			{
				GameObject hp_bar = _model.transform.Find("Progress Bar").gameObject;
				float previous_life = Life;
				
				foreach (FenvaTo.GameUnitData unit in _units)
				{
					unit.m_life = GetLifeFromExecuteResponse(ExecuteResponse, (int)this.Force.force_id, unit.m_force_unit_id);
				}
				
				float tLife = 0;
				foreach (FenvaTo.GameUnitData unit in Units)
				{
					tLife += unit.m_life;
				}
				
				float new_life = tLife;
				float sub_rate = (previous_life - new_life)/15.0f;
				Life = (int)tLife;

				while (new_life < previous_life)
				{
					previous_life -= sub_rate;
					hp_bar.GetComponent<UISlider>().value = previous_life/MaxLife;
					yield return new WaitForEndOfFrame();	
				}
				
				yield return new WaitForEndOfFrame();
				
				if(callback != null)
				{
					callback();
				}
			}
			yield break;
		}
		
		/// <summary>
		/// Rebuilds Life from the unit data and returns whether any life remains. The bar animation
		/// starts by name from the old value only when the total changed, and it moves only if life
		/// went down.
		/// </summary>
		public bool UpdateLife()
		{
			int prev_life = Life;
			Life = 0;
			foreach (FenvaTo.GameUnitData unit in Units)
			{
				Life += unit.m_life;
			}

			if(prev_life != Life)
			{
				StartCoroutine("HpBarDisp", (float)prev_life);
			}
			return (Life > 0);
		}
		
		/// <summary>
		/// Same 15-step drain as DecreaseLife, but it advances once per frame with null and reads
		/// the already updated Life.
		/// </summary>
		private IEnumerator HpBarDisp(float last_life)
		{
			if(_model.activeInHierarchy)
			{
				GameObject hp_bar = _model.transform.Find("Progress Bar").gameObject;
				float sub_rate = (last_life - Life)/15.0f;

				while (Life < last_life)
				{
					last_life -= sub_rate;
					hp_bar.GetComponent<UISlider>().value = last_life/MaxLife;
					yield return null;	
				}
			}
			yield break;
		}
		
		/// <summary>
		/// Only the first force whose id matches is searched. If the unit is not in that force, the
		/// search stops, and 0 is returned just as for a missing force.
		/// </summary>
		public int GetLifeFromExecuteResponse(Battle ExecuteResponse, int forceId, int unitId)
		{
			foreach (Api.Common.Force force in ExecuteResponse.forces)
			{
				if (force.force_id == forceId)
				{
					foreach (Api.Common.Unit unit in force.units)
					{
						if (unit.force_unit_id == unitId)
						{
							return unit.life;
						}
					}
					break;
				}
			}
			return 0;
		}
	
		protected short NumReticles
		{
			
			get
			{
				return _numReticles;
			}
			set
			{
				Animator ani = GetComponentInChildren<Animator>();
				ani.Play("Reticle_Moving");
				
				// Values are clamped to 0..3, so 5 becomes 3 and -1 becomes 0. The animation above
				// replays on every assignment, even when the value is unchanged.
				_numReticles = (short)Mathf.Clamp(value, 0, 3);
				SetReticles();
			}
		}
		
		/// <summary>
		/// Turns on the first _numReticles sprites in collection order and turns off the rest.
		/// </summary>
		private void SetReticles()
		{
			for (int i = 0; i < reticles.Count; i++)
			{
				if (_numReticles > i)
				{
					reticles[i].enabled = true;
				}
				else
				{
					reticles[i].enabled = false;
				}
			}
		}
		
		private IEnumerator LoadBackgroundTexture(UITexture textureObject)
		{
			textureObject.mainTexture = null;
			
			// Index 0 formats as "player" and index 1 as "enemy". With leader unit 42, team 1
			// gives force_no 0 and "0042_player", while team 0 gives force_no 1 and "0042_enemy".
			string[] bf_folder = new string[]{"{0:0000}_player", "{0:0000}_enemy"};
			int force_no = (int)this.team == 0? 1: (int)this.team - 1;
			
			int unit_id = _force.leader_unit;
			
			string downLoadFile = string.Format(bf_folder[force_no], unit_id);
			int version = AssetManager.AssetBundleNameToVersion( downLoadFile );

			// Textures are cached in BattleController under the file name's hash; a hit skips the
			// download.
			int hash = downLoadFile.GetHashCode();
			
			Texture tex = Controller.Battle.BattleController.GetTexture(hash);
			if(tex)
			{
				SetUnitTexture(textureObject, tex, force_no);
			}
			else
			{
				// On download, the texture is applied and stored in the same cache, so later
				// forces with this leader reuse it.
				UnityAction< System.Object, ConnectResponceInfo > callbackMsTextureDownload = 
					new UnityAction<System.Object, ConnectResponceInfo>( (downloadObject,info) =>
					{
						Texture tex1 = downloadObject as Texture;
						SetUnitTexture(textureObject, tex1, force_no);
						Controller.Battle.BattleController.PoolTexture(hash, tex1);
					} );
				
				//テクスチャの読み込み
				yield return AssetManager.LoadCacheOrDownLoadObject ( downLoadFile, version, typeof(Texture), callbackMsTextureDownload, null, "Mspilot", "Dummy/Battle/texture_dummy" );
			}
			
			yield break;
		}
		
		/// <param name="enable">If set to <c>true</c> enable.</param>
		public void SetBossSymbol(bool enable)
		{
			if(m_bossSprite != null)
			{
				m_bossSprite.enabled = enable;
			}

			if(m_bossNameLabel != null)
			{
				m_bossNameLabel.enabled = enable;
			}
		}
		
		/// <summary>
		/// Write-only. The value is used as the start delay of a hex effect spawned under this
		/// force, with widget depths raised by y + 2000. The effect is destroyed after its longest
		/// duration plus delay; for example, delay 1 with tweens of 0.5 s and 0.8 s gives 1.8 s. A
		/// value of 0 or less, or an inactive object, spawns nothing.
		/// </summary>
		public float EffectOn
		{
			set
			{
				int yoffset = (int)this.transform.localPosition.y + 2000;
				
				if ((value > 0f) && (gameObject.activeInHierarchy))
				{
					GameObject hexEffect = (GameObject)Instantiate(HexEffectPrefab);
					hexEffect.transform.parent = gameObject.transform;
					hexEffect.transform.localPosition = Vector3.zero;
					hexEffect.transform.localScale = Vector3.one;
					
					foreach(UIWidget child in hexEffect.transform.GetComponentsInChildren<UIWidget>())
					{
						child.depth += yoffset;
					}
					
					UITweener[] tweens = hexEffect.GetComponentsInChildren<UITweener>();
					float interval = 0f;
					foreach (UITweener tween in tweens)
					{
						tween.delay = value;
						tween.style = UITweener.Style.Once;
						tween.Play( true );
						tween.ResetToBeginning();
						if((tween.duration + tween.delay) > interval)
						{
							interval = (tween.duration + tween.delay);
						}
					}
					
					Destroy(hexEffect, interval);
				}
			}
		}
		
		/// <summary>
		/// Large sprites get 250x250 at height 80, and others get 130x130 at height 45. Index 1
		/// lowers the height by 5, so a large sprite there sits at 75. Frame isoIndex (default 0)
		/// is then shown.
		/// </summary>
		private void SetIsometricTexture(UITexture textureObject, IsometricSprite isoSprite, int force_no, int isoIndex = 0)
		{
			int adjustHeight = 0;

			if(isoSprite.IsLargeMS)
			{
				adjustHeight = 80;
				textureObject.SetDimensions( 250, 250 );
			}
			else
			{
				adjustHeight = 45;
				textureObject.SetDimensions(130, 130);
			}
			
			if(force_no == 1)
			{
				adjustHeight -= 5;
			}

			textureObject.transform.localPosition = new Vector3(0f, adjustHeight, 0f);
		
			isoSprite.SetSprite(textureObject, isoIndex);
		}
		
		private void SetUnitTexture(UITexture textureObject, Texture texture, int force_no)
		{
			int adjustHeight = 0;
			
			// Textures taller than 256 pixels use the large layout.
			if(texture.height > 256)
			{
			  	//全身MS
				adjustHeight = 80;
				textureObject.SetDimensions( 250, 250 );
			}
			else
			{
				//バストアップMS
				adjustHeight = 45;
				textureObject.SetDimensions(130, 130);
			}
			
			if(force_no == 1)
			{
				adjustHeight -= 5;
			}

			textureObject.transform.localPosition = new Vector3(0f, adjustHeight, 0f);
			
			textureObject.mainTexture = texture;
			
			// The "MSSkill" sibling receives a fresh Unlit/Text material carrying the same
			// texture.
			MSSkillTexture = (textureObject.transform.parent.Find("MSSkill")).GetComponent<UITexture>();
		
			Material material = new Material( Shader.Find("Unlit/Text") );
			material.mainTexture = texture;
			MSSkillTexture.material = material;
			
			// True when the force has points and the skill's cost does not exceed them. For
			// example, 3 points with a cost of 3 shows the hover and "Skill OK!".
			bool skillHoverOn = _force.skill_point > 0 && !(_force.force_skill.cost > _force.skill_point);
			
			if(MSSkillTexture != null)
			{
				MSSkillTexture.gameObject.SetActive(skillHoverOn);
			}

			if(skillHoverOn)
			{
				// Holds the badge at full alpha and full width 137 instead of animating it in.
				GameObject sp_count = _model.transform.Find("SPCount").gameObject;
				sp_count.transform.Find("Label").GetComponent<UILabel>().text = "Skill OK!";
				TweenAlpha tweener = sp_count.GetComponentInChildren<TweenAlpha>();
				tweener.ResetToBeginning();
				tweener.value = 1f;
				tweener.from = 1f;
				tweener.to = 1f;
				tweener.GetComponent<UITweener>().Play(true);
				
				sp_count.GetComponent<TweenWidth>().ResetToBeginning();
				sp_count.GetComponent<TweenWidth>().value = 137;
				sp_count.GetComponent<TweenWidth>().from = 137;
				sp_count.GetComponent<TweenWidth>().to = 137;
				sp_count.GetComponent<TweenWidth>().PlayForward();
				sp_count.SetActive(true);

			}
			
			textureObject.color = Color.white;
		}
		
		/// <summary>
		/// Animates the skill point badge over about 1.3 s. It fades in while widening from 0 to
		/// 137, waits 1 s, rises 100 units, waits 0.1 s, then fades out over 0.2 s. It then stays
		/// as "Skill OK!" if points still cover the cost, or hides otherwise. Nothing runs when the
		/// model is inactive.
		/// </summary>
		private IEnumerator SpCountDisp(int sp)
		{
			if(_model.activeInHierarchy)
			{
				// Uses the force's skill_point at the moment the coroutine first runs.
				int dispSp = sp - _force.skill_point;
				//pointcountの操作
				GameObject sp_count = _model.transform.Find("SPCount").gameObject;
				
				sp_count.transform.Find("Label").GetComponent<UILabel>().text = "SkillPoint + " + dispSp;
				
				sp_count.SetActive(true);
				sp_count.transform.localPosition = Vector3.zero;
				
				TweenAlpha tweener = sp_count.GetComponentInChildren<TweenAlpha>();
				tweener.ResetToBeginning();
				tweener.value = 0f;
				tweener.from = 0f;
				tweener.to = 1f;
				tweener.GetComponent<UITweener>().Play(true);
				
				sp_count.GetComponent<TweenWidth>().ResetToBeginning();
				sp_count.GetComponent<TweenWidth>().value = 0;
				sp_count.GetComponent<TweenWidth>().from = 0;
				sp_count.GetComponent<TweenWidth>().to = 137;
				sp_count.GetComponent<TweenWidth>().PlayForward();
				
				yield return new WaitForSeconds(1f);
				
				sp_count.GetComponent<TweenPosition>().ResetToBeginning();
				sp_count.GetComponent<TweenPosition>().value = new Vector3(0f, 0f, 0f);
				sp_count.GetComponent<TweenPosition>().from = new Vector3(0f, 0f, 0f);
				sp_count.GetComponent<TweenPosition>().to = new Vector3(0f, 100f, 0f);
				sp_count.GetComponent<TweenPosition>().PlayForward();
				
				yield return new WaitForSeconds(0.1f);
				
				tweener.ResetToBeginning();
				tweener.value = 1f;
				tweener.from = 1f;
				tweener.to = 0f;
				tweener.GetComponent<UITweener>().Play(true);
				
				yield return new WaitForSeconds(0.2f);
				
				if(_force.skill_point >= _force.force_skill.cost)
				{
					sp_count.transform.Find("Label").GetComponent<UILabel>().text = "Skill OK!";
					sp_count.transform.localPosition = Vector3.zero;
					sp_count.transform.GetComponent<UISprite>().alpha = 1f;
				}
				else
				{
					sp_count.SetActive(false);
				}
			}
		}
		
		/// <summary>
		/// Rebuilds each widget's depth as its first-seen base minus z, plus 2000 for Joint or 5000
		/// for every other widget. For example, base 10 at z 40 gives 4970, and a Joint with base 2
		/// gives 1962. A larger z therefore always sorts lower.
		/// </summary>
		public void UnitUpdate(int positionZ)
		{
			UIWidget[] widgets = _model.GetComponentsInChildren<UIWidget>();
			
			foreach (UIWidget w in widgets)
			{
				if (m_depthDict.ContainsKey(w.name))
				{
					w.depth = m_depthDict[w.name];
				}
				else
				{
					m_depthDict.Add(w.name, w.depth);
				}
				
				// 地面より下に移動できるようにデプスで調整する
				if(w.name == "Joint")
				{
					w.depth += -positionZ + 2000;
				}
				else
				{
					w.depth += -positionZ + 5000;
				}
			}
		}
		
		public void PlaySE(string se)
		{
			SoundManager.Instance.LoadAndPlayUISE( se, AudioClipLoader.Instance );
		}
		
		/// <summary>
		/// Registers the action for states 0 to 6, covering every state this loop can cast.
		/// </summary>
		public static void AddToAllEventListener( UnityEngine.Events.UnityAction<SpriteForceState, SpriteForce> action_ )
		{
			for (int i = 0; i < 7; i++)
			{
				SpriteForceState state = (SpriteForceState)i;
				AddSpriteForceEventListener(state, action_);
			}
		}
		
		/// <summary>
		/// Removes the action from the same seven states; a state with no entry is skipped.
		/// </summary>
		public static void RemoveAllEventListener( UnityEngine.Events.UnityAction<SpriteForceState, SpriteForce> action_ )
		{
			for (int i = 0; i < 7; i++)
			{
				SpriteForceState state = (SpriteForceState)i;
				RemoveSpriteForceEventListener(state, action_);
			}
		}
		
		public static void AddSpriteForceEventListener(SpriteForceState state, UnityEngine.Events.UnityAction<SpriteForceState, SpriteForce> action_)
		{
			// Creates the state's event on first use, so later triggers for that state find an
			// entry.
			if (!_SpriteForceEvent.ContainsKey(state))
			{
				_SpriteForceEvent.Add( state, new SpriteForceEvent() );
			}
			
			_SpriteForceEvent[state].AddListener( action_ );
		}

		public static void RemoveSpriteForceEventListener(SpriteForceState state_, UnityEngine.Events.UnityAction<SpriteForceState, SpriteForce> action_)
		{
			if (_SpriteForceEvent.ContainsKey(state_))
				_SpriteForceEvent[state_].RemoveListener( action_ );
		}
		
		/// <summary>
		/// Static, so listeners hear events from every instance and receive the instance that
		/// raised them. A state that never had a listener logs an error; a state whose listeners
		/// were all removed still has an entry and raises no error.
		/// </summary>
		public static void TriggerSpriteForceEvent( SpriteForceState state_, SpriteForce force )
		{
			if (_SpriteForceEvent.ContainsKey(state_))
				_SpriteForceEvent[state_].Invoke( state_, force );
			else
				Debug.LogError("SpriteForce::TriggerSpriteForceEvent: no listeners found for state: " + state_);
		}

		/// <summary>
		/// Set by the isometric load in EnumCreate; while it is null, UpdateIsometricSprite does
		/// nothing.
		/// </summary>
		private IsometricSprite IsoSprite;
		
		private UITexture MSTexture;
		
		void Update()
		{

		}
	}
}
