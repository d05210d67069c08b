/*
 * Exercises the dock screens against a FakeServer. Start resets the host, clears the ApiManager
 * URL cache and points GameConfig.ServerDomain at a new server. Each test then registers canned
 * JSON answers, seeds DockResponseManager's static unit, pilot, user and party data, and builds
 * only the objects and child paths a screen finds by name or tag. After frames are pumped, Input
 * decodes the input= form field of the last matching request so the test can check what was sent.
 * The cached data and label texts show what was kept, and NoErrors checks the errors and
 * exceptions Unity logged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FenvaTo;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class DockTests
	{
		static readonly List<string> Errors = new List<string> ();

		static DockTests ()
		{
			// Both LogType.Error and LogType.Exception are recorded, so a screen that only logs an
			// error still fails NoErrors; the static constructor adds this handler once for the
			// class.
			Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Exception || type == LogType.Error) Errors.Add (text + stack); };
		}

		/// <summary>
		/// The failure message joins every captured text with its stack trace, so the failing test
		/// shows what was logged.
		/// </summary>
		static void NoErrors () { Assert.True (Errors.Count == 0, string.Join ("\n", Errors)); }

		/// <summary>
		/// Unlike the Chronicle tests' Start, this loads no scene; tests that need one call
		/// SceneManager.LoadScene themselves. The caller disposes the returned server.
		/// </summary>
		static FakeServer Start ()
		{
			Host.Reset ();
			Errors.Clear ();
			// ApiManager keeps each API's URL from its first call; each test has its own server.
			((IDictionary)typeof (Evmelio.Manager.ApiManager).GetField ("_ApiUrlDic", BindingFlags.Static | BindingFlags.NonPublic).GetValue (null)).Clear ();
			var server = new FakeServer ();
			GameConfig.ServerDomain = server.Url;
			Wire.LoadingPopup ();
			return server;
		}

		/// <summary>The object at path under root (made if missing, as the prefab holds it), with T.</summary>
		static T Add<T> (GameObject root, string path) where T : Component
		{
			Transform t = root.transform;
			// Each slash-separated name is looked up among the current object's children and made
			// and parented when absent, so Add(root, "A/B") on a bare root creates A and then B
			// under it.
			foreach (string name in path.Split ('/')) {
				Transform c = t.Find (name);
				if (c == null) (c = new GameObject (name).transform).SetParent (t);
				t = c;
			}
			// An existing T is reused, so asking twice for the same path returns the same
			// component.
			return t.GetComponent<T> () ?? t.gameObject.AddComponent<T> ();
		}

		static Dictionary<string, object> Unit (long id)
		{
			// Ids are longs to match the integers the screens read from MiniJSON data. unit_id is
			// 100 + id and sale_price 1000 * id, so Unit(7) has unit_id 107 and sale_price 7000.
			return new Dictionary<string, object> { { "user_unit_id", id }, { "unit_id", 100 + id }, { "ms_name", "Zaku" }, { "level", 5L }, { "max_level", 40L }, { "ms_type", 1L }, { "rarity", 3L }, { "sale_price", 1000L * id } };
		}

		static Dictionary<string, object> Input (FakeServer server, string path)
		{
			// Last throws if no request path ends with path, and First throws if the body has no
			// input= field.
			string body = server.Requests.Last (r => r.Key.EndsWith (path)).Value;
			// Substring(6) drops the "input=" prefix. '+' becomes a space before percent-decoding,
			// so an encoded %2B still comes out as a plus.
			string input = Uri.UnescapeDataString (body.Split ('&').First (p => p.StartsWith ("input=")).Substring (6).Replace ('+', ' '));
			// MiniJSON returns integers as long, arrays as List<object> and objects as
			// Dictionary<string, object>, which is why the asserts compare with 7L and cast to
			// IList or IDictionary.
			return (Dictionary<string, object>)MiniJSON.Json.Deserialize (input);
		}

		[Fact]
		public void LimitBreakResultSendsTheItemsAndKeepsTheNewCap ()
		{
			using (FakeServer server = Start ()) {
				server.On ("/api/unit/useLimitBreakItem", "{\"error\":{\"error_code\":0,\"error_message\":\"\"},\"unit\":{\"user_unit_id\":7,\"unit_id\":100,\"level\":40,\"max_level\":50,\"exp\":30,\"limitover_part\":2,\"ms_name\":\"Zaku\",\"movement\":\"3\",\"skills\":[]}}");
				// The cached unit 7 starts at cap 40 and limitover_part 1; the answer brings 50
				// and 2, which the asserts expect in this record afterwards.
				DockResponseManager.units = new List<object> { new Dictionary<string, object> { { "user_unit_id", 7L }, { "max_level", 40L }, { "limitover_part", 1L } } };
				var save = DockItemLimitBreakSaveValue.instance = new DockItemLimitBreakSaveValue { isMS = true, memory_user_unit_id = 7, OriginalMaxLevel = 40, memory_break_point = 1 };
				save.item_list.Add (new Dictionary<string, int> { { "item_id", 3 }, { "item_num", 2 } });
				// Both item lists hold item 3 twice; the request's item_list[0].item_num is
				// expected to be 2.
				save.item_list_now.Add (new Dictionary<string, int> { { "item_id", 3 }, { "item_num", 2 } });

				var screen = Wire.Make<DockItemLimitBreakResultManager> ();
				Host.RunUntilIdle (300);

				NoErrors ();
				var input = Input (server, "/api/unit/useLimitBreakItem");
				Assert.Equal ("unit", input ["type"]);
				Assert.Equal (7L, input ["user_unit_id"]);
				Assert.Equal (2L, ((IDictionary)((IList)input ["item_list"]) [0]) ["item_num"]);
				Assert.False (screen.continueButton.isEnabled);
				var unit = (IDictionary)DockResponseManager.units [0];
				// Compared as text, so the assert does not depend on the numeric type the stored
				// value has.
				Assert.Equal ("50", unit ["max_level"].ToString ());
				Assert.Equal ("2", unit ["limitover_part"].ToString ());
				// The old cap 40 is OriginalMaxLevel from the save value and the new 50 comes from
				// the answer; it is wrapped in an NGUI color tag and closed with [-].
				Assert.Equal ("レベル上限40->[00FFFFFF]50[-]", Wire.Get<UILabel> (screen, "levelUpTextLabel").text);
			}
		}
	
		[Fact]
		public void LimitBreakResultKeepsASpecialSkillListedBeforeANormalOneInItsOwnPanel ()
		{
			using (FakeServer server = Start ()) {
				server.On ("/api/unit/useLimitBreakItem", "{\"error\":{\"error_code\":0,\"error_message\":\"\"},\"unit\":{\"user_unit_id\":7,\"unit_id\":100,\"max_level\":50,\"ms_name\":\"Zaku\",\"movement\":\"3\",\"max_skill\":3,\"awake_count\":2," +
					"\"skills\":[{\"skill_type\":2,\"name\":\"Boost\",\"level\":1,\"exp\":0},{\"skill_type\":0,\"name\":\"Slash\",\"level\":1,\"exp\":0}]}}");
				DockResponseManager.units = new List<object> { new Dictionary<string, object> { { "user_unit_id", 7L } } };
				var save = DockItemLimitBreakSaveValue.instance = new DockItemLimitBreakSaveValue { isMS = true, memory_user_unit_id = 7, OriginalMaxLevel = 40 };
				save.item_list.Add (new Dictionary<string, int> { { "item_id", 3 }, { "item_num", 1 } });
				var screen = Wire.Make<DockItemLimitBreakResultManager> ();
				// The status window's panel list is taken from the screen's private _skillPanel
				// array, so the labels read below are the ones the screen fills.
				screen.statusWindow.skillPanels = Wire.Get<SkillPanel[]> (screen, "_skillPanel").ToList ();
				Host.RunUntilIdle (300);

				NoErrors ();
				// Slash fills the first panel and the second shows "-", while Boost goes to the
				// third although the server listed it first.
				Assert.Equal (new [] { "Slash Lv1", "-", "Boost Lv1" }, screen.statusWindow.skillPanels.Take (3).Select (p => p.skillLabel.text));
			}
		}
	
		[Fact]
		public void MultiSaleSendsTheChosenUnitsAndDropsThemFromTheList ()
		{
			using (FakeServer server = Start ()) {
				server.On ("/api/unit/sell", "{\"error\":{\"error_code\":0,\"error_message\":\"\"},\"sell_result\":{\"sale_price\":16000},\"user\":{\"yeen\":28000}}");
				// No unit list is cached, so the screen (standing alone) builds no list of its own.
				DockResponseManager.needToGetUnitsData = true;
				// Units 7, 8 and 9 sell for 7000, 8000 and 9000 by Unit's formula.
				DockResponseManager.units = new List<object> { Unit (7), Unit (8), Unit (9) };
				// Funds start at 12000; the answer's 28000 is 12000 plus the 16000 sale.
				DockResponseManager.user = new Dictionary<string, object> { { "yeen", 12000L } };
				Add<UILabel> (new GameObject ("DesitionBtn", typeof (UIButton)), "Label");
				Add<Transform> (new GameObject ("ChkScrollView"), "Grid");
				new GameObject ("DockImageManager").AddComponent<DockImage> ();
				var sale = Wire.Make<DockSaleSceneManager> ("upperbarJson", null, "commonMenuManager", null);
				sale.name = "DockSaleSceneScript";
				// Choosing units 9 and 7 gives 9000 + 7000 = 16000, which matches total_price and
				// the answer's sale_price.
				sale.sort_objs.AddRange (new [] { "9", "7" });
				sale.total_price = 16000;
				var icon = new GameObject ("Icon");
				icon.AddComponent<BoxCollider> ();
				// The icon prefab gets the sprite and label children the popup fills for each
				// chosen unit.
				foreach (string part in new [] { "MatchInfo", "Type", "Rarity", "lamp" }) Add<UISprite> (icon, part);
				Add<UILabel> (icon, "LvLabel");
				var result = new GameObject ("Result");
				Add<UILabel> (result, "Popup/Container/Body/CheckText");
				var popup = Wire.Make<DockMultiMSSellPopupManager> ("msIconPrefab", icon, "SellChkPopPrefab", result,
					"buttonCancel", new GameObject ("Cancel", typeof (UIButton)), "buttonDesition", new GameObject ("Desition", typeof (UIButton)));
				UILabel check = Add<UILabel> (popup.gameObject, "Container/Body/CheckText");
				Add<UILabel> (popup.gameObject, "Container/Body/CheckText2");
				Host.RunUntilIdle (300);
				NoErrors ();
				// The count 2 comes from sort_objs and 16,000 from total_price, shown with a
				// thousands separator.
				Assert.Equal ("選択したMS 2 機を売却して、\n16,000資金獲得します。\nよろしいですか？", check.text);

				popup.OnPressedDesitionBtn ();
				Host.RunUntilIdle (300);

				NoErrors ();
				// The request is expected to list 7 then 9, although sort_objs holds 9 first.
				Assert.Equal (new object[] { 7L, 9L }, (IEnumerable<object>)Input (server, "/api/unit/sell") ["sell_targets"]);
				Assert.Equal (new [] { 8L }, DockResponseManager.units.Cast<IDictionary> ().Select (u => (long)u ["user_unit_id"]));
				// Unity names an instantiated copy with a "(Clone)" suffix; this finds the result
				// popup made from the Result prefab.
				Assert.Equal ("16,000で売却しました。\n資金 28,000", UnityEngine.Object.FindObjectsOfType<UILabel> ().Single (l => l.transform.root.name == "Result(Clone)").text);
			}
		}
	
		static string Party (int attackPower, int defensePower)
		{
			// Starts with a comma and closes the party object, so it is appended directly after a
			// power value.
			const string units = ",\"leader_unit\":0,\"units\":{\"forward\":[],\"back\":[]}}";
			// Party(1200, 800) yields
			// "party":[{"party_type":"attack","power":1200,"leader_unit":0,"units":{...}},{"party_type":"defense","power":800,...}].
			return "\"party\":[{\"party_type\":\"attack\",\"power\":" + attackPower + units + ",{\"party_type\":\"defense\",\"power\":" + defensePower + units + "]";
		}

		[Fact]
		public void PvpPartyStartsAtTheEnergyMaximumAndAsksTheServerForAPartyUnderANewCost ()
		{
			using (FakeServer server = Start ()) {
				// Left open: each answer appends Party(...) and the closing brace.
				const string ok = "{\"error\":{\"error_code\":0,\"error_message\":\"\"},\"units\":[],\"pilots\":[],";
				server.On ("/api/dock/party/all", ok + Party (1200, 800) + "}");
				server.On ("/api/dock/party/attack", ok + Party (900, 0) + "}");
				DockResponseManager.needToGetUnitsData = true;
				// attack_energy_max 50 is the cost the screen is expected to show before any
				// change.
				Evmelio.Manager.ApiManager.SetResponse (new Evmelio.Api.User.Index { user = new Evmelio.Api.Common.GameUser { attack_energy_max = 50, defense_energy_max = 30 } });
				Add<UILabel> (new GameObject ("PageTitle"), "Title");
				new GameObject ("ListManager", typeof (IconManager), typeof (SortManager));
				new GameObject ("UnitScrollView", typeof (UIDraggablePanel2));
				foreach (string tag in new [] { "LabelSort", "LabelInfo" }) new GameObject (tag, typeof (UILabel)).tag = tag;
				var grid = Add<UICenterOnChild> (new GameObject ("UpperScrollView", typeof (UIScrollView)), "Grid");
				foreach (string party in new [] { "AttackParty/UpGrid", "AttackParty/DownGrid", "DefenceParty/UpGrid", "DefenceParty/DownGrid" }) Add<UIGrid> (grid.gameObject, party);
				UILabel attackSum = new GameObject ("AttackSum", typeof (UILabel)).GetComponent<UILabel> ();
				new GameObject ("DefenceSum", typeof (UILabel));
				UILabel cost = Add<UILabel> (new GameObject ("SettingPower"), "Label");
				var screen = Wire.Make<DockPartySettingScriptV2> ("upperbarJson", null, "commonMenuManager", null, "UpperScrollViewGrid", grid,
					"AttackParty", GameObject.Find ("AttackParty"), "DefenceParty", GameObject.Find ("DefenceParty"));
				// The attack party is centered; the cost requests below are answered only on
				// /api/dock/party/attack.
				grid.CenterOn (GameObject.Find ("AttackParty").transform);
				Host.RunUntilIdle (300);
				NoErrors ();
				// 1200 is the attack power from the /party/all answer.
				Assert.Equal ("1200", attackSum.text);
				Assert.Equal ("50", cost.text);

				// The new cost 40 is answered with attack power 900, which is expected in the sum
				// label, the cost label and the cached party_attack record.
				screen.GetPartyInfoWithCost ("40");
				Host.RunUntilIdle (300);

				NoErrors ();
				Assert.Equal ("900", attackSum.text);
				Assert.Equal ("40", cost.text);
				Assert.Equal ("900", ((IDictionary)DockResponseManager.party_attack [0]) ["power"].ToString ());

				// A cost the server rejects shows its error and keeps the last accepted cost.
				ErrorTests.ErrorPopupPrefab ();
				Wire.LoadingPopup ();
				// From here the attack route answers error 101, so the cost 30 request fails.
				server.On ("/api/dock/party/attack", "{\"error\":{\"error_code\":101,\"error_message\":\"cost\"}}");
				screen.GetPartyInfoWithCost ("30");
				Host.RunUntilIdle (300);
				screen.PartyCostSetting ();

				NoErrors ();
				Assert.Contains (UnityEngine.Object.FindObjectsOfType<ErrorPopup> (), p => p.IsShowing);
				// The cost label still holds 40, the last cost the server accepted, and not the
				// rejected 30.
				Assert.Equal ("40", cost.text);
			}
		}
	
		[Fact]
		public void TournamentDropIconTakesThePilotOffThroughTheTournamentEmbark ()
		{
			using (FakeServer server = Start ()) {
				// The answer clears the link on both sides: unit 7's pilot_id and pilot 21's ms_id
				// become 0.
				server.On ("/api/unit/tournament_embark", "{\"error\":{\"error_code\":0,\"error_message\":\"\"},\"unit\":{\"user_unit_id\":7,\"pilot_id\":0},\"pilot\":{\"user_unit_id\":21,\"ms_id\":0}}");
				UnityEngine.SceneManagement.SceneManager.LoadScene ("DockTournamentPilotSelect");
				Host.RunFrame ();
				DockResponseManager.needToGetUnitsData = true;
				DockResponseManager.units = new List<object> ();
				var list = Wire.Make<DockTournamentPilotSelectSceneManager> ("upperbarJson", null, "commonMenuManager", null);
				list.name = "DockPilotSelectSceneScript";
				list.user_unit_id = "7";
				Add<Transform> (new GameObject ("Body"), "StatusWindow/MSFrame");
				var result = new GameObject ("Result");
				Add<UILabel> (result, "Popup/Container/Body/CheckText");
				var icon = Wire.Make<DockDropIconScript> ("dropCheckPrefab", Wire.Make<DropCheckManager> ("rusultPopPrefab", result).gameObject);
				// The tournament path is carried to the check copy that the press creates, and
				// Single below uses it to pick that copy.
				icon.apiEmbarkPath = "/tournament_embark";
				icon.OnPressedDropIcon ();
				Host.RunUntilIdle (300);
				// Seeded after the press, so at the decision unit 7 carries pilot 21 and pilot 21
				// sits on unit 7; the answer's zeros then show as a change.
				DockResponseManager.units = new List<object> { new Dictionary<string, object> { { "user_unit_id", 7L }, { "pilot_id", 21L } } };
				DockResponseManager.pilots = new List<object> { new Dictionary<string, object> { { "user_unit_id", 21L }, { "ms_id", 7L } } };
				// Two DropCheckManager objects exist, the one made as the prefab and the copy made
				// by the press. Single requires exactly one of them to carry the tournament path.
				UnityEngine.Object.FindObjectsOfType<DropCheckManager> ().Single (d => d.apiEmbarkPath == "/tournament_embark").OnPressedDesitionBtn ();
				Host.RunUntilIdle (300);

				NoErrors ();
				var input = Input (server, "/api/unit/tournament_embark");
				// execute true with pilot_user_unit_id 0 asks to take the pilot off unit 7.
				Assert.Equal (new object[] { true, 7L, 0L }, new [] { input ["execute"], input ["user_unit_id"], input ["pilot_user_unit_id"] });
				Assert.Equal (0L, ((IDictionary)DockResponseManager.units [0]) ["pilot_id"]);
				Assert.Equal ("パイロットを降ろしました。", UnityEngine.Object.FindObjectsOfType<UILabel> ().Single (l => l.transform.root.name == "Result(Clone)").text);
			}
		}
	
		// With the match filter saved, the tournament's pilot list keeps the pilots that suit the chosen unit well.
		[Fact]
		public void TournamentPilotMatchFilterKeepsThePilotsThatSuitTheChosenUnit ()
		{
			using (FakeServer server = Start ()) {
				UnityEngine.SceneManagement.SceneManager.LoadScene ("DockTournamentPilotSelect");
				Host.RunFrame ();
				var list = Wire.Make<DockTournamentPilotSelectSceneManager> ("upperbarJson", null, "commonMenuManager", null);
				list.name = "DockPilotSelectSceneScript";
				list.ms_unit_id = "7";
				// The filter settings are saved to PlayerPrefs before the icon manager reads them
				// in the call below.
				PlayerPrefs.SetInt ("DockTournamentPilotSelectms_tab", 1);
				PlayerPrefs.SetString ("DockTournamentPilotSelectPilotSortinfo1", "99");
				// Both pilots list a match for ms 7, which is the chosen ms_unit_id; pilot 21's
				// match is 3 and pilot 22's is 1.
				DockResponseManager.pilots = new List<long> { 21L, 22L }.Select (id => (object)new Dictionary<string, object> { { "user_unit_id", id }, { "attack", 1L },
					{ "pilot_matches", new List<object> { new Dictionary<string, object> { { "ms_id", 7L }, { "match", id == 21L ? 3L : 1L } } } } }).ToList ();

				// Only pilot 21, the one with match 3, passes the filter.
				Assert.Equal (new object[] { 21L }, new GameObject ("Icons").AddComponent<IconManager> ().GetUnitSortData ().Select (p => p ["user_unit_id"]));
			}
		}

		[Fact]
		public void DetailPopupSendsAMovedPriorityAndReloadsThePartyScreen ()
		{
			using (FakeServer server = Start ()) {
				server.On ("/api/unit/priority", "{\"error\":{\"error_code\":0,\"error_message\":\"\"}}");
				UnityEngine.SceneManagement.SceneManager.LoadScene ("DockPartySetting");
				var unit = Unit (7);
				// Every listed field starts at 2, so both priorities are 2 before the popup is
				// used.
				foreach (string key in new [] { "attack_priority", "defense_priority", "pilot_id", "exp", "limitover_part", "attack", "pilot_attack", "defense", "pilot_defense", "field_type", "pilot_cost", "total_cost", "movement" }) unit [key] = 2L;
				// The pilot fields are then set back to 0, so the unit has no pilot.
				unit ["pilot_id"] = unit ["pilot_attack"] = unit ["pilot_defense"] = unit ["pilot_cost"] = 0L;
				unit ["skills"] = new List<object> ();
				DockResponseManager.units = new List<object> { unit };
				DockResponseManager.pilots = new List<object> ();
				// The popup shows the unit whose id is saved under this key, here unit 7.
				PlayerPrefs.SetString ("dock_user_unit_id", "7");
				new GameObject ("DockImageManager").AddComponent<DockImage> ();
				var popup = Wire.Make<DockDetailPopupScriptV2> ();
				// Prefab references are assets, not live objects.
				foreach (FieldInfo f in popup.GetType ().GetFields ()) if (f.Name.EndsWith ("Prefab") && f.GetValue (popup) is Component c) c.gameObject.SetActive (false);
				Host.RunUntilIdle (300);
				// The slider is set to 5/9, and the request is expected to carry attack priority
				// 5, while defense stays at 2.
				popup.attackSlider.value = 5 / 9f;
				popup.OnChangedAttackNumber ();
				popup.OnChangedDefenseNumber ();
				popup.OnPressedPartyDetailClose ();
				Host.RunUntilIdle (300);

				NoErrors ();
				var input = Input (server, "/api/unit/priority");
				Assert.Equal (new object[] { 7L, 5L, 2L }, new [] { input ["user_unit_id"], input ["attack_priority"], input ["defense_priority"] });
				Assert.Equal (new object[] { 5L, 2L }, new [] { unit ["attack_priority"], unit ["defense_priority"] });
				// The first entry is the test's own LoadScene above and the second is the reload
				// when the popup closes.
				Assert.Equal (new [] { "DockPartySetting", "DockPartySetting" }, Host.ScenesRequested);
			}
		}
	
		[Fact]
		public void RemodelingResultFitsThePartAndKeepsTheNewStats ()
		{
			using (FakeServer server = Start ()) {
				server.On ("/api/unit/useRemodelingParts", "{\"error\":{\"error_code\":0,\"error_message\":\"\"},\"unit\":{\"user_unit_id\":7,\"unit_id\":107,\"ms_name\":\"Zaku\",\"movement\":\"3\"," +
					"\"before_attack\":100,\"ms_attack\":120,\"attack\":100,\"before_defense\":80,\"ms_defense\":80,\"defense\":80,\"before_cost\":10,\"ms_cost\":12,\"total_cost\":10,\"skills\":[],\"remodeling_parts\":[{\"type\":2,\"item_id\":5,\"name\":\"Armor\",\"explain\":\"\"}]}}");
				var unit = Unit (7);
				unit ["pilot_attack"] = unit ["pilot_defense"] = unit ["pilot_cost"] = 0L;
				DockResponseManager.units = new List<object> { unit };
				// The save value names unit 7 and part type 2, item 5, which the request is
				// expected to carry.
				DockRemodelingSaveValue.instance = new DockRemodelingSaveValue { memory_user_unit_id = 7, item_type = 2, item_id = 5 };
				var screen = Wire.Make<DockRemodelingResultManager> ("commonMenuManager", null, "statusWindow", Wire.Make<DockRemodelingParts> ());
				Host.RunUntilIdle (300);

				NoErrors ();
				var input = Input (server, "/api/unit/useRemodelingParts");
				Assert.Equal (new object[] { 7L, 2L, 5L }, new [] { input ["user_unit_id"], input ["type"], input ["item_id"] });
				// 100 is the answer's before_attack and 120 its ms_attack.
				Assert.StartsWith ("攻撃力　100⇒[00FFFFFF]120", Wire.Get<UILabel> (screen, "levelUpTextLabel").text);
				// The cached attack becomes ms_attack 120, not the answer's attack value 100.
				Assert.Equal ("120", unit ["attack"].ToString ());
				Assert.Equal ("Armor", ((IDictionary)((IList)unit ["remodeling_parts"]) [0]) ["name"]);
			}
		}
	
		[Fact]
		public void MixAsksForAPreviewOfTheBaseWithTheTappedMaterialAndOpensTheConfirmation ()
		{
			using (FakeServer server = Start ()) {
				server.On ("/api/unit/mix_ms", "{\"error\":{\"error_code\":0,\"error_message\":\"\"},\"unit\":{\"user_unit_id\":7,\"level\":9},\"yeen_cost\":500}");
				DockResponseManager.needToGetUnitsData = true;
				var confirmPopup = new GameObject ("MixCheckPop");
				// The Popup child carries MixCheckPopScript and starts inactive.
				Add<MixCheckPopScript> (confirmPopup, "Popup").gameObject.SetActive (false);
				var mix = Wire.Make<DockMSMixSceneManager> ("upperbarJson", null, "commonMenuManager", null, "MixCheckPopPrefab", confirmPopup);
				mix.user_unit_id = "7";
				mix.confirm = "確認";
				var material = Wire.Make<DockUnitIcon> ();
				material.block.SetActive (false);
				material.userUnitId = "9";
				PlayerPrefs.SetString ("dock_user_unit_id", "9");
				// OnClickIconButton is private, so it is reached through reflection with the
				// tapped icon's object as its argument.
				mix.GetType ().GetMethod ("OnClickIconButton", BindingFlags.Instance | BindingFlags.NonPublic).Invoke (mix, new object[] { material.gameObject });
				Host.RunUntilIdle (300);

				NoErrors ();
				var input = Input (server, "/api/unit/mix_ms");
				// execute false makes this a preview request; the ids are sent as strings because
				// the screen holds them as strings.
				Assert.Equal (new object[] { false, "7", "9" }, new [] { input ["execute"], input ["base_user_unit_id"], input ["material_user_unit_id"] });
				Assert.Equal (500L, mix.yeen_cost);
				// The preview unit takes level 9 from the answer.
				Assert.Equal ("9", mix.dumy_unit ["level"].ToString ());
				Assert.Equal ("確認", mix.pageTitle.text);
			}
		}
	
		[Fact]
		public void APortraitWhoseDownloadFailedLoadsWhenAskedForAgain ()
		{
			using (FakeServer server = Start ()) {
				GameConfig.AssetBundleDomain = server.Url;
				var texture = new Texture2D (4, 4);
				Resources.Supplied ["mypage_107.png.unity3d"] = texture;
				var images = new GameObject ("DockImageManager").AddComponent<DockImage> ();
				UITexture ms = Add<UITexture> (new GameObject ("MSFrame"), "MS");
				// No route for the bundle is registered yet, so this first download fails.
				images.LoadMSTextures ("107", ms);
				Host.RunUntilIdle (300);
				// Registered only after the failed attempt, so only a second request can succeed.
				server.On ("/mypage_107.png.unity3d", "bundle");

				images.LoadMSTextures ("107", ms);
				Host.RunUntilIdle (300);

				// Assert.Same requires the very texture mapped to the bundle name, not a copy.
				Assert.Same (texture, ms.mainTexture);
			}
		}

		[Fact]
		public void UnitHistoryErrorWithoutAMessageHidesTheHistoryButton ()
		{
			using (FakeServer server = Start ()) {
				// Error 101 comes with an empty message.
				server.On ("/api/unit/text/107", "{\"error\":{\"error_code\":101,\"error_message\":\"\"}}");
				var container = new GameObject ("Container") { tag = "MSDetailContainer" };
				UIButton history = Add<UIButton> (container, "StatusWindow/History");
				var popup = Wire.Make<DockMSDetailPopupScriptV2> ("dockState130Controller", null, "historyPrefab", null);
				// HistorySet is private and is called through reflection for unit 107, matching
				// the /api/unit/text/107 route.
				popup.GetType ().GetMethod ("HistorySet", BindingFlags.Instance | BindingFlags.NonPublic).Invoke (popup, new object[] { "107" });
				Host.RunUntilIdle (300);

				NoErrors ();
				Assert.False (history.gameObject.activeSelf);
			}
		}

		[Fact]
		public void TakingThePilotOffAlsoDropsTheUnitsPartyBinding ()
		{
			// No server is used: everything below works on DockResponseManager's static data.
			Host.Reset ();
			var unit = Unit (7);
			unit ["pilot_id"] = 21L;
			var pilot = new Dictionary<string, object> { { "user_unit_id", 21L }, { "ms_id", 7L } };
			DockResponseManager.units = new List<object> { unit };
			DockResponseManager.pilots = new List<object> { pilot };
			// One party entry binds ms unit 7 to pilot 21, so the lookup below first finds pilot
			// 21.
			DockResponseManager.BuildActivePilotList (new List<object> { new Dictionary<string, object> { { "units", new List<object> { new Dictionary<string, object> { { "ms_unit_id", 7L }, { "pilot_unit_id", 21L } } } } } });
			Assert.Equal (21L, DockResponseManager.GetPilotIdByUnit (unit));

			DockResponseManager.GetOffPilot ("7");

			// Both sides are cleared: the unit's pilot_id and the pilot's ms_id become 0, and the
			// party binding no longer returns 21.
			Assert.Equal (new object[] { 0L, 0L }, new [] { unit ["pilot_id"], pilot ["ms_id"] });
			Assert.Equal (0L, DockResponseManager.GetPilotIdByUnit (unit));
		}

		// A viewer map change whose skybox arrives only on the fourth and last pass reports success.
		[Fact]
		public void MapChangeLoadedOnTheLastPassReportsSuccess ()
		{
			using (var server = Start ()) {
				GameConfig.AssetBundleDomain = server.Url;
				server.On ("3d_map_moon.unity3d", "bundle");
				server.On ("rendersetting_moon.unity3d", "bundle");
				// The render settings bundle resolves to the "light" text asset.
				Resources.Supplied ["rendersetting_moon.unity3d"] = Resources.Load ("light", typeof (TextAsset));
				var loader = Wire.Make<Evmelio.Controller.Common.MSViewLoadingController> ("cameraController", null);
				bool? loaded = null;
				loader.StartCoroutine (loader.ChangeMSViewMapData ("moon", ok => loaded = ok));
				// The server records requests from its own thread, so the count is read under its
				// lock. Three failed skybox requests mean the next pass is the fourth and last.
				Frames.Until (() => { lock (server.Requests) return server.Requests.Count (r => r.Key.EndsWith ("/skybox_moon.unity3d")) == 3; });
				// The skybox route is added only now, so only the last pass can load it.
				server.On ("skybox_moon.unity3d", "bundle");
				Frames.Until (() => loaded != null);

				Assert.True (loaded);
			}
		}

		// A viewer map change to the field already shown keeps its map under the map root.
		[Fact]
		public void MapChangeToTheShownFieldKeepsItsMap ()
		{
			using (var server = Start ()) {
				GameConfig.AssetBundleDomain = server.Url;
				// This single route serves every bundle request in this test.
				server.On (".unity3d", "bundle");
				Resources.Supplied ["rendersetting_moon.unity3d"] = Resources.Load ("light", typeof (TextAsset));
				var loader = Wire.Make<Evmelio.Controller.Common.MSViewLoadingController> ("cameraController", null);
				loader.StartCoroutine (loader.ChangeMSViewMapData ("moon"));
				Host.RunUntilIdle (300);
				loader.StartCoroutine (loader.ChangeMSViewMapData ("moon"));
				Host.RunUntilIdle (300);

				// Two changes to the same field leave exactly one map under mapRoot.
				Assert.Equal (1, Wire.Get<GameObject> (loader, "mapRoot").transform.childCount);
			}
		}
	}
}
