/*
 * Holds five independent values as plain getters and setters with no validation: four strings and
 * one integer scene.
 */
namespace Evmelio.Api.Rebuild
{
    public class NaviInfo
    {
        /// <summary>
        /// rate is kept as text, so any arithmetic on it needs the caller to parse it first.
        /// </summary>
        private string _rate;
        private string _speech;
        private string _name;
        private string _img;
        private int _scene;

        public string rate
        {
            get { return _rate; }
            set { _rate = value; }
        }

        public string speech
        {
            get { return _speech; }
            set { _speech = value; }
        }

        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string img
        {
            get { return _img; }
            set { _img = value; }
        }

        public int scene
        {
            get { return _scene; }
            set { _scene = value; }
        }
    }
}
