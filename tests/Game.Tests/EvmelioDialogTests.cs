/*
 * Checks that DialogManager reuses a DialogConfirm. OnOk hands the dialog to onOk and hides it,
 * and a second Open returns that same object shown again with its message kept. After Close and
 * one frame, Open must make a new dialog from the supplied prefab.
 */
using Evmelio.Dialog;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class EvmelioDialogTests
	{
		[Fact]
		public void AConfirmDialogAnswersHidesAndIsReusedUntilClosedForGood ()
		{
			Host.Reset ();
			GameObject prefab = TitleTests.Prefab ("DialogConfirm", typeof (DialogConfirm));
			TitleTests.Wire (prefab.GetComponent<DialogConfirm> ());
			Resources.Supplied ["Prefabs/Common/Dialogs/DialogConfirm"] = prefab;
			DialogBase answered = null;

			DialogConfirm dialog = DialogManager.Open<DialogConfirm> ();
			dialog.message = "Retreat?";
			dialog.onOk = d => answered = d;
			dialog.OnOk ();

			Assert.Same (dialog, answered);
			Assert.False (dialog.gameObject.activeSelf);
			Assert.Same (dialog, DialogManager.Open<DialogConfirm> ());
			Assert.True (dialog.gameObject.activeSelf);
			Assert.Equal ("Retreat?", dialog.message);
			DialogManager.Close<DialogConfirm> ();
			// The frame lets Close take effect before the next Open.
			Host.RunFrame ();
			Assert.NotSame (dialog, DialogManager.Open<DialogConfirm> ());
			// Removes the supplied prefab for later tests.
			Resources.Supplied.Remove ("Prefabs/Common/Dialogs/DialogConfirm");
		}
	}
}
