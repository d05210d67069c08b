using System;
using Evmelio.Api.Common;

namespace Evmelio.Api.Adventure
{
	 /// <summary>
	 /// Reply of api/adventure/get_startbonus_adventure: the lines of the start bonus story.
	 /// </summary>
	 [Serializable]
	public class GetStartbonusAdventure : ResponseBase
	{
		public GetStartbonusAdventure()
		{
		}

		 private TalkData[] _startbonus_adventure_data;

		 public TalkData[] startbonus_adventure_data
		{
			get {return this._startbonus_adventure_data;}
			set {this._startbonus_adventure_data = value;}
		}
	}

}
