using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class UITests
	{
		[Theory]
		[InlineData (9, 23, 3)]
		[InlineData (9, -1, 9)]
		public void NumberPickerWrapsTheScrolledItemsIntoZeroToMax (int max, int items, int shown)
		{
			Host.Reset ();
			var root = new GameObject ("Picker");
			root.SetActive (false);
			var picker = root.AddComponent<WrapTextScript> ();
			picker.max = max;
			picker.scroll = TitleTests.Child (root, "Scroll View", typeof (UIPanel), typeof (UIScrollView)).GetComponent<UIScrollView> ();
			GameObject wrap = TitleTests.Child (picker.scroll.gameObject, "Wrap", typeof (UIWrapContent));
			wrap.GetComponent<UIWrapContent> ().itemSize = 50;
			wrap.transform.localPosition = new Vector3 (0, -20, 0);
			for (int i = 0; i < 9; i++) TitleTests.Child (wrap, "Item" + i, typeof (UILabel)).transform.localPosition = new Vector3 (0, -50 * i, 0);
			root.SetActive (true);

			picker.scroll.MoveRelative (new Vector3 (0, 20 + 50 * items, 0));
			Host.RunFrame ();
			Host.RunFrame ();

			Assert.Equal (shown, picker.GetNumber ());
			Assert.Equal (shown.ToString (), wrap.transform.GetChild ((items % 9 + 9) % 9).GetComponent<UILabel> ().text);
			picker.SetNumber (max + 1);
			Assert.Equal (shown, picker.GetNumber ());
		}

		// When the button effect has played to its end, the sprites have their own colours again.
		[Fact]
		public void ButtonEffectGivesTheSpritesBackTheirColoursAtItsEnd ()
		{
			Host.Reset ();
			var effect = Wire.Make<DigiButtonEffect> ("brightnessCurve", new AnimationCurve (new Keyframe { outTangent = 4 }, new Keyframe { time = 1, inTangent = -4 }));
			var sprite = new GameObject ("Background").AddComponent<UISprite> ();
			sprite.color = new Color (0.4f, 0.2f, 0.2f, 1f);
			effect.buttonBackgroundSprites.Add (sprite);
			Host.RunFrame ();

			effect.PlayAnimation ();
			for (int i = 0; i < 100 && effect.playing; i++) Host.RunFrame ();

			Assert.Equal (new Color (0.4f, 0.2f, 0.2f, 1f), sprite.color);
		}
	}
}
