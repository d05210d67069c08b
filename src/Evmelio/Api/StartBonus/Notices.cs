/*
 * Holds a text string and a link string; Index.GetNoticesIList copies both into a dictionary under
 * the keys text and link.
 */
namespace Evmelio.Api.StartBonus
{
    public class Notices
    {
        private string _text;
        private string _link;

        public string text
        {
            get { return _text; }
            set { _text = value; }
        }

        public string link
        {
            get { return _link; }
            set { _link = value; }
        }
    }
}
