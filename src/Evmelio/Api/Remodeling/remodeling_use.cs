using Evmelio.Api.Common;
using LitJson;

namespace Evmelio.Api.Remodeling
{
    /// <summary>
    /// Response after parts are applied, with the updated parts list and a unit that carries its
    /// before values.
    /// </summary>
    public class remodeling_use : ResponseBase
    {
        private remodeling_parts[] _remodeling_parts;
        private remodeling_unit_data _unit;

        public remodeling_parts[] remodeling_parts
        {
            get { return this._remodeling_parts; }
            set { this._remodeling_parts = value; }
        }
        public remodeling_unit_data unit
        {
            get { return this._unit; }
            set { this._unit = value; }
        }
    }
}
