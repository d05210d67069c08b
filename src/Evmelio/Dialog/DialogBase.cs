/*
 * Abstract base for dialogs, with empty virtual Open and Close methods that subclasses override.
 */
using UnityEngine;

namespace Evmelio.Dialog
{
    public abstract class DialogBase : MonoBehaviour
    {
        public virtual void Open()
        {

        }

        public virtual void Close()
        {

        }
    }
}
