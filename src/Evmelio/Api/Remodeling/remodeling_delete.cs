/*
 * A response carrying one remodeling_delete_items object, not an array, so it reports a single
 * name and count.
 */
using Evmelio.Api.Common;
using LitJson;

namespace Evmelio.Api.Remodeling
{
    public class remodeling_delete : ResponseBase
    {
        private remodeling_delete_items _detele_items;

        public remodeling_delete_items remodeling_delete_items
        {
            get { return this._detele_items; }
            set { this._detele_items = value;  }
        }
    }
}
