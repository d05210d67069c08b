using System;
using Evmelio.Api.Mission.Common;

namespace Evmelio.Api.Common
{
	 /// <summary>
	 /// The event banners and whether they scroll by themselves.
	 /// </summary>
	 [Serializable]
	public class EventInfo
	{
		public EventInfo()
		{
		}

		 private bool _autoplay;

		 private Campaign[] _events;

		 public bool autoplay
		{
			get {return this._autoplay;}
			set {this._autoplay = value;}
		}

		 public Campaign[] events
		{
			get {return this._events;}
			set {this._events = value;}
		}
	}

}
