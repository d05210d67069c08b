/*
 * Serializable status pair of an integer status_code and a status_message; ResponseBase creates a
 * fresh one for each response.
 */
using System;

namespace Evmelio.Api.Common
{
	 [Serializable]
	public class Status
	{
		public Status()
		{
		}

		 private int _status_code;

		 private string _status_message;

		 public int status_code
		{
			get {return this._status_code;}
			set {this._status_code = value;}
		}

		 public string status_message
		{
			get {return this._status_message;}
			set {this._status_message = value;}
		}
	}

}
