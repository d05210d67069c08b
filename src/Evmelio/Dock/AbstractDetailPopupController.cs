/*
 * Lets detail popups set the History button under the MSDetailContainer-tagged object: enable sets
 * whether it responds, and length decides whether it is shown, so the default -1 hides it while 0
 * or more shows it.
 */
using UnityEngine;

namespace Evmelio.Dock
{
    public abstract class AbstractDetailPopupController : MonoBehaviour
    {
        protected void SetEnableHistoryButton(bool enable, int length=-1)
        {
            UIButton history = GameObject.FindGameObjectWithTag("MSDetailContainer").transform.Find("StatusWindow/History").GetComponent<UIButton>();
            history.isEnabled = enable;
            
            
            if (length > -1)
            {
                GameObject.FindGameObjectWithTag("MSDetailContainer").transform.Find("StatusWindow/History").gameObject.SetActive(true);
            }
            else
            {
                GameObject.FindGameObjectWithTag("MSDetailContainer").transform.Find("StatusWindow/History").gameObject.SetActive(false);
            }
        }
    }
}
