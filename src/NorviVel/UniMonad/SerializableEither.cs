/*
 * Declares a family of concrete serializable classes. Each one closes
 * SerializableEitherPropertyBase over one fixed pair of Unity or primitive types, and its name
 * lists the left type first and the right type second. None adds fields or logic: each class only
 * supplies two constructors that chain to the base. The parameterless constructor is declared
 * because adding the three-argument one stops the compiler from generating a default constructor,
 * and code that creates instances without arguments needs one. The three-argument constructor
 * passes its left value, right value and isRight flag to the base unchanged, so all storage and
 * the meaning of the flag belong to the base class.
 */
using System;

namespace NorviVel.UniMonad
{

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftAnimatorRightStringSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Animator, System.String>
	{
			
		/// <summary>
		/// Needed because declaring the three-argument constructor below removes the
		/// compiler-generated default one; the empty body still runs the base parameterless
		/// constructor first, so the base must keep one that is accessible.
		/// </summary>
		public LeftAnimatorRightStringSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Passes left, right and isRight to the base in that order with no checks here, so a null
		/// Animator or a null string goes through unchanged, and both values are sent whatever the
		/// flag says.
		/// </summary>
		public LeftAnimatorRightStringSerializableEitherProperty(UnityEngine.Animator left,System.String right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftAnimatorRightVector2SerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Animator, UnityEngine.Vector2>
	{
			
		/// <summary>
		/// The body adds nothing, so a new instance holds exactly what the base parameterless
		/// constructor sets up.
		/// </summary>
		public LeftAnimatorRightVector2SerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Vector2 is a struct, so right can never be null here; a caller filling only the left
		/// side still has to supply some Vector2, such as Vector2.zero.
		/// </summary>
		public LeftAnimatorRightVector2SerializableEitherProperty(UnityEngine.Animator left,UnityEngine.Vector2 right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftAnimatorRightVector3SerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Animator, UnityEngine.Vector3>
	{
			
		/// <summary>
		/// Lets code create this pairing without arguments, which the compiler would otherwise not
		/// allow once a parameterized constructor exists.
		/// </summary>
		public LeftAnimatorRightVector3SerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Vector3 is a value type, so the right argument is copied into the call; later changes to
		/// the caller's variable do not reach the base through it.
		/// </summary>
		public LeftAnimatorRightVector3SerializableEitherProperty(UnityEngine.Animator left,UnityEngine.Vector3 right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftAnimatorRightVector4SerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Animator, UnityEngine.Vector4>
	{
			
		/// <summary>
		/// Required for construction without arguments; the Serializable attribute on the class
		/// only marks it for serializers and adds no constructor of its own.
		/// </summary>
		public LeftAnimatorRightVector4SerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// UnityEngine defines implicit conversions from Vector2 and Vector3 to Vector4, so a
		/// Vector3 argument compiles here and arrives with w set to 0.
		/// </summary>
		public LeftAnimatorRightVector4SerializableEitherProperty(UnityEngine.Animator left,UnityEngine.Vector4 right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftAnimatorRightColorSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Animator, UnityEngine.Color>
	{
			
		/// <summary>
		/// Any default for the Color side comes from the base class, since this body assigns
		/// nothing.
		/// </summary>
		public LeftAnimatorRightColorSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Color converts implicitly from Vector4 in UnityEngine, so a Vector4 argument compiles;
		/// for example a Vector4 of (1, 0, 0, 1) arrives as opaque red.
		/// </summary>
		public LeftAnimatorRightColorSerializableEitherProperty(UnityEngine.Animator left,UnityEngine.Color right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftAnimatorRightAnimationSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Animator, UnityEngine.Animation>
	{
			
		/// <summary>
		/// Same empty chaining as the other pairings, kept so construction without arguments still
		/// compiles.
		/// </summary>
		public LeftAnimatorRightAnimationSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Animator and Animation are separate component classes with no conversion between them,
		/// so passing one where the other is expected fails at compile time.
		/// </summary>
		public LeftAnimatorRightAnimationSerializableEitherProperty(UnityEngine.Animator left,UnityEngine.Animation right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftAnimatorRightAnimatorSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Animator, UnityEngine.Animator>
	{
			
		/// <summary>
		/// Creates the Animator/Animator pairing without arguments; the empty body leaves all state
		/// to the base.
		/// </summary>
		public LeftAnimatorRightAnimatorSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Both parameters are Animator, so the compiler cannot catch swapped arguments; only their
		/// position and the isRight flag tell the two sides apart.
		/// </summary>
		public LeftAnimatorRightAnimatorSerializableEitherProperty(UnityEngine.Animator left,UnityEngine.Animator right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftAnimatorRightTextureSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Animator, UnityEngine.Texture>
	{
			
		/// <summary>
		/// Keeps construction without arguments available for the Animator/Texture pairing.
		/// </summary>
		public LeftAnimatorRightTextureSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Texture is the base of Texture2D, RenderTexture and other texture classes, so any of
		/// them is accepted as right.
		/// </summary>
		public LeftAnimatorRightTextureSerializableEitherProperty(UnityEngine.Animator left,UnityEngine.Texture right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftAnimatorRightTexture2DSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Animator, UnityEngine.Texture2D>
	{
			
		/// <summary>
		/// Empty body; construction falls through to the base parameterless constructor.
		/// </summary>
		public LeftAnimatorRightTexture2DSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Only a Texture2D or a subclass fits right here; a RenderTexture, though also a Texture,
		/// does not compile.
		/// </summary>
		public LeftAnimatorRightTexture2DSerializableEitherProperty(UnityEngine.Animator left,UnityEngine.Texture2D right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftAnimatorRightSpriteSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Animator, UnityEngine.Sprite>
	{
			
		/// <summary>
		/// Provides the parameterless form for the Animator/Sprite pairing.
		/// </summary>
		public LeftAnimatorRightSpriteSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// A Sprite is not a Texture subclass; it refers to a texture through its texture property,
		/// so sprite.texture is what would fit a Texture parameter elsewhere.
		/// </summary>
		public LeftAnimatorRightSpriteSerializableEitherProperty(UnityEngine.Animator left,UnityEngine.Sprite right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftAnimatorRightGameObjectSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Animator, UnityEngine.GameObject>
	{
			
		/// <summary>
		/// Parameterless form; nothing beyond the base constructor runs.
		/// </summary>
		public LeftAnimatorRightGameObjectSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// A GameObject is not a Component, so an Animator and its gameObject are distinct values
		/// that must be passed to their matching parameters.
		/// </summary>
		public LeftAnimatorRightGameObjectSerializableEitherProperty(UnityEngine.Animator left,UnityEngine.GameObject right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftTextureRightIntSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Texture, System.Int32>
	{
			
		/// <summary>
		/// Starts the Texture-on-the-left group; the parameterless form again only chains to the
		/// base.
		/// </summary>
		public LeftTextureRightIntSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Byte, short and char arguments widen implicitly to the Int32 right parameter, while
		/// long, float or double need an explicit cast.
		/// </summary>
		public LeftTextureRightIntSerializableEitherProperty(UnityEngine.Texture left,System.Int32 right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftTextureRightLongSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Texture, System.Int64>
	{
			
		/// <summary>
		/// Empty; exists because the overload below would otherwise leave no parameterless
		/// constructor.
		/// </summary>
		public LeftTextureRightLongSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// An int argument widens to the Int64 right parameter, so both 5 and 5L compile and arrive
		/// as the same value.
		/// </summary>
		public LeftTextureRightLongSerializableEitherProperty(UnityEngine.Texture left,System.Int64 right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftTextureRightByteSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Texture, System.Byte>
	{
			
		/// <summary>
		/// Parameterless form for the Texture/Byte pairing.
		/// </summary>
		public LeftTextureRightByteSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// The Byte right side holds 0 to 255: a constant such as 200 converts implicitly, but an
		/// int variable needs an explicit cast, which by default wraps, so a variable holding 300
		/// arrives as 44.
		/// </summary>
		public LeftTextureRightByteSerializableEitherProperty(UnityEngine.Texture left,System.Byte right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftTextureRightFloatSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Texture, System.Single>
	{
			
		/// <summary>
		/// Chains to the base parameterless constructor; nothing is assigned here.
		/// </summary>
		public LeftTextureRightFloatSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// A double argument such as 0.5 does not convert implicitly to the float right parameter
		/// and needs an f suffix or a cast; int and long convert implicitly, long possibly losing
		/// precision.
		/// </summary>
		public LeftTextureRightFloatSerializableEitherProperty(UnityEngine.Texture left,System.Single right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftTextureRightDoubleSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Texture, System.Double>
	{
			
		/// <summary>
		/// Parameterless form for the Texture/Double pairing.
		/// </summary>
		public LeftTextureRightDoubleSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Double right side: int, long and float arguments convert implicitly, and every int value
		/// is held exactly.
		/// </summary>
		public LeftTextureRightDoubleSerializableEitherProperty(UnityEngine.Texture left,System.Double right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftTextureRightStringSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Texture, System.String>
	{
			
		/// <summary>
		/// Empty chaining; any initial value for the String side comes from the base.
		/// </summary>
		public LeftTextureRightStringSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// The right string is forwarded as a reference with no trimming or length check, so
		/// whitespace and very long strings pass through as given.
		/// </summary>
		public LeftTextureRightStringSerializableEitherProperty(UnityEngine.Texture left,System.String right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftTextureRightVector2SerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Texture, UnityEngine.Vector2>
	{
			
		/// <summary>
		/// Keeps construction without arguments for the Texture/Vector2 pairing.
		/// </summary>
		public LeftTextureRightVector2SerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// A Vector3 argument also compiles here through UnityEngine's implicit Vector3-to-Vector2
		/// conversion, which drops z; for example (1, 2, 3) arrives as (1, 2).
		/// </summary>
		public LeftTextureRightVector2SerializableEitherProperty(UnityEngine.Texture left,UnityEngine.Vector2 right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftTextureRightVector3SerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Texture, UnityEngine.Vector3>
	{
			
		/// <summary>
		/// Parameterless form; the body is empty.
		/// </summary>
		public LeftTextureRightVector3SerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// UnityEngine also converts Vector2 to Vector3 implicitly, so a Vector2 of (4, 5) arrives
		/// as (4, 5, 0).
		/// </summary>
		public LeftTextureRightVector3SerializableEitherProperty(UnityEngine.Texture left,UnityEngine.Vector3 right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftTextureRightVector4SerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Texture, UnityEngine.Vector4>
	{
			
		/// <summary>
		/// Parameterless constructor, still needed once the overload below is declared.
		/// </summary>
		public LeftTextureRightVector4SerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Struct parameter: right is copied on the call and can never be null, unlike the Texture
		/// on the left.
		/// </summary>
		public LeftTextureRightVector4SerializableEitherProperty(UnityEngine.Texture left,UnityEngine.Vector4 right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftTextureRightColorSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Texture, UnityEngine.Color>
	{
			
		/// <summary>
		/// Parameterless form for the Texture/Color pairing.
		/// </summary>
		public LeftTextureRightColorSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Color components normally lie in 0 to 1, but nothing here clamps them, so a component of
		/// 2 passes through to the base unchanged.
		/// </summary>
		public LeftTextureRightColorSerializableEitherProperty(UnityEngine.Texture left,UnityEngine.Color right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftTextureRightAnimationSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Texture, UnityEngine.Animation>
	{
			
		/// <summary>
		/// Empty chaining to the base.
		/// </summary>
		public LeftTextureRightAnimationSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// A texture and an Animation component share only the UnityEngine.Object base, so no
		/// implicit conversion links the two parameters.
		/// </summary>
		public LeftTextureRightAnimationSerializableEitherProperty(UnityEngine.Texture left,UnityEngine.Animation right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftTextureRightAnimatorSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Texture, UnityEngine.Animator>
	{
			
		/// <summary>
		/// Parameterless form for the Texture/Animator pairing.
		/// </summary>
		public LeftTextureRightAnimatorSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Mirror of the Animator/Texture pairing with the sides reversed, so Texture is now the
		/// left argument and Animator the right.
		/// </summary>
		public LeftTextureRightAnimatorSerializableEitherProperty(UnityEngine.Texture left,UnityEngine.Animator right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftTextureRightTextureSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Texture, UnityEngine.Texture>
	{
			
		/// <summary>
		/// Parameterless form; chains to the base.
		/// </summary>
		public LeftTextureRightTextureSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Both parameters are Texture, so swapping them still compiles; correctness depends on
		/// argument position and isRight alone.
		/// </summary>
		public LeftTextureRightTextureSerializableEitherProperty(UnityEngine.Texture left,UnityEngine.Texture right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftTextureRightTexture2DSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Texture, UnityEngine.Texture2D>
	{
			
		/// <summary>
		/// Parameterless form for the Texture/Texture2D pairing.
		/// </summary>
		public LeftTextureRightTexture2DSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Texture2D derives from Texture, so a Texture2D fits either parameter; which side it
		/// lands on depends only on its position in the call.
		/// </summary>
		public LeftTextureRightTexture2DSerializableEitherProperty(UnityEngine.Texture left,UnityEngine.Texture2D right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftTextureRightSpriteSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Texture, UnityEngine.Sprite>
	{
			
		/// <summary>
		/// Parameterless form; no state is set here.
		/// </summary>
		public LeftTextureRightSpriteSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// A Sprite cannot be passed as the Texture left argument, nor a Texture as right; the two
		/// types are unrelated beyond UnityEngine.Object.
		/// </summary>
		public LeftTextureRightSpriteSerializableEitherProperty(UnityEngine.Texture left,UnityEngine.Sprite right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftTextureRightGameObjectSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Texture, UnityEngine.GameObject>
	{
			
		/// <summary>
		/// Parameterless form for the Texture/GameObject pairing.
		/// </summary>
		public LeftTextureRightGameObjectSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// A destroyed GameObject or Texture is still forwarded; Unity's overloaded == makes such a
		/// reference compare equal to null afterwards, though it is not a true null.
		/// </summary>
		public LeftTextureRightGameObjectSerializableEitherProperty(UnityEngine.Texture left,UnityEngine.GameObject right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftTexture2DRightIntSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Texture2D, System.Int32>
	{
			
		/// <summary>
		/// Begins the Texture2D-on-the-left group; again only base chaining.
		/// </summary>
		public LeftTexture2DRightIntSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Left is the narrower Texture2D, so a plain Texture or a RenderTexture will not compile
		/// as the left argument.
		/// </summary>
		public LeftTexture2DRightIntSerializableEitherProperty(UnityEngine.Texture2D left,System.Int32 right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftTexture2DRightLongSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Texture2D, System.Int64>
	{
			
		/// <summary>
		/// Parameterless form for the Texture2D/Long pairing.
		/// </summary>
		public LeftTexture2DRightLongSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Int64 right side: int, uint and byte arguments all widen implicitly, while ulong and
		/// float do not.
		/// </summary>
		public LeftTexture2DRightLongSerializableEitherProperty(UnityEngine.Texture2D left,System.Int64 right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftTexture2DRightByteSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Texture2D, System.Byte>
	{
			
		/// <summary>
		/// Empty; exists for construction without arguments.
		/// </summary>
		public LeftTexture2DRightByteSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Byte right side: a literal such as 200 converts implicitly, but 256 or a negative
		/// constant does not compile without a cast.
		/// </summary>
		public LeftTexture2DRightByteSerializableEitherProperty(UnityEngine.Texture2D left,System.Byte right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftTexture2DRightFloatSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Texture2D, System.Single>
	{
			
		/// <summary>
		/// Parameterless form for the Texture2D/Float pairing.
		/// </summary>
		public LeftTexture2DRightFloatSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Float right side: an int such as 16777217 converts implicitly but rounds to 16777216,
		/// the nearest float.
		/// </summary>
		public LeftTexture2DRightFloatSerializableEitherProperty(UnityEngine.Texture2D left,System.Single right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftTexture2DRightDoubleSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Texture2D, System.Double>
	{
			
		/// <summary>
		/// Parameterless constructor for the Texture2D/Double pairing.
		/// </summary>
		public LeftTexture2DRightDoubleSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Double right side: long arguments convert implicitly but can lose precision beyond 2^53;
		/// int and float arguments convert exactly.
		/// </summary>
		public LeftTexture2DRightDoubleSerializableEitherProperty(UnityEngine.Texture2D left,System.Double right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftTexture2DRightStringSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Texture2D, System.String>
	{
			
		/// <summary>
		/// Parameterless form for the Texture2D/String pairing.
		/// </summary>
		public LeftTexture2DRightStringSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// The String right side is a reference; the constructor forwards whatever reference it
		/// gets, including null.
		/// </summary>
		public LeftTexture2DRightStringSerializableEitherProperty(UnityEngine.Texture2D left,System.String right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftTexture2DRightVector2SerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Texture2D, UnityEngine.Vector2>
	{
			
		/// <summary>
		/// Empty body; state comes from the base.
		/// </summary>
		public LeftTexture2DRightVector2SerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Vector2 right side: passed by value, so the base receives a copy of the caller's struct.
		/// </summary>
		public LeftTexture2DRightVector2SerializableEitherProperty(UnityEngine.Texture2D left,UnityEngine.Vector2 right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftTexture2DRightVector3SerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Texture2D, UnityEngine.Vector3>
	{
			
		/// <summary>
		/// Parameterless form for the Texture2D/Vector3 pairing.
		/// </summary>
		public LeftTexture2DRightVector3SerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Vector3 right side with a Texture2D left; the two share no conversion, so the argument
		/// types catch a swapped call.
		/// </summary>
		public LeftTexture2DRightVector3SerializableEitherProperty(UnityEngine.Texture2D left,UnityEngine.Vector3 right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftTexture2DRightVector4SerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Texture2D, UnityEngine.Vector4>
	{
			
		/// <summary>
		/// Parameterless form kept alongside the forwarding overload.
		/// </summary>
		public LeftTexture2DRightVector4SerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Vector4 right side: a Color argument also compiles through UnityEngine's implicit
		/// Color-to-Vector4 conversion, mapping r, g, b, a to x, y, z, w.
		/// </summary>
		public LeftTexture2DRightVector4SerializableEitherProperty(UnityEngine.Texture2D left,UnityEngine.Vector4 right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftTexture2DRightColorSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Texture2D, UnityEngine.Color>
	{
			
		/// <summary>
		/// Parameterless form for the Texture2D/Color pairing.
		/// </summary>
		public LeftTexture2DRightColorSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Color right side: Color32 converts implicitly to Color, so a Color32 of (255, 0, 0, 255)
		/// arrives as (1, 0, 0, 1).
		/// </summary>
		public LeftTexture2DRightColorSerializableEitherProperty(UnityEngine.Texture2D left,UnityEngine.Color right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftTexture2DRightAnimationSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Texture2D, UnityEngine.Animation>
	{
			
		/// <summary>
		/// Parameterless form; chains to the base.
		/// </summary>
		public LeftTexture2DRightAnimationSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Left is a texture type and right an Animation component; neither parameter accepts the
		/// other's type.
		/// </summary>
		public LeftTexture2DRightAnimationSerializableEitherProperty(UnityEngine.Texture2D left,UnityEngine.Animation right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftTexture2DRightAnimatorSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Texture2D, UnityEngine.Animator>
	{
			
		/// <summary>
		/// Parameterless form for the Texture2D/Animator pairing.
		/// </summary>
		public LeftTexture2DRightAnimatorSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Animator right side with a Texture2D left; a null Animator passes through, since nothing
		/// here checks either argument.
		/// </summary>
		public LeftTexture2DRightAnimatorSerializableEitherProperty(UnityEngine.Texture2D left,UnityEngine.Animator right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftTexture2DRightTextureSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Texture2D, UnityEngine.Texture>
	{
			
		/// <summary>
		/// Parameterless form for the Texture2D/Texture pairing.
		/// </summary>
		public LeftTexture2DRightTextureSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Reverse of the Texture/Texture2D pairing: a Texture2D fits both parameters here, while a
		/// RenderTexture fits only the right one.
		/// </summary>
		public LeftTexture2DRightTextureSerializableEitherProperty(UnityEngine.Texture2D left,UnityEngine.Texture right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftTexture2DRightTexture2DSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Texture2D, UnityEngine.Texture2D>
	{
			
		/// <summary>
		/// Parameterless form; empty body.
		/// </summary>
		public LeftTexture2DRightTexture2DSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Both parameters are Texture2D, so swapped arguments compile without complaint; position
		/// and isRight are the only guards.
		/// </summary>
		public LeftTexture2DRightTexture2DSerializableEitherProperty(UnityEngine.Texture2D left,UnityEngine.Texture2D right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftTexture2DRightSpriteSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Texture2D, UnityEngine.Sprite>
	{
			
		/// <summary>
		/// Parameterless form for the Texture2D/Sprite pairing.
		/// </summary>
		public LeftTexture2DRightSpriteSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// A Sprite's texture property yields a Texture2D, so the same image could be supplied on
		/// either side; the caller picks which.
		/// </summary>
		public LeftTexture2DRightSpriteSerializableEitherProperty(UnityEngine.Texture2D left,UnityEngine.Sprite right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftTexture2DRightGameObjectSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Texture2D, UnityEngine.GameObject>
	{
			
		/// <summary>
		/// Parameterless form; no fields are touched.
		/// </summary>
		public LeftTexture2DRightGameObjectSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// GameObject right side: a scene object or prefab reference is forwarded as given.
		/// </summary>
		public LeftTexture2DRightGameObjectSerializableEitherProperty(UnityEngine.Texture2D left,UnityEngine.GameObject right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftSpriteRightIntSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Sprite, System.Int32>
	{
			
		/// <summary>
		/// Begins the Sprite-on-the-left group; chaining only.
		/// </summary>
		public LeftSpriteRightIntSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Int32 right side: a uint argument does not convert implicitly, since its range exceeds
		/// Int32.
		/// </summary>
		public LeftSpriteRightIntSerializableEitherProperty(UnityEngine.Sprite left,System.Int32 right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftSpriteRightLongSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Sprite, System.Int64>
	{
			
		/// <summary>
		/// Parameterless form for the Sprite/Long pairing.
		/// </summary>
		public LeftSpriteRightLongSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Int64 right side: int arithmetic done before the call has already wrapped, so x + 1 with
		/// x = int.MaxValue gives -2147483648, which then widens unchanged.
		/// </summary>
		public LeftSpriteRightLongSerializableEitherProperty(UnityEngine.Sprite left,System.Int64 right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftSpriteRightByteSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Sprite, System.Byte>
	{
			
		/// <summary>
		/// Parameterless form for the Sprite/Byte pairing.
		/// </summary>
		public LeftSpriteRightByteSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Byte right side: a char argument does not convert implicitly to byte, even for
		/// characters below 256.
		/// </summary>
		public LeftSpriteRightByteSerializableEitherProperty(UnityEngine.Sprite left,System.Byte right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftSpriteRightFloatSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Sprite, System.Single>
	{
			
		/// <summary>
		/// Parameterless form for the Sprite/Float pairing.
		/// </summary>
		public LeftSpriteRightFloatSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Float right side: NaN and the infinities are valid floats and are forwarded like any
		/// other value.
		/// </summary>
		public LeftSpriteRightFloatSerializableEitherProperty(UnityEngine.Sprite left,System.Single right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftSpriteRightDoubleSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Sprite, System.Double>
	{
			
		/// <summary>
		/// Parameterless form; chains to the base.
		/// </summary>
		public LeftSpriteRightDoubleSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Double right side: a decimal argument has no implicit conversion and needs an explicit
		/// cast.
		/// </summary>
		public LeftSpriteRightDoubleSerializableEitherProperty(UnityEngine.Sprite left,System.Double right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftSpriteRightStringSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Sprite, System.String>
	{
			
		/// <summary>
		/// Parameterless form for the Sprite/String pairing.
		/// </summary>
		public LeftSpriteRightStringSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// String right side: strings are immutable, so later code cannot change the text the base
		/// received, only assign new strings elsewhere.
		/// </summary>
		public LeftSpriteRightStringSerializableEitherProperty(UnityEngine.Sprite left,System.String right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftSpriteRightVector2SerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Sprite, UnityEngine.Vector2>
	{
			
		/// <summary>
		/// Parameterless form for the Sprite/Vector2 pairing.
		/// </summary>
		public LeftSpriteRightVector2SerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Vector2 right side: its x and y are floats, so NaN components are accepted as well.
		/// </summary>
		public LeftSpriteRightVector2SerializableEitherProperty(UnityEngine.Sprite left,UnityEngine.Vector2 right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftSpriteRightVector3SerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Sprite, UnityEngine.Vector3>
	{
			
		/// <summary>
		/// Parameterless form; empty body.
		/// </summary>
		public LeftSpriteRightVector3SerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Vector3 right side with a Sprite left; the value type cannot be null, while the Sprite
		/// can.
		/// </summary>
		public LeftSpriteRightVector3SerializableEitherProperty(UnityEngine.Sprite left,UnityEngine.Vector3 right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftSpriteRightVector4SerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Sprite, UnityEngine.Vector4>
	{
			
		/// <summary>
		/// Parameterless form for the Sprite/Vector4 pairing.
		/// </summary>
		public LeftSpriteRightVector4SerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Vector4 right side: a Quaternion does not convert to Vector4, so rotations need their
		/// components copied by hand.
		/// </summary>
		public LeftSpriteRightVector4SerializableEitherProperty(UnityEngine.Sprite left,UnityEngine.Vector4 right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftSpriteRightColorSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Sprite, UnityEngine.Color>
	{
			
		/// <summary>
		/// Parameterless form for the Sprite/Color pairing.
		/// </summary>
		public LeftSpriteRightColorSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Color right side: an alpha of 0 is an ordinary value here and is forwarded like any
		/// other.
		/// </summary>
		public LeftSpriteRightColorSerializableEitherProperty(UnityEngine.Sprite left,UnityEngine.Color right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftSpriteRightAnimationSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Sprite, UnityEngine.Animation>
	{
			
		/// <summary>
		/// Parameterless form; chains to the base.
		/// </summary>
		public LeftSpriteRightAnimationSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Sprite and Animation share only UnityEngine.Object, so each argument must match its own
		/// parameter type or derive from it.
		/// </summary>
		public LeftSpriteRightAnimationSerializableEitherProperty(UnityEngine.Sprite left,UnityEngine.Animation right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftSpriteRightAnimatorSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Sprite, UnityEngine.Animator>
	{
			
		/// <summary>
		/// Parameterless form for the Sprite/Animator pairing.
		/// </summary>
		public LeftSpriteRightAnimatorSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// The Animator is forwarded by reference; the component itself is not copied.
		/// </summary>
		public LeftSpriteRightAnimatorSerializableEitherProperty(UnityEngine.Sprite left,UnityEngine.Animator right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftSpriteRightTextureSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Sprite, UnityEngine.Texture>
	{
			
		/// <summary>
		/// Parameterless form for the Sprite/Texture pairing.
		/// </summary>
		public LeftSpriteRightTextureSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Reverse of the Texture/Sprite pairing: Sprite is now left and Texture right, and
		/// sprite.texture fits the right parameter.
		/// </summary>
		public LeftSpriteRightTextureSerializableEitherProperty(UnityEngine.Sprite left,UnityEngine.Texture right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftSpriteRightTexture2DSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Sprite, UnityEngine.Texture2D>
	{
			
		/// <summary>
		/// Parameterless form; empty body.
		/// </summary>
		public LeftSpriteRightTexture2DSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Texture2D right side: passing sprite.texture here puts the same image on both sides
		/// under different types.
		/// </summary>
		public LeftSpriteRightTexture2DSerializableEitherProperty(UnityEngine.Sprite left,UnityEngine.Texture2D right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftSpriteRightSpriteSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Sprite, UnityEngine.Sprite>
	{
			
		/// <summary>
		/// Parameterless form for the Sprite/Sprite pairing.
		/// </summary>
		public LeftSpriteRightSpriteSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Both parameters are Sprite, so swapped arguments still compile; only position and
		/// isRight keep the sides apart.
		/// </summary>
		public LeftSpriteRightSpriteSerializableEitherProperty(UnityEngine.Sprite left,UnityEngine.Sprite right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftSpriteRightGameObjectSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.Sprite, UnityEngine.GameObject>
	{
			
		/// <summary>
		/// Parameterless form for the Sprite/GameObject pairing.
		/// </summary>
		public LeftSpriteRightGameObjectSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Both parameters are UnityEngine.Object types, so either may be null or destroyed;
		/// nothing here distinguishes those cases.
		/// </summary>
		public LeftSpriteRightGameObjectSerializableEitherProperty(UnityEngine.Sprite left,UnityEngine.GameObject right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftGameObjectRightIntSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.GameObject, System.Int32>
	{
			
		/// <summary>
		/// Begins the GameObject-on-the-left group; chaining only.
		/// </summary>
		public LeftGameObjectRightIntSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Int32 right side with a GameObject left; a GameObject argument never converts to int, so
		/// swapped calls fail to compile.
		/// </summary>
		public LeftGameObjectRightIntSerializableEitherProperty(UnityEngine.GameObject left,System.Int32 right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftGameObjectRightLongSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.GameObject, System.Int64>
	{
			
		/// <summary>
		/// Parameterless form for the GameObject/Long pairing.
		/// </summary>
		public LeftGameObjectRightLongSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Int64 right side: values up to 9223372036854775807 fit without narrowing.
		/// </summary>
		public LeftGameObjectRightLongSerializableEitherProperty(UnityEngine.GameObject left,System.Int64 right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftGameObjectRightByteSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.GameObject, System.Byte>
	{
			
		/// <summary>
		/// Parameterless form; empty body.
		/// </summary>
		public LeftGameObjectRightByteSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Byte right side: an int variable holding -1, cast explicitly, arrives as 255 in the
		/// default unchecked context.
		/// </summary>
		public LeftGameObjectRightByteSerializableEitherProperty(UnityEngine.GameObject left,System.Byte right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftGameObjectRightFloatSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.GameObject, System.Single>
	{
			
		/// <summary>
		/// Parameterless form for the GameObject/Float pairing.
		/// </summary>
		public LeftGameObjectRightFloatSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Float right side: -0f and 0f are distinct bit patterns but compare equal; both are
		/// forwarded as given.
		/// </summary>
		public LeftGameObjectRightFloatSerializableEitherProperty(UnityEngine.GameObject left,System.Single right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftGameObjectRightDoubleSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.GameObject, System.Double>
	{
			
		/// <summary>
		/// Parameterless form for the GameObject/Double pairing.
		/// </summary>
		public LeftGameObjectRightDoubleSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Double right side: float arguments widen exactly, so 0.1f arrives as about 0.10000000149
		/// rather than 0.1.
		/// </summary>
		public LeftGameObjectRightDoubleSerializableEitherProperty(UnityEngine.GameObject left,System.Double right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftGameObjectRightStringSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.GameObject, System.String>
	{
			
		/// <summary>
		/// Parameterless form for the GameObject/String pairing.
		/// </summary>
		public LeftGameObjectRightStringSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// String right side: an empty string and null are distinct values, and both are forwarded
		/// unchanged.
		/// </summary>
		public LeftGameObjectRightStringSerializableEitherProperty(UnityEngine.GameObject left,System.String right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftGameObjectRightVector2SerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.GameObject, UnityEngine.Vector2>
	{
			
		/// <summary>
		/// Parameterless form; empty body.
		/// </summary>
		public LeftGameObjectRightVector2SerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Vector2 right side: the caller's struct is copied into the parameter, so the GameObject
		/// left is the only reference argument.
		/// </summary>
		public LeftGameObjectRightVector2SerializableEitherProperty(UnityEngine.GameObject left,UnityEngine.Vector2 right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftGameObjectRightVector3SerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.GameObject, UnityEngine.Vector3>
	{
			
		/// <summary>
		/// Parameterless form for the GameObject/Vector3 pairing.
		/// </summary>
		public LeftGameObjectRightVector3SerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Vector3 right side: a transform.position value arrives as a snapshot, not a live link to
		/// the Transform.
		/// </summary>
		public LeftGameObjectRightVector3SerializableEitherProperty(UnityEngine.GameObject left,UnityEngine.Vector3 right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftGameObjectRightVector4SerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.GameObject, UnityEngine.Vector4>
	{
			
		/// <summary>
		/// Parameterless form for the GameObject/Vector4 pairing.
		/// </summary>
		public LeftGameObjectRightVector4SerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Vector4 right side: its four components are forwarded as one struct, with no
		/// normalization.
		/// </summary>
		public LeftGameObjectRightVector4SerializableEitherProperty(UnityEngine.GameObject left,UnityEngine.Vector4 right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftGameObjectRightColorSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.GameObject, UnityEngine.Color>
	{
			
		/// <summary>
		/// Parameterless form; chains to the base.
		/// </summary>
		public LeftGameObjectRightColorSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Color right side: Color.clear, with all components 0, is a normal value here and is
		/// forwarded as given.
		/// </summary>
		public LeftGameObjectRightColorSerializableEitherProperty(UnityEngine.GameObject left,UnityEngine.Color right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftGameObjectRightAnimationSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.GameObject, UnityEngine.Animation>
	{
			
		/// <summary>
		/// Parameterless form for the GameObject/Animation pairing.
		/// </summary>
		public LeftGameObjectRightAnimationSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// An Animation component is not its GameObject; GetComponent&lt;Animation&gt;() on an
		/// object without one gives a value that compares equal to null, and it is forwarded
		/// unchecked.
		/// </summary>
		public LeftGameObjectRightAnimationSerializableEitherProperty(UnityEngine.GameObject left,UnityEngine.Animation right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftGameObjectRightAnimatorSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.GameObject, UnityEngine.Animator>
	{
			
		/// <summary>
		/// Parameterless form for the GameObject/Animator pairing.
		/// </summary>
		public LeftGameObjectRightAnimatorSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// GameObject left and Animator right; an Animator's gameObject property gives the object
		/// it sits on, so one object can feed both parameters.
		/// </summary>
		public LeftGameObjectRightAnimatorSerializableEitherProperty(UnityEngine.GameObject left,UnityEngine.Animator right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftGameObjectRightTextureSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.GameObject, UnityEngine.Texture>
	{
			
		/// <summary>
		/// Parameterless form; empty body.
		/// </summary>
		public LeftGameObjectRightTextureSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Texture right side with a GameObject left; Texture2D and RenderTexture arguments also
		/// fit the right parameter.
		/// </summary>
		public LeftGameObjectRightTextureSerializableEitherProperty(UnityEngine.GameObject left,UnityEngine.Texture right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftGameObjectRightTexture2DSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.GameObject, UnityEngine.Texture2D>
	{
			
		/// <summary>
		/// Parameterless form for the GameObject/Texture2D pairing.
		/// </summary>
		public LeftGameObjectRightTexture2DSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Texture2D right side: only Texture2D or its subclasses fit, so a general Texture
		/// variable needs a cast first.
		/// </summary>
		public LeftGameObjectRightTexture2DSerializableEitherProperty(UnityEngine.GameObject left,UnityEngine.Texture2D right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftGameObjectRightSpriteSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.GameObject, UnityEngine.Sprite>
	{
			
		/// <summary>
		/// Parameterless form for the GameObject/Sprite pairing.
		/// </summary>
		public LeftGameObjectRightSpriteSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Sprite right side with a GameObject left; the types are unrelated, so the argument types
		/// catch swapped calls at compile time.
		/// </summary>
		public LeftGameObjectRightSpriteSerializableEitherProperty(UnityEngine.GameObject left,UnityEngine.Sprite right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}

	/// <summary>
	/// Serializable either property class.
	/// </summary>
	[Serializable]
	public class LeftGameObjectRightGameObjectSerializableEitherProperty : SerializableEitherPropertyBase<UnityEngine.GameObject, UnityEngine.GameObject>
	{
			
		/// <summary>
		/// Parameterless form for the GameObject/GameObject pairing.
		/// </summary>
		public LeftGameObjectRightGameObjectSerializableEitherProperty()
		{
			
		}
		/// <summary>
		/// Both parameters are GameObject, so a swapped call compiles unnoticed; only argument
		/// position and isRight decide which side each object fills.
		/// </summary>
		public LeftGameObjectRightGameObjectSerializableEitherProperty(UnityEngine.GameObject left,UnityEngine.GameObject right,bool isRight) : base (left, right, isRight)
		{
			
		}
	}
}
