/*
 * Adds a single explain string to whatever ItemBase already carries, with no checks on its value.
 */
using Evmelio.Api.Common;

namespace Evmelio.Api.Rebuild
{
    public class Item : ItemBase
    {
        private string _explain;

        public string explain
        {
            get { return _explain; }
            set { _explain = value; }
        }
    }
}
