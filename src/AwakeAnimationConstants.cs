using UnityEngine;

/// <summary>
/// Names must match the shader properties and the Animator parameter exactly.
/// </summary>
public class AwakeAnimationConstants
{
    // Debug mode
    public const bool DEBUG = false;
    // Attribute Name
    public const string NOISE = "_Noise";
    public const string ALPHA = "_Alpha";
    // Animation Controller Parameter
    public const string IS_MS_APPEAR = "IsMSAppear";
}
