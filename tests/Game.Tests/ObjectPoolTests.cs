using System.Linq;
using UnityEngine;
using Xunit;
using Pool = Evmelio.Manager.Battle.ObjectPoolManager;

namespace Game.Tests
{
	public class ObjectPoolTests
	{
		[Fact]
		public void PooledModelsGoOutAndBackGrowOnDemandAndMissionCleanUpEmptiesThePool ()
		{
			Host.Reset ();
			Pool.InitPool (7, new GameObject ("ms"), 3);
			Transform t = Pool.Spawn (7);
			Assert.Equal ("ms_1", t.name);
			Assert.Equal (1, Pool.Count (7));
			Pool.Despawn (7, t);
			Pool.Resize (7, 4);
			Assert.Equal (4, Pool.Count (7));
			Assert.Same (Pool.PoolT, t.parent);

			GameBoard.CleanUp ();
			Assert.False (Pool.ContainsKey (7));
		}

		[Fact]
		public void ALifeSpanCleanUpKeepsAPoolWhoseModelIsStillOut ()
		{
			Host.Reset ();
			Pool.InitPool (8, new GameObject ("ms"), 2);
			Transform t = Pool.Spawn (8);
			t.parent = null;
			while (Time.unscaledTime <= Pool.MAX_LIFE_SPAN + 1) Host.RunFrame ();
			Pool.ClearObjectsByLifeSpan ();

			Pool.Despawn (8, t);
			Assert.Same (Pool.PoolT, t.parent);
			Assert.Equal (1, Pool.Count (8));
			GameBoard.CleanUp ();
		}

		// A model given back leaves the active list, so disabling all models does not give it back
		// twice: the pool holds each model once and no two spawns get the same one.
		[Fact]
		public void AModelGivenBackIsPooledOnceAfterAllModelsAreDisabled ()
		{
			Host.Reset ();
			global::ObjectPoolManager.UnInit ();
			global::ObjectPoolManager.InitPool (8, new GameObject ("ms"), 2);
			Transform t = global::ObjectPoolManager.Spawn (8);
			global::ObjectPoolManager.Despawn (8, t);
			global::ObjectPoolManager.AllModelDisable ();

			Assert.Equal (new [] { "ms_1", "ms_0" }, global::ObjectPoolManager.TransformCache [8].Select (m => m.name));
		}
	}
}
