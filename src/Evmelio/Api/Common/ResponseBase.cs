/*
 * Abstract serializable base for the response classes here, giving each one the same envelope:
 * nonce, error, status, timestamp, two version strings and a url. Subclasses add only their own
 * payload fields.
 */
using System;

namespace Evmelio.Api.Common
{
	 [Serializable]
	public abstract class ResponseBase
	{
		protected ResponseBase()
		{
		}

		 private string _nonce;

		 /// <summary>
		 /// error and status start as fresh objects, so a new response has both non-null until a
		 /// setter replaces them, while the string fields start null.
		 /// </summary>
		 private Error _error = new Error();

		 private Status _status = new Status();

		 private string _timestamp;

		 private string _UAB_VER;

		 private string _IMG_VER;

		 private string _url;

		 public string nonce
		{
			get {return this._nonce;}
			set {this._nonce = value;}
		}

		 public Error error
		{
			get {return this._error;}
			set {this._error = value;}
		}

		 public Status status
		{
			get {return this._status;}
			set {this._status = value;}
		}

		 public string timestamp
		{
			get {return this._timestamp;}
			set {this._timestamp = value;}
		}

		 public string UAB_VER
		{
			get {return this._UAB_VER;}
			set {this._UAB_VER = value;}
		}

		 public string IMG_VER
		{
			get {return this._IMG_VER;}
			set {this._IMG_VER = value;}
		}

		 public string url
		{
			get {return this._url;}
			set {this._url = value;}
		}
	}

}
