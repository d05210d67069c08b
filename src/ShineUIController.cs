/*
 * Animates a shine highlight on an NGUI texture through a per-frame state machine. Update strips
 * the material and stops unless the parent's holder reports Aura 1 or AwakeCount is positive;
 * otherwise it reapplies the material for AwakeCount and advances FadeIn, BrightIn, BrightOut,
 * then either None or Shine followed by ShineLoop. Progress goes to the global shader floats
 * _SAlpha, _Bright and _DTime, shared by every material that reads them. DoBright, DoShine and
 * DoBrightAndShine choose where the sequence starts.
 */
using UnityEngine;

public class ShineUIController : MonoBehaviour {
	/// <summary>
	/// Static, so shared by every controller: ResetShaderParam plays the effect only while this is
	/// false and then sets it true, giving one play per reset of the flag.
	/// </summary>
	public static bool sShineTriggered = true;
	public int AwakeCount = 0;

	protected UITexture mUIImage;
	public UITexture UIImage{ get { if( mUIImage == null ) mUIImage = GetComponent<UITexture>(); return mUIImage; } }
	private Material NGUIMaterial{ get{ if( UIImage.material == null || UIImage.drawCall == null ) return ShineMat; return UIImage.drawCall.dynamicMaterial;} }

	public bool DebugMode = false;

	protected float mElapsedTime = 0;
	public float FadeInSpeed = 8f;
	public float BrightInSpeed = 5f;
	public float BrightOutSpeed = 5f;
	public float ShineSpeed = 6f;
	protected float mAlpha = 0;

	protected enum EState{ None, FadeIn, BrightIn, BrightOut, Shine,ShineLoop }

	protected enum ESpecialState{ None, BrightOnly }

	protected ESpecialState mSpecialState = ESpecialState.BrightOnly;


	protected Shader NormalShader;
	protected Shader ShineShader;
	private void Awake()
	{
		mState = EState.None;
		mSpecialState = ESpecialState.None;
		UIImage.material = null;
		NormalShader = Shader.Find( "Hidden/Unlit/Transparent Colored 1" );
		ShineShader = Shader.Find( "Hidden/Custom/ShineUI 1" );

		AssignMaterial();
	}

	protected Material shineUIMaterial = null;
	protected Material shineUIAwakedMaterial1 = null;
	protected Material shineUIAwakedMaterial2 = null;
	protected Material shineUIAwakedMaterial3 = null;
	/// <summary>
	/// Lazily clones one material per AwakeCount from 0 to 3, so the tint can change without
	/// touching the loaded asset; other counts give null.
	/// </summary>
	public Material ShineMat{ get{
		switch( AwakeCount )
		{
		case 0:
			if( shineUIMaterial == null )
				shineUIMaterial = GameObject.Instantiate( Resources.Load<Material>( "Material/shineui" ) ) as Material;
			return shineUIMaterial;	
		case 1:
			if( shineUIAwakedMaterial1 == null )
				shineUIAwakedMaterial1 = GameObject.Instantiate( Resources.Load<Material>( "Material/shineui_awaked" ) ) as Material;
			return shineUIAwakedMaterial1;	
		case 2:
			if( shineUIAwakedMaterial2 == null )
			{
				shineUIAwakedMaterial2 = GameObject.Instantiate( Resources.Load<Material>( "Material/shineui_awaked" ) ) as Material;
				shineUIAwakedMaterial2.SetColor( "_TintColor", Color.red );
			}
			return shineUIAwakedMaterial2;	
		case 3:
			if( shineUIAwakedMaterial3 == null )
			{
				shineUIAwakedMaterial3 = GameObject.Instantiate( Resources.Load<Material>( "Material/shineui_awaked" ) ) as Material;
				shineUIAwakedMaterial3.SetColor( "_TintColor", new Color( 1, 0.84313726f, 0 ) ); //#FFD700
			}  
			return shineUIAwakedMaterial3;	
		default:
			return null;
		}
	} }

	protected EState mState = EState.None;
	private void UpdateNone()
	{
		mElapsedTime = 0;
	}

	private void UpdateShineLoop()
	{
		mElapsedTime += Time.deltaTime;
		// Update also adds unscaled time, so at time scale 1 the counter grows twice per frame and
		// DoShine repeats roughly every 1.5 s.
		if( mElapsedTime > 3 )
		{
			DoShine();
			mElapsedTime = 0;
		}
		return; 

	}
	private void UpdateFadeIn()
	{
		// Starting from 0 after DoBright, with FadeInSpeed 8 mAlpha passes 1 after about 0.125 s.
		mAlpha += Time.unscaledDeltaTime * FadeInSpeed;
		Shader.SetGlobalFloat( "_SAlpha", mAlpha );
		if( mAlpha > 1 )
		{ 
			mElapsedTime = 0;
			mState = EState.BrightIn;
		}
	}
	private void UpdateBrightIn()
	{
		// At BrightInSpeed 5, brightness passes 1 after 0.2 s of elapsed time.
		float alpha = BrightInSpeed * mElapsedTime;
		Shader.SetGlobalFloat( "_Bright", alpha );
		if( alpha > 1 )
		{
			mState = EState.BrightOut;
			mElapsedTime = 0;
		}
	}
	private void UpdateBrightOut()
	{
		// Mirrors BrightIn downwards: at speed 5 it drops below 0 after 0.2 s, and the negative
		// value is never sent to the shader.
		float alpha = 1 - BrightOutSpeed * mElapsedTime;
		if( alpha < 0 )
		{
			// A bright-only run ends here and drops the material; DoBrightAndShine clears the flag
			// so the shine follows instead.
			if( mSpecialState == ESpecialState.BrightOnly )
			{
				mState = EState.None;
				mElapsedTime = 0;
				UIImage.material = null;
			}
			else
			{
				mState = EState.Shine;
				mElapsedTime = 0;

			}
		}
		else
		{
			Shader.SetGlobalFloat( "_Bright", alpha );
		}
	}


	public void ResetShaderParam( int awake = 0 )
	{
		AwakeCount = awake;
		Shader.SetGlobalFloat( "_Bright", 0 );
		Shader.SetGlobalFloat( "_DTime", 0 );
		if( !sShineTriggered ) 
		{ 
			DoBrightAndShine();
			sShineTriggered = true;
		}
	}

	private void UpdateShine()
	{
		// At ShineSpeed 6, _DTime passes 4 after about 0.67 s and the loop takes over; _Bright
		// stays -1 during the sweep.
		float time = mElapsedTime * ShineSpeed;
		Shader.SetGlobalFloat( "_Bright", -1 );
		Shader.SetGlobalFloat( "_DTime", time );
		if( time > 4 )
		{
			mState = EState.ShineLoop;
			Shader.SetGlobalFloat( "_Bright", 0 );
		}
	}

	public void	DoBright()
	{
		UIImage.material = ShineMat;

		mState = EState.FadeIn;
		mAlpha = 0;
		mSpecialState = ESpecialState.BrightOnly;
	}


	public	void DoShine()
	{
		mState = EState.Shine;
		mAlpha = 1;
		UIImage.material = ShineMat;
		UIImage.material.shader = ShineShader;
		Shader.SetGlobalFloat( "_Bright", -1 );
		Shader.SetGlobalFloat( "_SAlpha", mAlpha );
	}

	public void DoBrightAndShine()
	{
		UIImage.material = ShineMat;
		UIImage.material.shader = ShineShader;
		mState = EState.BrightIn;
		Shader.SetGlobalFloat( "_SAlpha", mAlpha );
		mSpecialState = ESpecialState.None;
	}
	public void AssignMaterial()
	{
		UIImage.material = ShineMat;
		UIImage.material.shader = ShineShader;
	}
	public void RemoveMaterial()
	{
		UIImage.material = null;
	}

	protected IShineUIDataHolder mUnitData;
	/// <summary>
	/// Requires a parent GameObject with an IShineUIDataHolder; the first lookup is cached.
	/// </summary>
	public IShineUIDataHolder UnitData{ get { if( mUnitData == null ) mUnitData = transform.parent.gameObject.GetComponent<IShineUIDataHolder>();  return mUnitData; } }

	private void Update()
	{
		// The material is reapplied every frame so the texture keeps the one chosen by the current
		// AwakeCount.
		if (UnitData.Aura != 1 && AwakeCount <= 0)
		{
			RemoveMaterial();
			return ;
		}
		AssignMaterial();

		if(DebugMode)
			if( Input.GetKeyDown( KeyCode.A ) )
			{
				DoBrightAndShine();
			}

		mElapsedTime += Time.unscaledDeltaTime;
		switch( mState )
		{
		case EState.FadeIn: 	UpdateFadeIn(); break;
		case EState.None:		UpdateNone();	break; 
		case EState.BrightIn: 	UpdateBrightIn(); break;
		case EState.BrightOut:	UpdateBrightOut(); break;
		case EState.Shine:		UpdateShine(); break;
		case EState.ShineLoop: 	UpdateShineLoop(); break;
		}
	}



}
