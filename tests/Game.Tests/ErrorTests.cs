using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ErrorTests
	{
		// The error popup prefab that ErrorManager loads.
		internal static void ErrorPopupPrefab ()
		{
			var popup = TitleTests.Wire (TitleTests.Prefab ("ErrorPopupPrefab", typeof (ErrorPopup)).GetComponent<ErrorPopup> ());
			popup.uiScrollView = TitleTests.Child (popup.gameObject, "Scroll", typeof (UIScrollView)).GetComponent<UIScrollView> ();
			Resources.Supplied ["Prefabs/Common/ErrorPopupPrefab"] = popup.gameObject;
		}

		// Closing the popup runs the code's action: a lost connection or a client or server error goes back to
		// Login, a link is followed, 303 follows its link without a popup, an information code stays.
		[Theory]
		[InlineData (-1, null, "通信エラー", "Login")]
		[InlineData (410, "unity:Update", "アップデートを行ってください", "Update")]
		[InlineData (501, null, "メンテナンス中", "Login")]
		[InlineData (303, "unity:Tutorial", null, "Tutorial")]
		[InlineData (101, null, "", null)]
		public void ShowErrorTitlesThePopupAndClosingItGoesWhereTheCodeSays (int code, string link, string title, string scene)
		{
			Host.Reset ();
			TitleTests.LoadingPopup ();
			ErrorPopupPrefab ();
			ErrorManager.Instance.ShowError (code, "message", link);
			ErrorPopup popup = Object.FindObjectsOfType<ErrorPopup> ().SingleOrDefault (p => p.IsShowing);
			Assert.Equal (title, popup == null ? null : popup.popupTitle.text);
			if (popup != null) popup.OnPressedCloseButton ();
			Host.RunUntilIdle (100);

			Assert.Equal (scene, Host.ScenesRequested.LastOrDefault ());
		}
	}
}
