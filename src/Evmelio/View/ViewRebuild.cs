/*
 * Shows one rebuild dock slot as a label built from the model's rebuild number, and keeps the
 * model so the number can be read back later.
 */
using Evmelio.Manager;
using UnityEngine;
using Evmelio.Api.Rebuild;
using Evmelio.Common;
using Evmelio.Api.Common;
using Evmelio.Rebuild;

namespace Evmelio.View
{
    public class ViewRebuild : BaseView
    {
        #region extern fields
        [SerializeField]
        public UILabel SlotLabel;
        #endregion

        #region private fields
        Api.Rebuild.Rebuild _rebuild;
        #endregion

        #region unity callbacks
        /// <summary>
        /// Overrides BaseView's OnDestroy without calling the base version.
        /// </summary>
        protected override void OnDestroy()
        {
            //do nothing
        }
        #endregion

        #region public methods

        public override void UpdateView(object model)
        {
            _rebuild = model as Api.Rebuild.Rebuild;
            int rebuild_no = _rebuild.rebuild_no;
            // Rebuild number 3 gives "DOCK-03".
            SlotLabel.text = "DOCK-0" + rebuild_no;
        }

        public long GetRebuildNo()
        {
            return _rebuild.rebuild_no;
        }

        #endregion
    }
}
