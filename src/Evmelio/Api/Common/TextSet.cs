/*
 * Holds a pair of strings, top and bottom, stored as given and null until set.
 */
namespace Evmelio.Api.Common
{
	 public class TextSet
	{
		public TextSet()
		{
		}

		 private string _top;

		 private string _bottom;

		 public string top
		{
			get {return this._top;}
			set {this._top = value;}
		}

		 public string bottom
		{
			get {return this._bottom;}
			set {this._bottom = value;}
		}
	}

}
