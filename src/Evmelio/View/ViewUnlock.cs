/*
 * Shows a Rebuild model's unlock condition text in a label, and ignores models of any other type.
 */
using Evmelio.Manager;
using UnityEngine;
using Evmelio.Api.Rebuild;
using Evmelio.Common;
using Evmelio.Api.Common;
using Evmelio.Rebuild;

namespace Evmelio.View
{
    public class ViewUnlock : BaseView
    {
        #region extern fields
        [SerializeField]
        protected UILabel _uiLabel;
        #endregion

        #region unity callbacks
        protected override void OnDestroy()
        {
            //do nothing
        }
        #endregion

        #region public methods

        public override void UpdateView(object model)
        {
            Api.Rebuild.Rebuild rebuild = model as Api.Rebuild.Rebuild;
            // A model that is not a Rebuild leaves the label's previous text unchanged.
            if (rebuild != null)
            {
                _uiLabel.text = rebuild.unlock_cond;
            }
        }

        #endregion
    }
}
