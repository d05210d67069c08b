using System;

namespace Evmelio.Api.Common
{
	 /// <summary>
	 /// Counts shown as badges on the footer buttons.
	 /// </summary>
	 [Serializable]
	public class FooterStatus
	{
		public FooterStatus()
		{
		}

		 private int _gacha;

		 private int _dock;

		 public int gacha
		{
			get {return this._gacha;}
			set {this._gacha = value;}
		}

		 public int dock
		{
			get {return this._dock;}
			set {this._dock = value;}
		}
	}

}
