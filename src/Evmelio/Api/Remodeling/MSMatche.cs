/*
 * Pairs an integer pilot_id with an integer match value; pilot_id is an int here but a long in
 * both unit data types.
 */
namespace Evmelio.Api.Remodeling
{
    public class MSMatche
    {
        private int _pilot_id;
        private int _match;

        public int pilot_id
        {
            get { return _pilot_id; }
            set { _pilot_id = value; }
        }

        public int match
        {
            get { return _match; }
            set { _match = value; }
        }
    }
}
