/*
 * Checks EventMissionMoveController with its camera rig parented to the pivot Target. While
 * MoveToTarget slides the pivot, IsCameraLimited holds. Once the frames run out, the flag is
 * clear, the pivot sits exactly on the target, and the rig keeps its CameraY and CameraZ offset.
 */
using Evmelio.Mission;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class EvmelioMissionTests
	{
		[Fact]
		public void TheMapCameraSlidesToATargetKeepsItsOffsetAndFreesDraggingAfterwards ()
		{
			Host.Reset ();
			var pivot = new GameObject ("Pivot").transform;
			var rig = new GameObject ("Camera");
			rig.transform.SetParent (pivot);
			rig.AddComponent<Camera> ();
			var bound = new GameObject ("Bound").AddComponent<BoxCollider> ();
			var view = rig.AddComponent<EventMissionMoveController> ();
			Wire.Set (view, "Target", pivot);
			view.MapBound = bound;
			// One frame lets the component start before Initialize is called.
			Host.RunFrame ();
			view.Initialize ();

			view.MoveToTarget (new Vector3 (120f, 0f, -60f));
			Assert.True (view.IsCameraLimited);
			Host.RunUntilIdle (100);

			Assert.False (view.IsCameraLimited);
			Assert.Equal (new Vector3 (120f, 0f, -60f), pivot.localPosition);
			Assert.Equal (new Vector3 (0f, view.CameraY, view.CameraZ), rig.transform.localPosition);
		}
	}
}
