/*
 * Drives DockV2Manager through its animator states by calling the StateMachine's enter and exit
 * hooks by hand. The state prefabs for 010 and 060 and the manager prefab are supplied under
 * resource paths, and DockV2Manager.Instance is built from the last of these. The test first
 * checks that state 10 is entered with its controller placed under the stack. It then checks that
 * a reverse trigger moves to state 60 at speed -1, swaps the controllers and records _lastState.
 */
using System.Collections.Generic;
using Evmelio.DockV2;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class DockV2Tests
	{
		[Fact]
		public void TheDockOpensOnItsFirstStateAndATriggerMovesOnBackwards ()
		{
			Host.Reset ();
			Resources.Supplied ["Prefabs/States/state_010"] = TitleTests.Prefab ("state_010", typeof (DockState010Controller));
			Resources.Supplied ["Prefabs/States/state_060"] = TitleTests.Prefab ("state_060", typeof (DockState060Controller));
			GameObject prefab = TitleTests.Prefab ("DockV2Manager", typeof (DockV2Manager), typeof (Animator));
			// Field name and value pairs, as an inspector would hold them, are set on the prefab
			// before it is supplied. TargetStates 10 and 60 each get one empty view slot.
			var inspector = new object[] { "_animator", prefab.GetComponent<Animator> (), "_stackT", TitleTests.Child (prefab, "States").transform,
				"TargetStates", new [] { 10, 60 }, "ViewControllers", new Evmelio.Common.BaseStateViewController[2] };
			for (int i = 0; i < inspector.Length; i += 2) Wire.Set (prefab.GetComponent<DockV2Manager> (), (string)inspector [i], inspector [i + 1]);
			Resources.Supplied ["Prefabs/Common/DockV2Manager"] = prefab;
			DockV2Manager manager = DockV2Manager.Instance;
			var animator = manager.GetComponent<Animator> ();
			var machine = new Evmelio.Common.StateMachine { manager = manager };
			Host.RunUntilIdle (10);
			// Entering the first state should set state 10 and place the 010 controller under
			// _stackT.
			machine.OnStateEnter (animator, default (AnimatorStateInfo), 0);
			Host.RunUntilIdle (10);
			var stack = Wire.Get<Transform> (manager, "_stackT");
			Assert.Equal (10, animator.GetInteger ("state"));
			Assert.NotNull (stack.GetComponentInChildren<DockState010Controller> ());

			// A trigger toward STATE_060 with _reverse on. The checks below expect state 60 and an
			// animator speed of -1.
			var trigger = Wire.Make<DockV2StateChangeTrigger> ("_changeState", STATE.STATE_060, "_reverse", true);
			trigger.OnClick ();
			// Entering and then exiting is what removes the old 010 controller from the stack.
			machine.OnStateEnter (animator, default (AnimatorStateInfo), 0);
			machine.OnStateExit (animator, default (AnimatorStateInfo), 0);
			Host.RunUntilIdle (10);

			Assert.Equal (60, animator.GetInteger ("state"));
			Assert.Equal (-1f, Wire.Get<Dictionary<int, object>> (animator, "parameters") [Animator.StringToHash ("speed")]);
			Assert.Null (stack.GetComponentInChildren<DockState010Controller> ());
			Assert.NotNull (stack.GetComponentInChildren<DockState060Controller> ());
			Assert.Equal (60, Wire.Get<int> (manager, "_lastState"));
			// Removes the supplied prefabs so later tests that load these paths do not get them.
			foreach (string path in new [] { "Prefabs/States/state_010", "Prefabs/States/state_060", "Prefabs/Common/DockV2Manager" }) Resources.Supplied.Remove (path);
		}
	}
}
