/*
 * A response adding only an integer contest_data_id, which stays 0 until assigned.
 */
using Evmelio.Api.Common;

namespace Evmelio.Api.Sns.Twitter
{
    public class InterimRecordTweet : ResponseBase
    {
        private int _contest_data_id;

        public int contest_data_id
        {
            get { return _contest_data_id; }
            set { _contest_data_id = value; }
        }

    }
}
