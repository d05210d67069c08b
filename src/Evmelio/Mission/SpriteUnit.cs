using UnityEngine;

namespace Evmelio.Mission
{
    /// <summary>
    /// This holds a unit and its mission data for display, with no per-frame behaviour.
    /// </summary>
    public class SpriteUnit : MonoBehaviour
    {
        [SerializeField]
        protected Evmelio.Api.Common.Unit _unit;
        [SerializeField]
        protected FenvaTo.GameUnitData _unitData;

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
