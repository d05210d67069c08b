using System;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TitleTests
	{
		const string User = "\"user\":{\"name\":\"Amuro\",\"level\":3,\"energy\":10,\"energy_max\":20,\"attack_energy\":1,\"attack_energy_max\":2,\"defense_energy\":1,\"defense_energy_max\":2,\"exp\":5,\"next_level_exp\":9,\"friend\":0,\"friend_max\":5,\"yeen\":100}";

		// A prefab as the scene holds it: under an inactive holder, so its scripts wake only in copies.
		public static GameObject Prefab (string name, params Type[] components)
		{
			var holder = new GameObject ("assets");
			holder.SetActive (false);
			return Child (holder, name, components);
		}

		public static GameObject Child (GameObject parent, string path, params Type[] components)
		{
			foreach (string name in path.Split (new [] { '/' }, StringSplitOptions.RemoveEmptyEntries)) {
				Transform t = parent.transform.Find (name);
				if (t == null) {
					t = new GameObject (name).transform;
					t.parent = parent.transform;
				}
				parent = t.gameObject;
			}
			foreach (Type type in components) parent.AddComponent (type);
			return parent;
		}

		// Fills the script's empty inspector fields of the kit's widget kinds with child objects, as its prefab would.
		public static T Wire<T> (T script) where T : Component
		{
			for (Type type = script.GetType (); type != typeof (MonoBehaviour); type = type.BaseType) {
				foreach (FieldInfo f in type.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.GetValue (script) != null || !(f.IsPublic || f.IsDefined (typeof (SerializeField)))) continue;
					Type kind = f.FieldType == typeof (UITweener) ? typeof (TweenAlpha) : f.FieldType;
					if (kind == typeof (GameObject)) f.SetValue (script, Child (script.gameObject, f.Name));
					else if (kind.IsAbstract || !(typeof (UIWidget).IsAssignableFrom (kind) || typeof (UIButtonColor).IsAssignableFrom (kind) || typeof (UIProgressBar).IsAssignableFrom (kind)
						|| typeof (UITweener).IsAssignableFrom (kind) || kind == typeof (UISpriteAnimation))) continue;
					else f.SetValue (script, Child (script.gameObject, f.Name, kind).GetComponent (kind));
				}
			}
			return script;
		}

		// The loading popup prefab that LoadingManager loads.
		public static void LoadingPopup ()
		{
			Resources.Supplied ["Prefabs/Common/HaroNowLoadingPrefab"] = Wire (Prefab ("HaroNowLoadingPrefab", typeof (NowLoadingPopup)).GetComponent<NowLoadingPopup> ()).gameObject;
		}

		// The upper bar as the UpbarRoot prefab holds it: its labels, bars and back button.
		public static UpperBarJSON UpperBar ()
		{
			var root = new GameObject ("UpbarRoot(Clone)");
			root.SetActive (false);
			var bar = root.AddComponent<UpperBarJSON> ();
			bar.back_button = Child (root, "Teltarel/loot/back_button", typeof (UIButton)).GetComponent<UIButton> ();
			Wire (bar);
			Child (bar.EnergyBar, "", typeof (UISlider));
			Child (bar.ExpBar, "", typeof (UISlider));
			root.SetActive (true);
			return bar;
		}

		[Theory]
		[InlineData (typeof (TitleSelectJSON), typeof (TitleSelectManager), "First", "Amuro", "Mission_Stage")]
		[InlineData (typeof (TutorialTitleSelectJSON), typeof (TutorialTitleSelectManager), "機動戦士ガンダム", "アムロ・レイ", "Tutorial_Mission_Stage")]
		public void TitleSelectGetsTheTitlesShowsThemAndAsksForTheMissionStage (Type json, Type managerType, string title, string user, string stage)
		{
			Host.Reset ();
			LoadingPopup ();
			Resources.Supplied ["TutorialJSONData"] = new TutorialJSONData ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.ServerDomain = server.Url;
				server.On ("/api/user/index", "{\"error\":{\"error_code\":0}," + User + "}");
				server.On ("/api/mission/title/index/", "{\"nonce\":\"n\",\"error\":{\"error_code\":0,\"error_message\":\"\"}," + User
					+ ",\"missions\":[{\"symbol\":\"gundam\",\"title_id\":4,\"name\":\"First\",\"title_bg\":\"bg\",\"title_logo\":\"logo\",\"event_prefix\":null,\"recent_stage_id\":1,"
					+ "\"stages\":[{\"stage_id\":1,\"stage_name\":\"S1\",\"mission_level\":1,\"gain_exp\":3,\"use_energy\":3,\"is_new\":0,\"field\":0,\"drop1_acquired\":null}]}],"
					+ "\"executing_mission\":false,\"information\":[]}");
				Evmelio.Manager.ApiManager.StartRequest<Evmelio.Api.User.Index> ();
				Host.RunUntilIdle (300);
				new GameObject ("_AppMain").AddComponent<StubFlgScript> ().isStub = false;
				UpperBarJSON bar = UpperBar ();

				var holder = new GameObject ("TitleSelectManager");
				holder.SetActive (false);
				var manager = (TitleSelectManager)holder.AddComponent (managerType);
				manager.UIRoot = new GameObject ("UI Root").transform;
				manager.m_TitleBriefingRoot = new GameObject ("TitleBriefingRoot").transform;
				manager.m_TitleSelectJSONPrefab = Prefab ("TitleSelectJsonPrefab", json);
				manager.TitleSelectPrefab = Prefab ("TitleSelect");
				manager.ButtonPrefab = Prefab ("Button", typeof (UIButton), typeof (TweenPosition));
				Child (manager.ButtonPrefab, "Label_title", typeof (UILabel));
				manager.ButtonRaidPrefab = Prefab ("ButtonRaid", typeof (UIButton), typeof (TweenPosition));
				manager.ButtonPrefab.GetComponent<TweenPosition> ().enabled = manager.ButtonRaidPrefab.GetComponent<TweenPosition> ().enabled = false;
				holder.SetActive (true);
				Host.RunUntilIdle (300);

				Assert.Equal (json == typeof (TitleSelectJSON), server.Requests.Exists (r => r.Key == "/api/mission/title/index/"));
				TitleSelectJSON titles = GameObject.Find ("TitleSelectJsonPrefab(Clone)").GetComponent<TitleSelectJSON> ();
				Assert.True (titles.IsEnd ());
				Assert.Equal (title, titles.m_response.mission_info [0].name);
				Assert.Equal (new [] { 1 }, titles.stage_info_list_Count);
				Assert.Equal (user, bar.name.text);
				Assert.NotNull (GameObject.Find ("TitleSelect(Clone)"));

				manager.ToMissionMain ();
				Host.RunUntilIdle (300);
				Assert.Contains (stage, Host.ScenesRequested);
			}
		}

		[Theory]
		[InlineData (new [] { 3, 5 }, new [] { 3, 6 }, 1, true)]
		[InlineData (new [] { 3, 5 }, new [] { 4, 5 }, 1, false)]
		[InlineData (new [] { 3, 5 }, new [] { 3, 5, 1 }, 2, false)]
		[InlineData (new [] { 3, 5 }, new [] { 3, 6, 1 }, 1, true)]
		public void NewMissionIsReportedOnlyForTheShownTitleAfterTheFirstVisit (int[] before, int[] now, int title, bool updated)
		{
			Host.Reset ();
			UpperBarJSON bar = UpperBar ();
			Assert.False (bar.IsUpdateMission (before, title));
			Assert.Equal (updated, bar.IsUpdateMission (now, title));
		}
	}
}
