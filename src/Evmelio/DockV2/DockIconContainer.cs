/*
 * Holds the NGUI textures, sprites, labels, tween and objects that make up one unit icon in the
 * dock, together with the Unit it shows. Each widget sits in a serialized private field set in the
 * inspector, and a same-typed property reads and writes that field directly with no checks. The
 * class fills none of the widgets itself. Other code reaches them through the properties and
 * attaches the Unit through the Unit property.
 */
using Evmelio.Api.Common;
using UnityEngine;

namespace Evmelio.DockV2 {
    public class DockIconContainer : MonoBehaviour {
        /// <summary>
        /// Image and frame widgets for the icon. They are left null unless they are assigned in the
        /// inspector or through the matching property.
        /// </summary>
        [SerializeField]
        private UITexture _msTexture;
        [SerializeField]
        private UITexture _pilotTexture;
        [SerializeField]
        private UISprite _frameSprite;
        [SerializeField]
        private UISprite _matchInfoSprite;
        [SerializeField]
        private UISprite _typeSprite;
        [SerializeField]
        private UISprite _raritySprite;
        /// <summary>
        /// Text labels for the unit's stats and identifiers. Each one has a wrapper property below.
        /// </summary>
        [SerializeField]
        private UILabel _levelLabel;
        [SerializeField]
        private UILabel _attackLabel;
        [SerializeField]
        private UILabel _defenseLabel;
        [SerializeField]
        private UILabel _totalCostLabel;
        [SerializeField]
        private UILabel _movementLabel;
        [SerializeField]
        private UILabel _fieldTypeLabel;
        [SerializeField]
        private UILabel _lankLabel;
        [SerializeField]
        private UILabel _speedLabel;
        [SerializeField]
        private UILabel _userUnitIdLabel;

        /// <summary>
        /// The block and party-info objects, the leader label with its alpha tween, and the check
        /// frame can be switched on or off as whole GameObjects through their public properties.
        /// </summary>
        [SerializeField]
        private GameObject _block;
        [SerializeField]
        private UILabel _blockLeaderLabel;
        [SerializeField]
        private TweenAlpha _twLeader;
        [SerializeField]
        private GameObject _blockPartyInfo;
        [SerializeField]
        private UILabel _mixChkLabel;
        [SerializeField]
        private GameObject _chkFrame;
        [SerializeField]
        private UILabel _chkFrameLabel;

        /// <summary>
        /// Labels for the attack and defense priority.
        /// </summary>
        [SerializeField]
        private UILabel _attackPriorityLabel;
        [SerializeField]
        private UILabel _defensePriorityLabel;

        /// <summary>
        /// The unit this icon stands for. It is protected so that subclasses can read it without
        /// going through the property.
        /// </summary>
        protected Unit _unit;

        /// <summary>
        /// Setting any of these properties replaces the inspector reference for this instance only.
        /// It does not touch the prefab.
        /// </summary>
        public UITexture MsTexture {
            get { return _msTexture; } set { _msTexture = value; }
        }
        public UITexture PilotTexture {
            get { return _pilotTexture; } set { _pilotTexture = value; }
        }
        public UISprite frameSprite {
            get { return _frameSprite; } set { _frameSprite = value; }
        }
        public UISprite MachInfoSprite {
            get { return _matchInfoSprite; } set { _matchInfoSprite = value; }
        }
        public UISprite TypeSprite {
            get { return _typeSprite; } set { _typeSprite = value; }
        }
        public UISprite raritySprite {
            get { return _raritySprite; } set { _raritySprite = value; }
        }
        public UILabel LevelLabel {
            get { return _levelLabel; } set { _levelLabel = value; }
        }
        public UILabel AttackLabel {
            get { return _attackLabel; } set { _attackLabel = value; }
        }
        public UILabel DefenseLabel {
            get { return _defenseLabel; } set { _defenseLabel = value; }
        }
        public UILabel TotalCostLabel {
            get { return _totalCostLabel; } set { _totalCostLabel = value; }
        }
        /// <summary>
        /// These five wrappers are private, so code outside this class can reach the movement,
        /// field type, lank, speed and user unit id labels only through the serialized fields.
        /// </summary>
        private UILabel MovementLabel {
            get { return _movementLabel; } set { _movementLabel = value; }
        }
        private UILabel FieldTYpeLabel {
            get { return _fieldTypeLabel; } set { _fieldTypeLabel = value; }
        }
        private UILabel LankLabel {
            get { return _lankLabel; } set { _lankLabel = value; }
        }
        private UILabel SpeedLabel {
            get { return _speedLabel; } set { _speedLabel = value; }
        }
        private UILabel UserUnitIdLabel {
            get { return _userUnitIdLabel; } set { _userUnitIdLabel = value; }
        }

        public GameObject Block {
            get { return _block; } set { _block = value; }
        }
        public UILabel BlockLeaderLabel {
            get { return _blockLeaderLabel; } set { _blockLeaderLabel = value; }
        }
        public TweenAlpha TwLeader {
            get { return _twLeader; } set { _twLeader = value; }
        }
        public GameObject BlockPartyInfo {
            get { return _blockPartyInfo; } set { _blockPartyInfo = value; }
        }
        public UILabel MixChkLabel {
            get { return _mixChkLabel; } set { _mixChkLabel = value; }
        }
        public GameObject chkFrame {
            get { return _chkFrame; } set { _chkFrame = value; }
        }
        public UILabel chkFrameLabel {
            get { return _chkFrameLabel; } set { _chkFrameLabel = value; }
        }
        public UILabel AttackPriorityLabel {
            get { return _attackPriorityLabel; } set { _attackPriorityLabel = value; }
        }
        public UILabel DefensePriorityLabel {
            get { return _defensePriorityLabel; } set { _defensePriorityLabel = value; }
        }
        /// <summary>
        /// A plain pass-through to _unit. Assigning null is allowed and is stored as is.
        /// </summary>
        public Unit Unit { 
            get { return _unit; }
            set { _unit = value; }
        }

        public bool Equals(Unit unit){
            return true;
        }
    }
}
