/*
 * Opens the option screen with a mission instance that holds the remaining sortie time. It
 * switches to the 3D battle mode and confirms. The close callback then runs, and battle mode 0 is
 * saved.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SettingsTests
	{
		[Fact]
		public void OptionSavesTheChosenBattleModeAndShowsTheTimeLeft ()
		{
			Host.Reset ();
			var holder = new GameObject ("Mission");
			// The holder is inactive, so the mission component gets no Awake before its static
			// instance is set by reflection.
			holder.SetActive (false);
			var mission = holder.AddComponent<SceneMissionScript> ();
			mission.SetRemainTime (new TimeSpan (1, 2, 3));
			typeof (SceneMissionScript).GetField ("m_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue (null, mission);
			var toggles = new [] { Wire.Make<UIToggle> (), Wire.Make<UIToggle> (), Wire.Make<UIToggle> () };
			var option = Wire.Make<OptionScript> ("m_battleModeToggles", toggles);
			bool closed = false;

			option.OpenOption (() => closed = true);
			// The third toggle starts active when the option screen opens.
			Assert.True (toggles [2].startsActive);
			option.Select3DBattle ();
			Host.RunFrame ();
			// TimeSpan(1, 2, 3) is shown as "01:02:03" under the label text.
			Assert.Equal ("出撃可能残り時間\n01:02:03", option.lbRestSec.text);
			option.OKButtonCB ();

			Assert.True (closed);
			Assert.Equal (0, OptionScript.CurrentBattleMode);
		}
	}
}
