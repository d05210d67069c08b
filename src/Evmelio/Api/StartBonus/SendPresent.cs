/*
 * A response whose only member is a list of SendBonus groups, null until assigned.
 */
using System.Collections.Generic;
using Evmelio.Api.Common;

namespace Evmelio.Api.StartBonus
{
    public class SendPresent : ResponseBase
    {

        private List<SendBonus> _send_bonus;

		public List<SendBonus> send_bonus {
			get {
				return _send_bonus;
			}
			set {
				_send_bonus = value;
			}
		}
	}
}
