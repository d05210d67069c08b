/*
 * Response carrying a single text string, null until assigned.
 */
using System.Xml.Serialization;
using Evmelio.Api.Common;

namespace Evmelio.Api.Unit
{

	public class Text : ResponseBase
	{
		private string _text;
		public string text{
			get{ return _text;}
			set{_text = value;}
		}
	}
}
