/*
 * Response type with no members of its own beyond what ResponseBase declares.
 */
using System.Xml.Serialization;
using Evmelio.Api.Common;

namespace Evmelio.Api.Unit
{

	public class Priority : ResponseBase
	{
	}

}
