/*
 * Exercises the dock mix flow against static game state that each test sets up after Host.Reset.
 * MixCheckPopScriptV2 sends the mix request and trims DockResponseManager.units.
 * MixAnimationManager starts its animator even when bundle downloads fail. MixResultManager counts
 * down the level-up cycles.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MixTests
	{
		static IDictionary Unit (long userUnitId, long unitId)
		{
			return new Dictionary<string, object> { { "user_unit_id", userUnitId }, { "unit_id", unitId }, { "skills", new List<object> () }, { "max_skill", 3L } };
		}

		// Deciding the mix sends the base and the material, drops the material from the units held and plays the
		// mix animation.
		[Fact]
		public void DecidingTheMixSendsBaseAndMaterialAndDropsTheMaterial ()
		{
			Host.Reset ();
			TitleTests.LoadingPopup ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.ServerDomain = server.Url;
				server.On ("/api/unit/mix_ms", "{\"error\":{\"error_code\":0,\"error_message\":\"\"},\"unit\":{\"user_unit_id\":5,\"unit_id\":100,\"level\":9},\"user\":{\"yeen\":400}}");
				// Unit 5 is the base (chosen through dock_user_unit_id) and unit 6 is the
				// material.
				DockResponseManager.units = new List<object> { Unit (5, 100), Unit (6, 200) };
				PlayerPrefs.SetString ("dock_user_unit_id", "5");
				var scene = new GameObject ("DockMSMixSceneScript");
				// Kept inactive so the mix scene manager does not wake before its fields are set.
				scene.SetActive (false);
				var mixScene = scene.AddComponent<DockMSMixSceneManagerV2> ();
				mixScene.up_unit = mixScene.dumy_unit = Unit (5, 100);
				mixScene.material_user_unit_id = "6";
				var check = Wire.Make<MixCheckPopScriptV2> ("dockMSMixSceneManagerV2", mixScene);
				check.OnPressedDecisionBtn ();
				Host.RunUntilIdle (300);

				// The path is matched exactly and the body is unescaped before its JSON fragments
				// are checked.
				string sent = System.Uri.UnescapeDataString (server.Requests.Single (r => r.Key == "/api/unit/mix_ms").Value);
				Assert.Contains ("\"base_user_unit_id\":\"5\"", sent);
				Assert.Contains ("\"material_user_unit_id\":\"6\"", sent);
				// After the mix only the base unit, 5, remains in the held list.
				Assert.Equal (new object[] { 5L }, DockResponseManager.units.Cast<IDictionary> ().Select (u => u ["user_unit_id"]));
				Assert.Equal ("MixAnimation", Host.ScenesRequested.Last ());
			}
		}

		// Mobile suit images that fail to download still count as loaded: the mix animation starts
		// without them.
		[Fact]
		public void TheMixAnimationStartsWhenTheMobileSuitImagesFailToDownload ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				// No routes are added, so every bundle request is answered 404.
				FenvaTo.GameConfig.AssetBundleDomain = server.Url;
				Evmelio.Tutorial.TutorialNewManager.MixResultResponse = null;
				MixAnimationManager.isValid = true;
				MixAnimationManager.mixType = DockConfig.MixType.MIX_TYPE_MS;
				MixAnimationManager.baseUnitId = "100";
				MixAnimationManager.materialUnitId = "200";
				Animator animator = new GameObject ("animator").AddComponent<Animator> ();
				animator.enabled = false;
				Wire.Make<MixAnimationManager> ("animator", animator);
				Host.RunUntilIdle (300);

				Assert.True (animator.enabled);
				Assert.Equal (1, animator.GetInteger ("index"));
			}
		}

		// The result's level-up animation loops once per level gained: each cycle's end tells the animator the
		// levels left, down to 0, which ends the loop.
		[Fact]
		public void EachLevelUpCycleTellsTheAnimatorTheLevelsLeftDownToZero ()
		{
			Host.Reset ();
			DockResponseManager.mixResultResponse = null;
			var root = new GameObject ("root");
			Animator animator = root.AddComponent<Animator> ();
			var result = Wire.Make<MixResultManager> ("root", root);
			// With 2 levels gained, the first cycle's end sets the animator to 1 and the second to
			// 0.
			Wire.Set (result, "levelUpCount", 2);

			var seen = new List<int> ();
			for (int i = 0; i < 2; i++) {
				result.ShowLevelUpAnimationEnd ();
				seen.Add (animator.GetInteger ("levelUpCount"));
			}
			Assert.Equal (new [] { 1, 0 }, seen);
		}
	}
}
