// Stands in for the push notification service: it never registers, so the token is empty.
public static class GoogleCloudMessaging
{
	public static string Register(string senderId)
	{
		return string.Empty;
	}
}
