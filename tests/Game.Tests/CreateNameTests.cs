using System.Linq;
using FenvaTo;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CreateNameTests
	{
		static UILabel Label (string name)
		{
			return new GameObject (name).AddComponent<UILabel> ();
		}

		[Fact]
		public void TooLongNameIsRefusedAndConfirmedNameIsSentThenNextSceneLoads ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				GameConfig.ServerDomain = server.Url;
				// The buttons' sounds come from the asset server, which is not this one.
				GameConfig.AssetBundleDomain = "http://assets.game-server.example";
				server.On ("/api/user/change_name", "{\"error\":{\"error_code\":0,\"error_message\":\"\"}}");
				server.On ("/api/tutorial/start/next/CreateName", "{\"error\":{\"error_code\":0,\"error_message\":\"\"},\"next_scene\":\"unity:Opening\"}");
				// The login tap's loading popup is still up when the name screen starts.
				TitleTests.LoadingPopup ();
				LoadingManager.Instance.Show (null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true, 60);
				var input = new GameObject ("InputPanel");
				foreach (string button in new [] { "Button_OK", "Button_Random" })
					new GameObject (button).AddComponent<UIButton> ().transform.SetParent (input.transform);
				UILabel inputText = Label ("InputText"), confirmText = Label ("ConfirmText"), errorText = Label ("ErrorText");
				var script = Wire.Make<CreateNameScript> ("m_inputPanel", input, "m_inputText", inputText.gameObject,
					"m_confirmText", confirmText.gameObject, "m_errorText", errorText.gameObject);
				Host.RunFrame ();
				Assert.False (input.transform.Find ("Button_OK").GetComponent<UIButton> ().isEnabled);
				Assert.Null (Object.FindObjectOfType<NowLoadingPopup> ());
				// No timeout sends the user back to Login after the popup's 60 s.
				for (int n = 0; n < 61 * 30; n++) Host.RunFrame ();
				Assert.Empty (Host.ScenesRequested);

				inputText.text = "ABCDEFGHIJK";
				script.ClickButton_InputPanel_OK ();
				script.ClickButton_ConfirmPanel_OK ();
				Assert.True (script.m_errorPanel.activeSelf);
				Assert.Empty (server.Requests);

				script.ClickButton_ErrorPanel_Back ();
				inputText.text = "Amuro";
				script.ClickButton_InputPanel_OK ();
				Assert.Equal ("Amuro", confirmText.text);
				script.ClickButton_ConfirmPanel_OK ();
				Host.RunUntilIdle (600);

				Assert.Contains (server.Requests, r => r.Key == "/api/user/change_name" && r.Value.Contains ("name=Amuro"));
				Assert.Equal ("Opening", Host.ScenesRequested.Last ());
				// The accepted name's popup is dismissed too: none is left to time out in Opening.
				Assert.Null (Object.FindObjectOfType<NowLoadingPopup> ());
				for (int n = 0; n < 61 * 30; n++) Host.RunFrame ();
				Assert.Equal (new [] { "Opening" }, Host.ScenesRequested);
			}
		}

		// The tutorial's name screen: when the step after the name change fails, the error panel says so, and its Back
		// lets the player confirm again.
		[Fact]
		public void TutorialNameShowsTheErrorWhenTheNextStepFailsAndCanBeConfirmedAgain ()
		{
			Host.Reset ();
			using (var server = new FakeServer ()) {
				GameConfig.ServerDomain = server.Url;
				GameConfig.AssetBundleDomain = "http://assets.game-server.example";
				server.On ("/api/user/change_name", "{\"error\":{\"error_code\":0,\"error_message\":\"\"}}");
				server.On ("/api/tutorial/start/next/CreateName", "{\"error\":{\"error_code\":500,\"error_message\":\"busy\"}}");
				TitleTests.LoadingPopup ();
				var script = Wire.Make<Evmelio.Tutorial.TutorialCreateName> ();
				Host.RunFrame ();
				Wire.Get<UnityEngine.UI.Text> (script, "m_inputText").text = "Amuro";
				script.ClickButton_InputPanel_OK ();
				script.ClickButton_ConfirmPanel_OK ();
				Host.RunUntilIdle (600);
				Assert.True (Wire.Get<GameObject> (script, "m_errorPanel").activeSelf);

				script.ClickButton_ErrorPanel_Back ();
				server.On ("/api/tutorial/start/next/CreateName", "{\"error\":{\"error_code\":0,\"error_message\":\"\"}}");
				script.ClickButton_InputPanel_OK ();
				script.ClickButton_ConfirmPanel_OK ();
				Host.RunUntilIdle (600);
				Assert.True (Wire.Get<GameObject> (script, "m_completePanel").activeSelf);
			}
		}
	}
}
