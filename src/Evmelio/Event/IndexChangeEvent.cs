/*
 * Unity event carrying two ints; FlickerView raises it with the old and new scroll index.
 */
using UnityEngine.Events;

namespace Evmelio.Event
{
    public class IndexChangeEvent : UnityEvent<int, int>
    {
    }
}
