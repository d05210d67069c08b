/*
 * An empty model base type and a row model that holds a single text string.
 */
using UnityEngine;

namespace Momo.Model
{
	public abstract class BaseModel
	{
	}
	
	public class RowModel : BaseModel
	{
		/// <summary>
		/// テキスト
		/// </summary>
		public string text;
	}
}
