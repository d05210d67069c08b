/*
 * A series entry holding its id and name, both as strings, so series_id compares as text, not as a
 * number.
 */
namespace Evmelio.Api.Remodeling
{
    public class Series
    {
        private string _series_id;
        private string _name;

        public string series_id
        {
            get { return _series_id; }
            set { _series_id = value; }
        }

        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
    }
}
