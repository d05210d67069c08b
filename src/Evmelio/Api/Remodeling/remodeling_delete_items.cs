/*
 * Holds one name and an integer count; remodeling_delete references a single instance of it, not a
 * list.
 */
using LitJson;


namespace Evmelio.Api.Remodeling
{
    public class remodeling_delete_items
    {
        private string _name;
        private int _count;

        public string name
        {
            get { return this._name; }
            set { this._name = value; }
        }
        public int count
        {
            get { return this._count; }
            set { this._count = value; }
        }
    }
}
