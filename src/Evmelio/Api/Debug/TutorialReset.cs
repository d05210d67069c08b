/*
 * Response with only the inherited ResponseBase envelope and no payload fields.
 */
namespace Evmelio.Api.Debug
{
	 public class TutorialReset : Common.ResponseBase
	{
		public TutorialReset()
		{
		}
	}

}
