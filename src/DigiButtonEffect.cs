using UnityEngine;
using System;
using System.Collections.Generic;

/*
	Add the script to an empty object next to the button.
	Assign the required sprites then assign the ones you'd like to animate.
	Having no list will do nothing.
	
	Finetune the duration as well as all values of the curves.
	Note that all curves play through twice in the given duration.

	PlayAnimation() activates the effect.
	Manually setting playing to false mid-animation will freeze it where it is,
	and won't reset.
*/

public class DigiButtonEffect : MonoBehaviour {
	// Public input variables
		public UISprite buttonFrameSprite;		// Frame
		public List<UISprite> buttonBackgroundSprites = new List<UISprite>();	// List of background base sprites
		public List<UISprite> buttonForegroundSprites = new List<UISprite>();	// List of foreground sprites
		public List<UILabel>  buttonForegroundLabels = new List<UILabel>();		// List of labels
		public List<GameObject> turnOffAnchorUpdatingFor = new List<GameObject>();	// Saves vram by disabling anchor updating for moved sprites
		
		//		Offset of the frame at duration peak
		public float xOffset;		// Horiontal
		public float yOffset;		// Vertical
	// Public settings
		public float duration = 0.98f;
		public float brightnessShift = 0.5f;

		public bool lazySpriteAcquirement;

	// Private raw data
		// UISprites and labels
		private List<HSBColor>  buttonBackgroundSpriteColors = new List<HSBColor>();
		private List<HSBColor>  buttonForegroundSpriteColors = new List<HSBColor>();
		private List<HSBColor>  buttonForegroundLabelColors = new List<HSBColor>();
		
		// Cache for RGB
		private List<Color>  buttonBackgroundSpriteRGB = new List<Color>();
		private List<Color>  buttonForegroundSpriteRGB = new List<Color>();
		private List<Color>  buttonForegroundLabelRGB = new List<Color>();
	
	private List<UISprite> nonupdatingSprites = new List<UISprite>();
	
	// Frame
	private Vector3 buttonFrameSpritePos;
	private bool moveFrame;
	
	// Effect related
	private float t=0f;
	public bool playing = false;
	private bool initialized = false; // Prevents early animation attempt.
	public AnimationCurve brightnessCurve;
	public AnimationCurve movementCurve;
	
	
	
	/// <summary>
	/// Colours are captured once here. The effect then offsets these originals each frame instead
	/// of compounding on the current colour.
	/// </summary>
	void Start () {
		if(lazySpriteAcquirement) {
			// This receives children of any given parent sprites. If the children are not on the list, the parent or children not on the list shouldn't get animated.
			// Turn off lazy acquirement if effects appear on items you don't want effected.
			buttonBackgroundSprites.AddRange(GetRemainingSprites(buttonBackgroundSprites));
			buttonForegroundSprites.AddRange(GetRemainingSprites(buttonForegroundSprites));
		}
		buttonBackgroundSpriteColors = AcquireHSBColors(buttonBackgroundSprites);
		buttonForegroundSpriteColors = AcquireHSBColors(buttonForegroundSprites);
		buttonForegroundLabelColors  = AcquireHSBColors(buttonForegroundLabels);
		// Caches
		buttonBackgroundSpriteRGB = AcquireRGBColors(buttonBackgroundSprites);
		buttonForegroundSpriteRGB = AcquireRGBColors(buttonForegroundSprites);
		buttonForegroundLabelRGB  = AcquireRGBColors(buttonForegroundLabels);
		
		// Movement setup
		if(Mathf.Abs(xOffset)+Mathf.Abs(yOffset)>0f) { // if any movement is needed
			moveFrame = true;
		}
		
		// Add frame sprite as well as nested ones
		nonupdatingSprites.Add(buttonFrameSprite);
		// The count is always at least 1 here, because the frame sprite was just added.
		if(nonupdatingSprites.Count>0) { // just in case, there shouldn't be parent sprites that aren't going to get animated as well, considering that wouldn't work at all at that point.
			foreach(GameObject par in turnOffAnchorUpdatingFor) {
				nonupdatingSprites.AddRange(par.GetComponentsInChildren<UISprite>());
			}
		}
		
		initialized = true;
	}
	
	void Update () {
		// t runs from 0 to 1 over duration seconds: with 0.98 the effect ends after about 0.98 s,
		// or 49 frames at 50 fps.
		if(playing) {
			// Add brightness
			AddBrightnessToColors(buttonBackgroundSprites, buttonBackgroundSpriteColors);
			AddBrightnessToColors(buttonForegroundSprites, buttonForegroundSpriteColors, true);
			AddBrightnessToColors(buttonForegroundLabels,  buttonForegroundLabelColors,  true);
			
			if(moveFrame) {
				AnimateFrame();
			}
			t+=Time.deltaTime/duration;
			if(t>1) {
				playing = false;
				EnableOnUpdateAnchors(true);
				ResetColors();
			}
		}
	}
	
	#region Obtainment
		// HSB
		private List<HSBColor> AcquireHSBColors(List<UISprite> sprites) {
			List<HSBColor> colors = new List<HSBColor>();
			foreach(UISprite sprite in sprites) {
				colors.Add(HSBColor.FromColor(sprite.color));
			}
			return colors;
		}
		private List<HSBColor> AcquireHSBColors(List<UILabel> labels) {
			List<HSBColor> colors = new List<HSBColor>();
			foreach(UILabel label in labels) {
				colors.Add(HSBColor.FromColor(label.color));
			}
			return colors;
		}
		// RGB
		private List<Color> AcquireRGBColors(List<UISprite> sprites) {
			List<Color> colors = new List<Color>();
			foreach(UISprite sprite in sprites) {
				colors.Add(sprite.color);
			}
			return colors;
		}
		private List<Color> AcquireRGBColors(List<UILabel> labels) {
			List<Color> colors = new List<Color>();
			foreach(UILabel label in labels) {
				colors.Add(label.color);
			}
			return colors;
		}
		// Get children of work-in-progress list of given sprites
		private List<UISprite> GetRemainingSprites(List<UISprite> parentSprites) {
			List<UISprite> childSprites = new List<UISprite>();
			foreach(UISprite par in parentSprites) {
				foreach(UISprite child in par.GetComponentsInChildren<UISprite>()) {
					if(!(parentSprites.Contains(child))) {
						childSprites.Add(child);
					}
				}
			}
			return childSprites;
		}
	#endregion
	
	#region Effect-related functions
		private void AddBrightnessToColors(List<UISprite> sprites, List<HSBColor> originalColors, bool subtract=false) {
			// Lists are paired by index, and the loop stops at the shorter one.
			for(int i=0;i<sprites.Count && i<originalColors.Count;i++) {
				HSBColor originalColor = originalColors[i];
				// With brightnessShift 0.5 and a curve value of 1, the shift is 0.5. Background
				// brightness rises 0.5, saturation by 0.005 and hue falls 0.005. Subtracted items
				// lose 1.5 brightness with no hue or saturation change.
				float thisShift = brightnessCurve.Evaluate(t)*brightnessShift;
				originalColor.b += thisShift * (subtract?-3f:1f);
				originalColor.s += thisShift * (subtract? 0f:0.01f);
				originalColor.h += thisShift * (subtract? 0f:-0.01f);
				sprites[i].color = HSBColor.ToColor(originalColor);
			}
		}
		private void AddBrightnessToColors(List<UILabel> labels, List<HSBColor> originalColors, bool subtract=false) {
			for(int i=0;i<labels.Count && i<originalColors.Count;i++) {
				HSBColor originalColor = originalColors[i];
				float thisShift = brightnessCurve.Evaluate(t)*brightnessShift;
				originalColor.b += thisShift * (subtract?-3f:1f);
				originalColor.s += thisShift * (subtract? 0f:0.01f);
				originalColor.h += thisShift * (subtract? 0f:-0.01f);
				labels[i].color = HSBColor.ToColor(originalColor);
			}
		}
		
		private void ResetColors() {
			for(int i=0;i<buttonBackgroundSprites.Count && i<buttonBackgroundSpriteRGB.Count;i++) {
				buttonBackgroundSprites[i].color = buttonBackgroundSpriteRGB[i];
			}
			for(int i=0;i<buttonForegroundSprites.Count && i<buttonForegroundSpriteRGB.Count;i++) {
				buttonForegroundSprites[i].color = buttonForegroundSpriteRGB[i];
			}
			// Labels are reset from their original HSB colours with brightness scaled by 1.1, not
			// from the RGB cache.
			for(int i=0;i<buttonForegroundLabels.Count && i<buttonForegroundLabelColors.Count;i++) {
				HSBColor tempColor = buttonForegroundLabelColors[i];
				tempColor.b *= 1.1f;
				buttonForegroundLabels[i].color = HSBColor.ToColor(tempColor);
			}
		}
		
		/// <summary>
		/// Sets the frame to the base position plus the curve offset. The change is written as a
		/// delta, but the result is absolute, so errors do not accumulate.
		/// </summary>
		private void AnimateFrame() {
			Vector3 IncrementalChange = (buttonFrameSpritePos + new Vector3(movementCurve.Evaluate(t)*xOffset,movementCurve.Evaluate(t)*yOffset,0f))-buttonFrameSprite.transform.localPosition;
			buttonFrameSprite.transform.localPosition += IncrementalChange;
		}
		public void PlayAnimation() {
			if(initialized) {
				// Restarting mid-play keeps the first base position, so the frame does not drift
				// from a displaced start.
				if(!playing) {
					// Positions are called here
					buttonFrameSpritePos = buttonFrameSprite.transform.localPosition;
				}
				
				// Prepare
				t=0;
				playing = true;
				// Sprites listed in nonupdatingSprites switch from per-frame anchor updates to
				// OnEnable, so anchors do not overwrite the moved frame during play.
				EnableOnUpdateAnchors(false);
			}
		}
		private void EnableOnUpdateAnchors(bool enabled) {
			if(enabled) {
				// On restore, every sprite set to OnEnable is switched to OnUpdate, including any
				// that started as OnEnable.
				foreach(UISprite sprite in nonupdatingSprites) {
					if(sprite.updateAnchors==UISprite.AnchorUpdate.OnEnable) {
						sprite.updateAnchors = UIRect.AnchorUpdate.OnUpdate;
					}
				}
			} else {
				foreach(UISprite sprite in nonupdatingSprites) {
					if(sprite.updateAnchors==UIRect.AnchorUpdate.OnUpdate) {
						sprite.updateAnchors = UIRect.AnchorUpdate.OnEnable;
					}
				}
			}
		}
	#endregion
}
