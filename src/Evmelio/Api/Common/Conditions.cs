using System;

namespace Evmelio.Api.Common
{
	 /// <summary>
	 /// Win and lose conditions of a mission. The callers pass it on whole and read no field of it.
	 /// </summary>
	 [Serializable]
	public class Conditions
	{
		public Conditions()
		{
		}
	}

}
