/*
 * A base view with empty handlers; updating it changes nothing on screen.
 */
using UnityEngine;

namespace Evmelio.View {
	public class ScrollableListView : BaseView {
		protected override void OnDestroy() {
		}

		public override void UpdateView(object moddel_) {
		}
	}
}
