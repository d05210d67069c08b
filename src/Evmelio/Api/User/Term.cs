/*
 * One term entry with an id, a separate text_id, an integer type and its text; Terms holds an
 * array of these.
 */
namespace Evmelio.Api.User
{
    public class Term
    {
        private int _id;
        /// <summary>
        /// id and text_id are independent ints, and neither is derived from the other.
        /// </summary>
        private int _text_id;
        private int _type;
        private string _text;

        public int id
        {
            get { return _id; }
            set { _id = value; }
        }

        public int text_id
        {
            get { return _text_id; }
            set { _text_id = value; }
        }

        public int type
        {
            get { return _type; }
            set { _type = value; }
        }

        public string text
        {
            get { return _text; }
            set { _text = value; }
        }
    }
}
