using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TitleTests
	{
		/// <summary>
		/// Shared user block for the responses. Its name, Amuro, is what the non-tutorial bar
		/// shows.
		/// </summary>
		const string User = "\"user\":{\"name\":\"Amuro\",\"level\":3,\"energy\":10,\"energy_max\":20,\"attack_energy\":1,\"attack_energy_max\":2,\"defense_energy\":1,\"defense_energy_max\":2,\"exp\":5,\"next_level_exp\":9,\"friend\":0,\"friend_max\":5,\"yeen\":100}";

		// A prefab as the scene holds it: under an inactive holder, so its scripts wake only in copies.
		public static GameObject Prefab (string name, params Type[] components)
		{
			var holder = new GameObject ("assets");
			holder.SetActive (false);
			return Child (holder, name, components);
		}

		/// <summary>
		/// Walks the '/'-separated path, reusing existing children and creating missing ones;
		/// components go only on the last one. An empty path has no segments, so the components go
		/// on the parent itself.
		/// </summary>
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
			// Climbs the base types up to MonoBehaviour so that inherited fields are filled too.
			// DeclaredOnly keeps each field from being visited twice.
			for (Type type = script.GetType (); type != typeof (MonoBehaviour); type = type.BaseType) {
				foreach (FieldInfo f in type.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					// Fields that are already set are kept. Private fields without SerializeField
					// are skipped, just as the inspector would not show them.
					if (f.GetValue (script) != null || !(f.IsPublic || f.IsDefined (typeof (SerializeField)))) continue;
					// A UITweener field gets a TweenAlpha, a concrete tween that can be added as a
					// component.
					Type kind = f.FieldType == typeof (UITweener) ? typeof (TweenAlpha) : f.FieldType;
					// GameObject fields get a bare child named after the field.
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
			// Registered under the resource path that LoadingManager loads, so the load returns
			// this wired prefab.
			Resources.Supplied ["Prefabs/Common/HaroNowLoadingPrefab"] = Wire (Prefab ("HaroNowLoadingPrefab", typeof (NowLoadingPopup)).GetComponent<NowLoadingPopup> ()).gameObject;
		}

		// The upper bar as the UpbarRoot prefab holds it: its labels, bars and back button.
		public static UpperBarJSON UpperBar ()
		{
			var root = new GameObject ("UpbarRoot(Clone)");
			// The bar is built inactive so that none of its scripts wake before all fields are
			// filled. It is switched on at the end.
			root.SetActive (false);
			var bar = root.AddComponent<UpperBarJSON> ();
			// Set first at its nested path. Wire then leaves it alone because it is no longer
			// null.
			bar.back_button = Child (root, "Teltarel/loot/back_button", typeof (UIButton)).GetComponent<UIButton> ();
			Wire (bar);
			// The empty path puts the slider on the bar object itself.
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
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.ServerDomain = server.Url;
				server.On ("/api/user/index", "{\"error\":{\"error_code\":0}," + User + "}");
				server.On ("/api/mission/title/index/", "{\"nonce\":\"n\",\"error\":{\"error_code\":0,\"error_message\":\"\"}," + User
					+ ",\"missions\":[{\"symbol\":\"gundam\",\"title_id\":4,\"name\":\"First\",\"title_bg\":\"bg\",\"title_logo\":\"logo\",\"event_prefix\":null,\"recent_stage_id\":1,"
					+ "\"stages\":[{\"stage_id\":1,\"stage_name\":\"S1\",\"mission_level\":1,\"gain_exp\":3,\"use_energy\":3,\"is_new\":0,\"field\":0,\"drop1_acquired\":null}]}],"
					+ "\"executing_mission\":false,\"information\":[]}");
				// The user index is fetched first so that the user data is loaded before the bar
				// and the manager start.
				Evmelio.Manager.ApiManager.StartRequest<Evmelio.Api.User.Index> ();
				Host.RunUntilIdle (300);
				new GameObject ("_AppMain").AddComponent<StubFlgScript> ().isStub = false;
				UpperBarJSON bar = UpperBar ();

				var holder = new GameObject ("TitleSelectManager");
				// Kept inactive until all of its prefabs are assigned, so the manager wakes only
				// once the setup is complete.
				holder.SetActive (false);
				var manager = (TitleSelectManager)holder.AddComponent (managerType);
				manager.UIRoot = new GameObject ("UI Root").transform;
				manager.m_TitleBriefingRoot = new GameObject ("TitleBriefingRoot").transform;
				manager.m_TitleSelectJSONPrefab = Prefab ("TitleSelectJsonPrefab", json);
				manager.TitleSelectPrefab = Prefab ("TitleSelect");
				manager.ButtonPrefab = Prefab ("Button", typeof (UIButton), typeof (TweenPosition));
				Child (manager.ButtonPrefab, "Label_title", typeof (UILabel));
				manager.ButtonRaidPrefab = Prefab ("ButtonRaid", typeof (UIButton), typeof (TweenPosition));
				// Both button prefabs get their position tween disabled before the copies are
				// made.
				manager.ButtonPrefab.GetComponent<TweenPosition> ().enabled = manager.ButtonRaidPrefab.GetComponent<TweenPosition> ().enabled = false;
				holder.SetActive (true);
				Host.RunUntilIdle (300);

				// Only the non-tutorial screen asks the server for the title list. The tutorial
				// one makes no request to that path.
				Assert.Equal (json == typeof (TitleSelectJSON), server.Requests.Exists (r => r.Key == "/api/mission/title/index/"));
				TitleSelectJSON titles = GameObject.Find ("TitleSelectJsonPrefab(Clone)").GetComponent<TitleSelectJSON> ();
				Assert.True (titles.IsEnd ());
				Assert.Equal (title, titles.m_response.mission_info [0].name);
				// The one title holds one stage.
				Assert.Equal (new [] { 1 }, titles.stage_info_list_Count);
				// The tutorial bar shows its own name rather than Amuro from the response.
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
			// The first call only records the counts and reports no update.
			Assert.False (bar.IsUpdateMission (before, title));
			Assert.Equal (updated, bar.IsUpdateMission (now, title));
		}

		// A stage button as the mission list's prefab holds it (the raid one with its BP, time and boss icons).
		static GameObject MissionButton (Type script)
		{
			GameObject button = Prefab (script.Name, typeof (UISprite), typeof (UIButton), typeof (TweenPosition));
			foreach (string mark in new [] { "ground", "space", "collect_root" }) Child (button, mark);
			// The button holds eight collect item sprites under collect_root.
			for (int i = 0; i < 8; i++) Child (button, "collect_root/item" + i, typeof (UISprite));
			Child (button, "NEW", typeof (UISprite), typeof (TweenAlpha));
			foreach (string label in new [] { "Label_title", "MissionLevel", "Label_+15", "Label_-15", "Label_ep" }) Child (button, label, typeof (UILabel));
			// The as-cast is null for the plain button script, so the raid setup below runs only
			// for the raid variant.
			var raid = Wire ((MissionButtonScript)button.AddComponent (script)) as MissionRaidButtonScript;
			if (raid != null) {
				// Wire made goRaidIconGroup a bare child; the grid that lays out the raid icons is
				// added here.
				raid.goRaidIconGroup.AddComponent<UIGrid> ();
				raid.pfRaidIconView = Prefab ("RaidIcon", typeof (UITexture), typeof (Evmelio.View.RaidIconView));
				// Wire first gives uiTexture a child texture. It is then pointed at the prefab
				// root's own texture.
				Wire (raid.pfRaidIconView.GetComponent<Evmelio.View.RaidIconView> ()).uiTexture = raid.pfRaidIconView.GetComponent<UITexture> ();
			}
			return button;
		}

		// The title select screen as its prefab holds it: the title carousel, the stage list, the unit pictures.
		internal static GameObject TitleSelectScreen ()
		{
			GameObject screen = Prefab ("TitleSelect");
			var script = Child (screen, "Camera/TitleSelectScript", typeof (TitleSceneScript)).GetComponent<TitleSceneScript> ();
			script.titleScrollView = Child (screen, "Camera/Titles", typeof (UIPanel), typeof (UIScrollView), typeof (SpringPanel)).GetComponent<UIScrollView> ();
			script.titleVeiwGrid = Child (screen, "Camera/Titles/Grid", typeof (UIGrid), typeof (UICenterOnChild)).GetComponent<UIGrid> ();
			script.missionScrollView = Child (screen, "Camera/select_mission_all/mission_select/Scroll View", typeof (UIPanel), typeof (UIScrollView)).GetComponent<UIScrollView> ();
			script.missionButtonGrid = Child (screen, "Camera/select_mission_all/mission_select/Scroll View/Grid", typeof (UIGrid));
			script.missionScrollBar = Child (screen, "Camera/Bar", typeof (UIScrollBar)).GetComponent<UIScrollBar> ();
			Child (screen, "Camera/Bar/Foreground", typeof (UISprite));
			script.titleButtonPrefab = Prefab ("TitleButton", typeof (UIButton), typeof (UITexture), typeof (BoxCollider));
			foreach (string arrow in new [] { "left_arrow", "Right_arrow" }) Child (screen, "Camera/story_select/" + arrow);
			script.missionButtonPrefab = MissionButton (typeof (MissionButtonScript));
			script.missionRaidButtonPrefab = MissionButton (typeof (MissionRaidButtonScript));
			script.TitleTexture = Child (screen, "Camera/Logo", typeof (UITexture));
			// Fills ten entries of MSTexture, one per child, each with a texture.
			for (int i = 0; i < 10; i++) script.MSTexture [i] = Child (screen, "Camera/MS" + i, typeof (UITexture));
			return screen;
		}

		internal static string Stage (int id, string raid = "")
		{
			// The raid text is appended raw inside the object, so a non-empty value must begin
			// with a comma.
			return "{\"stage_id\":" + id + ",\"stage_name\":\"S" + id + "\",\"mission_level\":1,\"gain_exp\":3,\"use_energy\":3,\"is_new\":0,\"field\":0,\"drop1_acquired\":null" + raid + "}";
		}

		// The title list as the server gives it, opened on the title select screen by its manager.
		internal static TitleSelectManager TitleSelect (FakeServer server, string missions)
		{
			TitleSceneScript.Reset ();
			LoadingPopup ();
			// Both domains point at the fake server, so title data and assets are both served by
			// it.
			FenvaTo.GameConfig.ServerDomain = FenvaTo.GameConfig.AssetBundleDomain = server.Url;
			server.On ("/api/mission/title/index/", "{\"nonce\":\"n\",\"error\":{\"error_code\":0,\"error_message\":\"\"}," + User + ",\"missions\":[" + missions + "],\"executing_mission\":false,\"information\":[]}");
			new GameObject ("_AppMain").AddComponent<StubFlgScript> ().isStub = false;
			UpperBar ();
			var holder = new GameObject ("TitleSelectManager");
			holder.SetActive (false);
			var manager = holder.AddComponent<TitleSelectManager> ();
			manager.UIRoot = new GameObject ("UI Root").transform;
			manager.m_TitleBriefingRoot = new GameObject ("TitleBriefingRoot").transform;
			manager.m_TitleSelectJSONPrefab = Prefab ("TitleSelectJsonPrefab", typeof (TitleSelectJSON));
			manager.TitleSelectPrefab = TitleSelectScreen ();
			manager.ButtonPrefab = MissionButton (typeof (MissionButtonScript));
			manager.ButtonRaidPrefab = MissionButton (typeof (MissionRaidButtonScript));
			manager.BriefingPrefab = Prefab ("Briefing");
			holder.SetActive (true);
			Host.RunUntilIdle (300);
			return manager;
		}

		internal static string Title (int id, string stages, int raid = 0)
		{
			// With raid left at 0, is_raid is 0 and the title is a plain one.
			return "{\"symbol\":\"t" + id + "\",\"title_id\":" + id + ",\"name\":\"T" + id + "\",\"title_bg\":\"bg\",\"title_logo\":\"logo\",\"event_prefix\":null,\"recent_stage_id\":1,\"is_raid\":" + raid + ",\"stages\":[" + stages + "]}";
		}

		// An event page's link names a title: the list opens on it, and it is kept as the chosen title for the next visit.
		[Fact]
		public void TitleListOpensOnTheLinkedTitleAndKeepsItChosen ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				// The link names title_id 5, which is the second title in the list below.
				BattleTransitionManager._event_title = "unity:MissionTitle{\"title_id\":5}";
				TitleSelect (server, Title (4, Stage (1)) + "," + Title (5, Stage (1) + "," + Stage (2)));

				GameObject screen = GameObject.Find ("TitleSelect(Clone)");
				Assert.Equal (new [] { false, true }, new [] { 0, 1 }.Select (i => screen.transform.Find ("Camera/MS" + i).gameObject.activeSelf));
				// Title 5 has two stages, so the grid holds two stage buttons.
				Assert.Equal (2, screen.transform.Find ("Camera/select_mission_all/mission_select/Scroll View/Grid").childCount);
				// m_SelectTitle is the list index 1 of title 5, while m_current_title_id keeps the
				// id itself, 5.
				Assert.Equal (1, UpperBarJSON.GetInstance ().m_SelectTitle);
				Assert.Equal (5, TitleSceneScript.m_current_title_id);
			}
		}
	}
}
