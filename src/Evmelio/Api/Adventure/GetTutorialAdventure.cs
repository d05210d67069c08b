using System;
using Evmelio.Api.Common;

namespace Evmelio.Api.Adventure
{
	 /// <summary>
	 /// Reply of api/adventure/get_tutorial_adventure: the lines of the tutorial story.
	 /// </summary>
	 [Serializable]
	public class GetTutorialAdventure : ResponseBase
	{
		public GetTutorialAdventure()
		{
		}

		 private TalkData[] _tutorial_adventure_data;

		 public TalkData[] tutorial_adventure_data
		{
			get {return this._tutorial_adventure_data;}
			set {this._tutorial_adventure_data = value;}
		}
	}

}
