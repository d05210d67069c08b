/*
 * Opens CommonYesNoPopup from a prefab supplied under its resource path. It checks that the
 * question, sub-text and yes-button text reach their labels, that Yes runs only its own callback,
 * and that the popup is gone one frame later.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class DialogTests
	{
		[Fact]
		public void YesNoPopupShowsQuestionCallsTheAnswerAndCloses ()
		{
			Host.Reset ();
			var assets = new GameObject ("assets");
			// The prefab sits under an inactive holder so it never wakes itself; only the copy
			// OpenPopup makes runs. The tag lets that copy be found.
			assets.SetActive (false);
			CommonYesNoPopup prefab = Wire.Make<CommonYesNoPopup> ();
			prefab.transform.SetParent (assets.transform);
			prefab.gameObject.tag = "MessagePopPanel";
			Resources.Supplied ["Prefabs/Common/CommonYesNoPopup"] = prefab.gameObject;
			// The counters show which callback ran and how many times.
			int yes = 0, no = 0;
			CommonYesNoPopup.OpenPopup ("Disband?", "Party 1", () => yes++, () => no++, NGUIText.Alignment.Left, NGUIText.Alignment.Automatic, "Disband", "");
			Host.RunFrame ();

			var popup = GameObject.FindGameObjectWithTag ("MessagePopPanel").GetComponent<CommonYesNoPopup> ();
			Assert.Equal ("Disband?", Wire.Get<UILabel> (popup, "_textLabel").text);
			Assert.Equal ("Party 1", Wire.Get<UILabel> (popup, "_subTextLabel").text);
			Assert.Equal ("Disband", Wire.Get<UILabel> (popup, "_yesTextLabel").text);
			popup.OnPressYesButton ();
			Host.RunFrame ();
			Assert.Equal (1, yes);
			Assert.Equal (0, no);
			Assert.Null (GameObject.FindGameObjectWithTag ("MessagePopPanel"));
		}
	}
}
