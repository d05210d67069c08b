/*
 * A response holding a Term array, which stays null until assigned.
 */
using Evmelio.Api.Common;

namespace Evmelio.Api.User
{
    public class Terms : ResponseBase
    {
        private Term[] _term;

        public Term[] term
        {
            get { return _term; }
            set { _term = value; }
        }
    }
}
