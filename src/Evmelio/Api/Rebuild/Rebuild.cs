/*
 * Carries one numbered rebuild entry: rebuild_no, an integer status, a 64-bit unlock_gp and three
 * strings, all plain properties with no validation.
 */
namespace Evmelio.Api.Rebuild
{
    public class Rebuild
    {
        private int _rebuild_no;
        private int _status;
        private string _comp_date;
        /// <summary>
        /// unlock_gp is a long, so values above int.MaxValue (2,147,483,647) fit without overflow.
        /// </summary>
        private long _unlock_gp;
        private string _unlockCond;
        private string _rebuildTime;

        public int rebuild_no
        {
            get { return _rebuild_no; }
            set { _rebuild_no = value; }
        }

        public int status
        {
            get { return _status; }
            set { _status = value; }
        }

        public string comp_date
        {
            get { return _comp_date; }
            set { _comp_date = value; }
        }

        public long unlock_gp
        {
            get { return _unlock_gp; }
            set { _unlock_gp = value; }
        }

        /// <summary>
        /// The public name unlock_cond differs from the camel-case backing field _unlockCond, and
        /// only the property name is visible outside the class.
        /// </summary>
        public string unlock_cond
        {
            get { return _unlockCond; }
            set { _unlockCond = value; }
        }

        /// <summary>
        /// Backed by _rebuildTime and held as an unparsed string.
        /// </summary>
        public string rebuild_time
        {
            get { return _rebuildTime; }
            set { _rebuildTime = value; }
        }
    }
}
