/*
 * A response pairing a remodeling_parts array with a unit_data; the unit's own remodeling_parts is
 * a have_remodeling_parts array, a different element type.
 */
using Evmelio.Api.Common;
using LitJson;

namespace Evmelio.Api.Remodeling
{
    public class remodeling_itemlist : ResponseBase
    {
        private remodeling_parts[] _remodeling_parts;
        private unit_data _unit;

        public remodeling_parts[] remodeling_parts
        {
            get { return this._remodeling_parts; }
            set { this._remodeling_parts = value; }
        }
        public unit_data unit
        {
            get { return this._unit; }
            set { this._unit = value; }
        }
    }
}
