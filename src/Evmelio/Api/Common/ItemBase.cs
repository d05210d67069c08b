using System;

namespace Evmelio.Api.Common
{
	 /// <summary>
	 /// Fields shared by the item models: id, name and the count held (those of the item data).
	 /// </summary>
	 [Serializable]
	public class ItemBase : Evmelio.ApiData.ItemData
	{
	}

}
