/*
 * Serializable mutable pair of integer x and y coordinates, both zero after construction.
 */
using System;

namespace Evmelio.Api.Common
{
	 [Serializable]
	public class Position
	{
		public Position()
		{
		}

		 private int _x;

		 private int _y;

		 public int x
		{
			get {return this._x;}
			set {this._x = value;}
		}

		 public int y
		{
			get {return this._y;}
			set {this._y = value;}
		}
	}

}
