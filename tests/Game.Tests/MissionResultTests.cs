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
				server.On ("/api/mission/main/result", "{\"error\":{\"error_code\":0,\"error_message\":\"\"},\"forces\":[],\"drops\":[],\"first_bonuses\":[{\"type\":1,\"count\":1,\"id\":1,\"name\":\"G\"}],\"information\":[\"S3 opened\",\"S4 opened\"],"
					+ "\"user\":{\"name\":\"A\",\"level\":4,\"energy\":9,\"energy_max\":20,\"attack_energy\":1,\"attack_energy_max\":40,\"defense_energy\":1,\"defense_energy_max\":2,\"exp\":0,"
					+ "\"next_level_exp\":9,\"friend\":0,\"friend_max\":5,\"yeen\":100,\"param_point\":7,\"level_up_number\":1}}");
				UpperBarJSON bar = TitleTests.UpperBar ();
				// The user of the login, before the level-up.
				Evmelio.Manager.ApiManager.SetResponse (new Evmelio.Api.User.Index { user = new Evmelio.Api.Common.GameUser () });
				// The result scene's root as the scene holds it.
				var root = new GameObject ("ResultRoot");
				root.SetActive (false);
				UILabel opened = TitleTests.Child (root, "ReleaseStage/Label", typeof (UILabel)).GetComponent<UILabel> ();
				opened.transform.parent.gameObject.SetActive (false);
				var result = root.AddComponent<UIResultScript> ();
				result.m_response = new UIResultScript.ResultResponse { forces = new UIResultScript.ResultForcesData[0], drops = new UIResultScript.ResultDrops[0] };
				result.prefab_empty = TitleTests.Prefab ("Empty", typeof (UIResultEmpty)).GetComponent<UIResultEmpty> ();
				result.next_button = TitleTests.Child (root, "Next", typeof (UIResultNextButton)).GetComponent<UIResultNextButton> ();
				result.m_rootObject = root;
				TitleTests.Child (root, "FirstClrBonus/Panel", typeof (UIWidget), typeof (TweenHeight));
				TitleTests.Child (root, "FirstClrBonus/LevelUp");
				Wire.Set (TitleTests.Child (root, "FirstClrBonus", typeof (UIPlaySoundWithTween)).GetComponent<UIPlaySoundWithTween> (), "tweener", new UITweener[0]);
				result.prefab_bonusInfo = Wire.Make<UIBonusInfoContainer> ();
				result.prefab_bonusInfo.gameObject.AddComponent<UIWidget> ();
				var assignment = TitleTests.Prefab ("AssignmentRoot", typeof (AssignmentScript)).GetComponent<AssignmentScript> ();
				assignment.m_mainPrefab = TitleTests.Prefab ("Main");
				foreach (string point in new [] { "PointEnegy", "PointAttack", "PointDeffense" })
					TitleTests.Child (assignment.m_mainPrefab, point + "/LabelPoints", typeof (UILabel));
				result.prefab_assignment = assignment.gameObject;
				root.SetActive (true);
				Host.RunUntilIdle (300);

				Assert.Equal ("4", bar.level.text);
				result.OnClick ();
				Host.RunFrame ();
				GameObject shown = GameObject.Find ("AssignmentRoot(Clone)");
				shown.SendMessage ("AddLeaveIt");
				Assert.Equal ("3", shown.transform.Find ("Main(Clone)/PointEnegy/LabelPoints").GetComponent<UILabel> ().text);
				shown.GetComponent<AssignmentScript> ().Finish ();
				Host.RunUntilIdle (300);
				Assert.NotNull (GameObject.Find ("ResultRoot/Empty(Clone)"));
				result.OnClick ();
				Assert.Equal ("S3 opened\nS4 opened", opened.text);
				Assert.True (opened.gameObject.activeInHierarchy);
				result.OnClick ();
				Host.RunUntilIdle (300);
				Assert.Equal (new [] { "TitleSelect0618" }, Host.ScenesRequested);
			}
		}
	}
}
