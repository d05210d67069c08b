/*
 * Tests the two login bonus screens against a FakeServer. Sheet builds the JSON of a bonus sheet
 * of a given number of days with one rare day and its own count; Box builds one week box with its
 * icon holder, hidden count label and hidden marks. The limited test builds
 * SpecialLoginBonusScript's boxes, today box and talk window by hand, while the daily test puts
 * the prefabs under their Resources paths in Resources.Supplied before adding
 * LoginBonusManagerScript. Both run frames until idle and assert on which boxes are rare, ticked
 * or hold the haro, on today's item, and on what the closing action does.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LoginBonusTests
	{
		static string Sheet (int days, int rareDay, int rareCount)
		{
			// Each day d from 1 to days is an item with id d and count 1, except rareDay, which
			// gets rareCount and highlight true; Sheet (14, 10, 5) gives fourteen entries with day
			// 10 at count 5.
			return string.Join (",", Enumerable.Range (1, days).Select (d => "{\"type\":\"item\",\"id\":" + d + ",\"count\":" + (d == rareDay ? rareCount : 1) + ",\"highlight\":" + (d == rareDay ? "true" : "false") + "}"));
		}

		// The boxes of a week as the limited bonus prefab holds them: a frame, an icon holder with its count and marks.
		static GameObject Box (GameObject group, string name)
		{
			// The count label and both marks start hidden, so the assertions only see what the
			// script turned on.
			GameObject box = TitleTests.Child (group, name, typeof (UISprite));
			TitleTests.Child (box, "IconHolder", typeof (UITexture));
			TitleTests.Child (box, "IconHolder/ItemCount", typeof (UILabel)).SetActive (false);
			foreach (string mark in new [] { "isRareFrame", "GotItemsIcon" }) TitleTests.Child (box, mark).SetActive (false);
			return box;
		}

		// Day 10 of a two-week sheet: the second week's boxes show the second week's items, the days before
		// today are ticked, and the talk ends on the server's next scene.
		[Fact]
		public void LimitedBonusShowsTheCurrentWeekAndItsLastLineGoesToTheNextScene ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.ServerDomain = server.Url;
				TitleTests.LoadingPopup ();
				// The route answers every request whose path ends with .png, such as the navigator
				// image, with an empty body.
				server.On (".png", "");
				// stamp_index 9 is the tenth day, in the second week; bonus_detail is today's item
				// with count 2, and the navigator text arrives as a backslash followed by n, which
				// the talk label is expected to show as a real line break.
				server.On ("/api/user/limited_login_bonus", "{\"error\":{\"error_code\":0,\"error_message\":\"\"},\"next_scene\":\"unity:HomeScene\",\"navigator\":{\"image\":\"/nav.png\",\"name\":\"Haro\",\"text\":[\"Hello\\\\nAmuro\"]},"
					+ "\"bonus_detail\":[{\"type\":\"item\",\"id\":10,\"count\":2,\"name\":\"E-pack\"}],\"stamp_index\":9,\"bonus_sheet\":[" + Sheet (14, 10, 5) + "]}");
				var bonus = Wire.Make<SpecialLoginBonusScript> ();
				// Boxes 1 to 4 go in the first group and 5 to 7 in the second, seven boxes per
				// week.
				for (int n = 1; n <= 7; n++) Box (n < 5 ? bonus.spItemBoxGroup1 : bonus.spItemBoxGroup2, "LbSpItemBox" + n);
				TitleTests.Child (bonus.spItemBoxTodayGet, "ItemIconHolder", typeof (UITexture));
				TitleTests.Child (bonus.spItemBoxTodayGet, "ItemIconHolder/ItemCount", typeof (UILabel));
				TitleTests.Child (bonus.spItemBoxTodayGet, "ItemFrameRare").SetActive (false);
				UILabel talk = TitleTests.Child (bonus.talkWindow, "talk_window/label_container/Label_talk_1", typeof (UILabel)).GetComponent<UILabel> ();
				TitleTests.Child (bonus.talkWindow, "talk_window/label_container/Label_chara_name_1", typeof (UILabel));
				TitleTests.Child (bonus.talkWindow, "chara/pilot_a", typeof (UITexture));
				Host.RunUntilIdle (300);

				// Day 10 is the third box of the second week, so box 3 carries the rare frame, the
				// x5 count and the haro.
				Transform box3 = bonus.spItemBoxGroup1.transform.Find ("LbSpItemBox3");
				Assert.True (box3.Find ("isRareFrame").gameObject.activeSelf);
				Assert.Equal ("x5", box3.Find ("IconHolder/ItemCount").GetComponent<UILabel> ().text);
				Assert.Equal (box3, bonus.haroObject.transform.parent);
				// Boxes 1 and 2 are days 8 and 9, before today, and are ticked; box 4 is day 11
				// and is not.
				Assert.Equal (new [] { true, true, false }, new [] { 1, 2, 4 }.Select (n => bonus.spItemBoxGroup1.transform.Find ("LbSpItemBox" + n + "/GotItemsIcon").gameObject.activeSelf));
				// Today's box shows the rare frame and today's count of 2.
				Assert.True (bonus.spItemBoxTodayGet.transform.Find ("ItemFrameRare").gameObject.activeSelf);
				Assert.Equal ("x2", bonus.spItemBoxTodayGet.transform.Find ("ItemIconHolder/ItemCount").GetComponent<UILabel> ().text);
				Assert.Equal ("Hello\nAmuro", talk.text);

				// Ending the talk leads to the reply's next_scene, HomeScene.
				bonus.SetTalkWindow ();
				Host.RunUntilIdle (100);
				Assert.Equal (new [] { "HomeScene" }, Host.ScenesRequested);
			}
		}

		// Day 3 of the week: a box per day (rare ones from the rare prefab), the days before today ticked, the
		// haro on today, today's item with its count; OK closes the screen and its manager.
		[Fact]
		public void DailyBonusShowsTheWeekAndTodaysItemAndOkCloses ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				FenvaTo.GameConfig.ServerDomain = FenvaTo.GameConfig.AssetBundleDomain = server.Url;
				server.On (".png", "");
				// stamp_index 2 is day 3; Sheet (7, 7, 1) makes day 7 the highlighted day, with
				// count 1.
				server.On ("/api/user/login_bonus", "{\"error\":{\"error_code\":0,\"error_message\":\"\"},\"bonus\":[{\"bonus_type\":0,\"bonus_detail\":[{\"type\":\"item\",\"id\":3,\"name\":\"E-pack\",\"count\":3}]}],"
					+ "\"stamp_index\":2,\"bonus_sheet\":[" + Sheet (7, 7, 1) + "]}");
				// The root is built with the stage, both grids and today's item parts, then handed
				// over through Resources.Supplied under its prefab path.
				GameObject root = TitleTests.Prefab ("LbUI Root");
				var stage = TitleTests.Child (root, "stage", typeof (Animator), typeof (LoginBonusScript)).GetComponent<LoginBonusScript> ();
				stage.haroObject = TitleTests.Child (root, "stage/haro");
				foreach (string grid in new [] { "stage/MainImage_container/ItemBoxGrid", "stage/Item_container/ItemGrid" }) TitleTests.Child (root, grid, typeof (UIGrid));
				TitleTests.Child (root, "stage/scene2/GetItem_container/ItemIconHolder", typeof (UITexture));
				TitleTests.Child (root, "stage/scene2/GetItem_container/ItemIconHolder/ItemCount", typeof (UISprite)).SetActive (false);
				TitleTests.Child (root, "stage/scene2/GetItem_container/ItemName", typeof (UILabel));
				Resources.Supplied ["Prefabs/Login/LoginBonus/LbUI Root"] = root;
				Resources.Supplied ["Prefabs/Login/LoginBonus/ItemBoxGroupNormal"] = TitleTests.Prefab ("Normal");
				// Only the rare box prefab has a RareFrame child, so its presence tells which
				// prefab each day's box came from.
				GameObject rare = TitleTests.Prefab ("Rare");
				TitleTests.Child (rare, "RareFrame");
				Resources.Supplied ["Prefabs/Login/LoginBonus/ItemBoxGroupRare"] = rare;
				GameObject item = TitleTests.Prefab ("LbItem");
				TitleTests.Child (item, "IconHolder", typeof (UITexture));
				foreach (string mark in new [] { "ItemContainer", "GotItemsIcon" }) TitleTests.Child (item, mark).SetActive (false);
				Resources.Supplied ["Prefabs/Login/LoginBonus/LbItem"] = item;
				// Adding the manager starts the flow; the frames that follow fetch the reply and
				// build the screen.
				new GameObject ("LoginBonusManagerObject").AddComponent<LoginBonusManagerScript> ();
				Host.RunUntilIdle (300);

				Transform boxes = GameObject.Find ("MainImage_container/ItemBoxGrid").transform, items = GameObject.Find ("Item_container/ItemGrid").transform;
				// Only day 7, the highlighted day, has a box from the rare prefab.
				Assert.Equal (new [] { false, false, false, false, false, false, true }, Enumerable.Range (1, 7).Select (d => boxes.Find ("ItemBoxGroup_" + d + "/RareFrame") != null));
				// Days 1 and 2 are ticked; day 3, today, is not.
				Assert.Equal (new [] { true, true, false }, Enumerable.Range (1, 3).Select (d => items.Find ("LbItem_" + d + "/GotItemsIcon").gameObject.activeSelf));
				Assert.Equal ("LbItem_3", GameObject.Find ("haro").transform.parent.name);
				Assert.Equal ("E-pack x3", GameObject.Find ("scene2/GetItem_container/ItemName").GetComponent<UILabel> ().text);
				// The count of 3 is shown as the sprite LbTextNum3, not as a text label.
				Assert.Equal ("LbTextNum3", GameObject.Find ("ItemIconHolder/ItemCount").GetComponent<UISprite> ().spriteName);

				GameObject.Find ("stage").GetComponent<LoginBonusScript> ().OnBtnOkClicked_Normal ();
				// One frame after OK both the cloned root and the manager object are gone.
				Host.RunFrame ();
				Assert.Null (GameObject.Find ("LbUI Root(Clone)"));
				Assert.Null (GameObject.Find ("LoginBonusManagerObject"));
			}
		}
	}
}
