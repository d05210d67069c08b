/*
 * Holds the Inspector references to a settings popup's widgets and exposes each serialized field
 * through a read-write property. It groups them into three toggles (antialiasing, depth of field,
 * SSAO) and a background carousel. The class stores references only; other components decide what
 * the widgets show and when they change.
 */
using UnityEngine;
using System.Collections.Generic;

public class SettingPopup : MonoBehaviour {
	[SerializeField] UIButton closeButton					; public UIButton CloseButton					{ get {return closeButton				;} set {closeButton					= value;}} 
	[SerializeField] UIButton antialiasButton				; public UIButton AntialiasButton				{ get {return antialiasButton			;} set {antialiasButton				= value;}} 
	/// <summary>
	/// Each toggle has a button, an ON and an OFF object (one shown at a time), and a knob that is
	/// moved between the two states.
	/// </summary>
	[SerializeField] GameObject antialiasOFF				; public GameObject AntialiasOFF				{ get {return antialiasOFF				;} set {antialiasOFF				= value;}} 
	[SerializeField] GameObject antialiasON					; public GameObject AntialiasON					{ get {return antialiasON				;} set {antialiasON					= value;}} 
	[SerializeField] GameObject antialiasKnob				; public GameObject AntialiasKnob				{ get {return antialiasKnob				;} set {antialiasKnob				= value;}} 
	[SerializeField] UIButton dofButton						; public UIButton DofButton						{ get {return dofButton					;} set {dofButton					= value;}} 
	[SerializeField] GameObject dofOFF						; public GameObject DofOFF						{ get {return dofOFF					;} set {dofOFF						= value;}} 
	[SerializeField] GameObject dofON						; public GameObject DofON						{ get {return dofON						;} set {dofON						= value;}} 
	[SerializeField] GameObject dofKnob						; public GameObject DofKnob						{ get {return dofKnob					;} set {dofKnob						= value;}} 
	[SerializeField] UIButton ssaoButton					; public UIButton SsaoButton					{ get {return ssaoButton				;} set {ssaoButton					= value;}} 
	[SerializeField] GameObject ssaoOFF						; public GameObject SsaoOFF						{ get {return ssaoOFF					;} set {ssaoOFF						= value;}} 
	[SerializeField] GameObject ssaoON						; public GameObject SsaoON						{ get {return ssaoON					;} set {ssaoON						= value;}} 
	[SerializeField] GameObject ssaoKnob					; public GameObject SsaoKnob					{ get {return ssaoKnob					;} set {ssaoKnob					= value;}}	
	/// <summary>
	/// Carousel parts: the centering component, left and right step buttons, and the parent that
	/// thumbnails are placed under.
	/// </summary>
	[SerializeField] UICenterOnChild fieldCenterOnChild		; public UICenterOnChild FieldCenterOnChild		{ get {return fieldCenterOnChild		;} set {fieldCenterOnChild			= value;}}	
	[SerializeField] UIButton leftFiledSelectButton			; public UIButton LeftFiledSelectButton			{ get {return leftFiledSelectButton		;} set {leftFiledSelectButton		= value;}}	
	[SerializeField] UIButton rightFiledSelectButton		; public UIButton RightFiledSelectButton		{ get {return rightFiledSelectButton	;} set {rightFiledSelectButton		= value;}}	
	[SerializeField] GameObject fieldWrap					; public GameObject FieldWrap					{ get {return fieldWrap					;} set {fieldWrap					= value;}}	
	/// <summary>
	/// A template thumbnail that is cloned for each background, not one shown directly.
	/// </summary>
	[SerializeField] Background bgThumbnail					; public Background BgThumbnail					{ get {return bgThumbnail				;} set {bgThumbnail					= value;}}	
	/// <summary>
	/// Label showing the selected background's name.
	/// </summary>
	[SerializeField] UILabel fieldName						; public UILabel FieldName						{ get {return fieldName					;} set {fieldName					= value;}}	
	/// <summary>
	/// Thumbnails in carousel order. Left and right stepping go by index in this list.
	/// </summary>
	[SerializeField] List<Background> bgThumbnailList		; public List<Background> BgThumbnailList		{ get {return bgThumbnailList			;} set {bgThumbnailList				= value;}}	

}
