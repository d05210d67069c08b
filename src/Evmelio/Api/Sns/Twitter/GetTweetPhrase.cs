/*
 * A response carrying phrase text, an int contest_is_held rather than a bool, and a Contest
 * reference that stays null until assigned.
 */
using Evmelio.Api.Common;
using Evmelio.SNS;

namespace Evmelio.Api.Sns.Twitter
{
    public class GetTweetPhrase : ResponseBase
    {
        private string _phrase_text;
        private int _contest_is_held;
        private Contest _contest;

        public string phrase_text
        {
            get { return _phrase_text; }
            set { _phrase_text = value; }
        }

        public int contest_is_held
        {
            get { return _contest_is_held; }
            set { _contest_is_held = value; }
        }

        public Contest contest
        {
            get { return _contest; }
            set { _contest = value; }
        }

    }
}
