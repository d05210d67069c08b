/*
 * Drives the mission result screen through its steps against a fake result API. Each test builds
 * the result root inactive, adds UIResultScript with the prefabs and child objects it looks up,
 * and gives it a starting response with empty forces and drops. Only then is the root activated,
 * so the script starts with its fields set. The screen moves on through OnClick calls or simulated
 * mouse presses plus frames. The tests check m_step, the objects shown and the scene requested.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MissionResultTests
	{
		// The cleared mission's result as the server gives it: the user's new level on the bar, the first clear
		// bonus and on a tap the level-up points screen with the result's points, the empty drops panel, then on
		// taps the stages it opened, and back to the title select.
		[Fact]
		public void ResultShowsTheNewLevelItsPointsAndTheOpenedStagesThenGoesBackToTheTitles ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.ServerDomain = FenvaTo.GameConfig.AssetBundleDomain = server.Url;
				TitleTests.LoadingPopup ();
				// The reply carries level 4 and level_up_number 1; its two information lines are
				// later shown joined by a newline.
				server.On ("/api/mission/main/result", "{\"error\":{\"error_code\":0,\"error_message\":\"\"},\"forces\":[],\"drops\":[],\"first_bonuses\":[{\"type\":1,\"count\":1,\"id\":1,\"name\":\"G\"}],\"information\":[\"S3 opened\",\"S4 opened\"],"
					+ "\"user\":{\"name\":\"A\",\"level\":4,\"energy\":9,\"energy_max\":20,\"attack_energy\":1,\"attack_energy_max\":40,\"defense_energy\":1,\"defense_energy_max\":2,\"exp\":0,"
					+ "\"next_level_exp\":9,\"friend\":0,\"friend_max\":5,\"yeen\":100,\"param_point\":7,\"level_up_number\":1}}");
				UpperBarJSON bar = TitleTests.UpperBar ();
				// The user of the login, before the level-up.
				Evmelio.Manager.ApiManager.SetResponse (new Evmelio.Api.User.Index { user = new Evmelio.Api.Common.GameUser () });
				// The result scene's root as the scene holds it.
				var root = new GameObject ("ResultRoot");
				// While the root is inactive, Unity runs no Awake or Start on its components, so
				// the script cannot start before its fields are set.
				root.SetActive (false);
				UILabel opened = TitleTests.Child (root, "ReleaseStage/Label", typeof (UILabel)).GetComponent<UILabel> ();
				// The release stage panel starts hidden; the test later checks that it becomes
				// active in the hierarchy.
				opened.transform.parent.gameObject.SetActive (false);
				var result = root.AddComponent<UIResultScript> ();
				result.m_response = new UIResultScript.ResultResponse { forces = new UIResultScript.ResultForcesData[0], drops = new UIResultScript.ResultDrops[0] };
				result.prefab_empty = TitleTests.Prefab ("Empty", typeof (UIResultEmpty)).GetComponent<UIResultEmpty> ();
				result.next_button = TitleTests.Child (root, "Next", typeof (UIResultNextButton)).GetComponent<UIResultNextButton> ();
				result.m_rootObject = root;
				TitleTests.Child (root, "FirstClrBonus/Panel", typeof (UIWidget), typeof (TweenHeight));
				TitleTests.Child (root, "FirstClrBonus/LevelUp");
				// The first clear bonus's sound component gets an empty tweener array.
				Wire.Set (TitleTests.Child (root, "FirstClrBonus", typeof (UIPlaySoundWithTween)).GetComponent<UIPlaySoundWithTween> (), "tweener", new UITweener[0]);
				result.prefab_bonusInfo = Wire.Make<UIBonusInfoContainer> ();
				result.prefab_bonusInfo.gameObject.AddComponent<UIWidget> ();
				var assignment = TitleTests.Prefab ("AssignmentRoot", typeof (AssignmentScript)).GetComponent<AssignmentScript> ();
				assignment.m_mainPrefab = TitleTests.Prefab ("Main");
				// Each point category gets a LabelPoints label under the main prefab; the test
				// reads the PointEnegy one.
				foreach (string point in new [] { "PointEnegy", "PointAttack", "PointDeffense" })
					TitleTests.Child (assignment.m_mainPrefab, point + "/LabelPoints", typeof (UILabel));
				result.prefab_assignment = assignment.gameObject;
				root.SetActive (true);
				Host.RunUntilIdle (300);

				Assert.Equal ("4", bar.level.text);
				// The first tap opens the points screen, which is found as the AssignmentRoot
				// clone.
				result.OnClick ();
				Host.RunFrame ();
				GameObject shown = GameObject.Find ("AssignmentRoot(Clone)");
				shown.SendMessage ("AddLeaveIt");
				Assert.Equal ("3", shown.transform.Find ("Main(Clone)/PointEnegy/LabelPoints").GetComponent<UILabel> ().text);
				// Finishing the points screen lets the result go on to the drops, shown by the
				// empty panel because the reply's drops are empty.
				shown.GetComponent<AssignmentScript> ().Finish ();
				Host.RunUntilIdle (300);
				Assert.NotNull (GameObject.Find ("ResultRoot/Empty(Clone)"));
				// The second tap shows the opened stages in the release stage label.
				result.OnClick ();
				Assert.Equal ("S3 opened\nS4 opened", opened.text);
				Assert.True (opened.gameObject.activeInHierarchy);
				// The third tap leads to the title select scene.
				result.OnClick ();
				Host.RunUntilIdle (300);
				Assert.Equal (new [] { "TitleSelect0618" }, Host.ScenesRequested);
			}
		}

		// A result with an error code but an empty message shows the error dialog; it does not go on with the
		// forces that an error reply leaves out.
		[Fact]
		public void ResultWithAnErrorCodeAndNoMessageShowsTheErrorDialog ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.ServerDomain = FenvaTo.GameConfig.AssetBundleDomain = server.Url;
				TitleTests.LoadingPopup ();
				// Error code 500 with an empty message, and no other fields in the reply.
				server.On ("/api/mission/main/result", "{\"error\":{\"error_code\":500,\"error_message\":\"\"}}");
				TitleTests.UpperBar ();
				var root = new GameObject ("ResultRoot");
				root.SetActive (false);
				var result = root.AddComponent<UIResultScript> ();
				result.m_response = new UIResultScript.ResultResponse { forces = new UIResultScript.ResultForcesData[0], drops = new UIResultScript.ResultDrops[0] };
				result.prefab_error_dialog = BriefingTests.Dialog ();
				result.m_rootObject = root;
				root.SetActive (true);
				Host.RunUntilIdle (300);

				Assert.Equal (UIResultScript.RESULT_STEP.STEP_ERROR_MESSAGE, result.m_step);
				// Exactly one dialog has its single panel active.
				Assert.Single (Object.FindObjectsOfType<UIDialogScript> (), d => d.m_singlePanel.activeSelf);
			}
		}

		// A drop's box opens to its detail, which stays up until the screen is tapped; then the result moves on.
		[Fact]
		public void DropDetailClosesOnATap ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.ServerDomain = server.Url;
				// A route for .png gives the drop's image requests a reply.
				server.On (".png", "png");
				TitleTests.UpperBar ();
				new GameObject ("BoxFrame");
				var box = TitleTests.Prefab ("Box", typeof (UIResultContainer)).GetComponent<UIResultContainer> ();
				// The box is made of two sprites, Case and Lid, whose open tweens are then set to
				// empty arrays.
				box.m_container = new [] { "Case", "Lid" }.Select (n => TitleTests.Child (box.gameObject, n, typeof (UISprite), typeof (UIResultContainerSprite)).GetComponent<UIResultContainerSprite> ()).ToArray ();
				foreach (var sprite in box.m_container) sprite.box_open = new UITweener[0];
				TitleTests.Child (box.gameObject, "Item", typeof (UITexture));
				box.m_white = TitleTests.Child (box.gameObject, "White", typeof (TweenAlpha));
				var detail = TitleTests.Prefab ("Detail", typeof (UIResultItemDetail));
				TitleTests.Child (detail, "Info/Label_info", typeof (UILabel), typeof (TweenAlpha));
				foreach (string path in new [] { "Info/info_window1", "Info/info_window2", "get_item_back" }) TitleTests.Child (detail, path, typeof (UILabel));
				TitleTests.Child (detail, "Texture", typeof (UITexture));
				var item = TitleTests.Prefab ("Items", typeof (UIResultItem)).GetComponent<UIResultItem> ();
				item.prefab_container = box;
				item.prefab_detail = detail.GetComponent<UIResultItemDetail> ();
				// The offset tables hold 12 x and 6 y entries, all zero.
				item.container_ofs_x = new float[12];
				item.container_ofs_y = new float[6];
				var root = new GameObject ("ResultRoot");
				root.SetActive (false);
				var result = root.AddComponent<UIResultScript> ();
				// A single drop of type 4 and rarity 1 is the only item, and error is an empty
				// ErrorData.
				result.m_response = new UIResultScript.ResultResponse { error = new UIResultScript.ErrorData (), forces = new UIResultScript.ResultForcesData[0], first_bonuses = new UIBriefingScript.BonusInfo[0],
					drops = new [] { new UIResultScript.ResultDrops { type = 4, rarity = 1, name = "Kit" } } };
				result.prefab_item = item;
				result.next_button = TitleTests.Child (root, "Next", typeof (UIResultNextButton)).GetComponent<UIResultNextButton> ();
				root.SetActive (true);
				// Frames run until the detail clone appears, then 30 more before its step is
				// checked.
				Frames.Until (() => GameObject.Find ("ResultRoot/Detail(Clone)") != null);
				for (int i = 0; i < 30; i++) Host.RunFrame ();

				Assert.Equal (UIResultScript.RESULT_STEP.STEP_DETAIL_WAIT, result.m_step);
				// Adding 0 to MouseDown presents a left-button press on the next frame.
				Host.MouseDown.Add (0);
				Host.RunFrame ();
				Host.RunUntilIdle (300);
				Assert.Null (GameObject.Find ("ResultRoot/Detail(Clone)"));
				Assert.Equal (UIResultScript.RESULT_STEP.STEP_RELEASE_STAGE_OPEN, result.m_step);
			}
		}
	}
}
