/*
 * Response carrying one captcha string, stored in the _chaptcha field and null until set.
 */
using Evmelio.Api.Common;

namespace Evmelio.Api.Migration
{
	public class Chaptcha : ResponseBase
	{
		private string _chaptcha;
		public Chaptcha () {}
		
		public string captcha {
			get {
				return this._chaptcha;
			}
			set {
				_chaptcha = value;
			}
		}
	}
}
