/*
 * Holds a tweet's id, text and author screen name; strings default empty.
 */
using UnityEngine;

namespace Evmelio.Api.ViewerContest
{
	public class tweet_data
	{
		public User user;

		public string id_str = string.Empty;
		public string text = string.Empty;
	}

	public class User
	{
		public string screen_name = string.Empty;
	}
}
