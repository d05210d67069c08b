namespace Evmelio.Api.Common
{
	 /// <summary>
	 /// Values of error.error_code in a response; NONE (0) means the request succeeded.
	 /// </summary>
	 public static class ErrorCode
	{
		 public const int NONE = 0;
	}

}
