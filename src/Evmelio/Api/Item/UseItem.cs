/*
 * Response to using an item, holding an item list, the name of the next scene and the user. The
 * user starts as a new GameUser, but the items and next_scene start null.
 */
using System;
using Evmelio.Api.Common;

namespace Evmelio.Api.Item
{
	public class UseItem : ResponseBase
	{
		private System.Collections.Generic.List<Evmelio.Api.Common.Items> _items;
		private String _next_scene;
		private GameUser _user = new GameUser();
		
		public UseItem ()
		{}
		
		public Evmelio.Api.Common.GameUser user {
			get {
				return this._user;
			}
			set {
				this._user = value;
			}
		}
		
		public System.Collections.Generic.List<Evmelio.Api.Common.Items> items {
			get {
				return this._items;
			}
			set {
				this._items = value;
			}
		}
		
		public String next_scene {
			get {
				return _next_scene;
			}
			set {
				_next_scene = value;
			}
		}
	}
}
