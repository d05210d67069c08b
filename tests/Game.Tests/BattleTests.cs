using Evmelio.Api.Mission.Main;
using Evmelio.Controller.Battle;
using Evmelio.Manager.Battle;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BattleTests
	{
		[Theory]
		[InlineData (1, "YOULOSE")]
		[InlineData (2, "YOUWIN")]
		[InlineData (3, "DRAW")]
		public void SequencePlaysTurnsThenShowsTheResultWindowOfTheEndFlag (int endFlag, string window)
		{
			Host.Reset ();
			var log = Evmelio.Api.Utils.DecodeJson<BattleLog> ("{\"argment_list\":{\"url\":\"/mission/next\"},\"sequence_list\":[\"turn,2\",\"turn,3\",\"end," + endFlag + "\"]}");
			// The battle scene's controller, woken with its log; its loading Start is the scene's part.
			var battle = Wire.Make<BattleController> ("_battleLogResponse", log);
			battle.gameObject.SetActive (false);
			battle.turnContainer.TurnNum.AddComponent<UISprite> ();
			var prefab = Wire.Make<BattleEndScriptVuew> ().gameObject;
			prefab.name = window;
			Resources.Supplied ["Prefabs/Battle/Window/" + window] = prefab;

			BattleSequenceManager.Instance.init (battle.listSequence);
			DisplayManager.Instance.AchievementEffectDone ();
			Host.RunUntilIdle (1000);

			Assert.Equal ("last", battle.turnContainer.TurnNum.GetComponent<UISprite> ().spriteName);
			Assert.False (battle.skipAll.activeSelf);
			var result = GameObject.Find (window + "(Clone)").GetComponent<BattleEndScriptVuew> ();
			Assert.Equal ("/mission/next", Wire.Get<string> (result, "_url"));
			Resources.Supplied.Clear ();
		}

		// A log line of a type with no step of its own, such as wait, is passed over and the next step comes up.
		[Fact]
		public void ALogLineOfATypeWithNoStepIsPassedOver ()
		{
			Host.Reset ();
			BattleSequenceManager.Instance.init (new [] { "wait,1", "turn,2" });

			Assert.Equal ("turn", BattleSequenceManager.Instance.PeekSequenceBase ().type);
		}

		// The skill cut-in shows the level's tens digit from 10 up, also when the same banner showed a level below
		// 10 before.
		[Fact]
		public void AReusedSkillCutInShowsTheTensDigitOfTheNextLevel ()
		{
			Host.Reset ();
			var cutin = Wire.Make<AttackSkillCutin> ();
			cutin.Init ("", "Amuro", "Slash Lv7", true);
			cutin.Init ("", "Amuro", "Slash Lv12", true);

			Assert.True (cutin._lv10.enabled);
			Assert.Equal (new [] { "1", "2" }, new [] { cutin._lv10.spriteName, cutin._lv1.spriteName });
		}

		// A skill cut-in without a skill name shows dashes for the level and is still shown.
		[Fact]
		public void ASkillCutInWithoutASkillNameShowsDashesForTheLevel ()
		{
			Host.Reset ();
			var cutin = Wire.Make<AttackSkillCutin> ();
			cutin.gameObject.SetActive (false);
			cutin.Init ("", "Amuro", null, true);

			Assert.True (cutin.gameObject.activeSelf);
			Assert.Equal (new [] { "-", "-" }, new [] { cutin._lv10.spriteName, cutin._lv1.spriteName });
		}

		// An easy battle that the ally force lost shows its lose screen and leaves the result step, as a won one does.
		[Fact]
		public void ALostEasyBattleShowsTheLoseScreenAndLeavesTheResultStep ()
		{
			Host.Reset ();
			var battle = Wire.Make<UIEasyBattleMain> ("m_response", new UIEasyBattleMain.EasyBattleResponse { forces = new UIEasyBattleMain.EasyBattleForcesData[0] });
			foreach (string part in new [] { "buttonbase", "win", "lose" }) TitleTests.Child (battle.gameObject, "UI Root (2D)/" + part).SetActive (false);
			var ally = Wire.Make<EasyBattleForce> ("m_units", new EasyBattleUnit[0]);
			var enemy = Wire.Make<EasyBattleForce> ("m_units", new [] { Wire.Make<EasyBattleUnit> ("m_unit", new UIEasyBattleMain.EasyBattleUnitData { after_life = 5 }) });
			Wire.Set (battle, "m_forces", new [] { ally, enemy });
			battle.m_step = 4;
			Host.RunFrame ();

			Assert.True (battle.transform.Find ("UI Root (2D)/lose").gameObject.activeSelf);
			Assert.Equal (5, battle.m_step);
		}
	}
}
