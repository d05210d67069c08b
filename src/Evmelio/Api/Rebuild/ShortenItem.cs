/*
 * Mirrors Item exactly, an ItemBase plus an explain string, yet is a distinct type.
 */
using Evmelio.Api.Common;

namespace Evmelio.Api.Rebuild
{
    public class ShortenItem : ItemBase
    {
        private string _explain;

        public string explain
        {
            get { return _explain; }
            set { _explain = value; }
        }
    }
}
