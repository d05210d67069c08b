/*
 * Enums and one struct that configure a particle effects system: which affectors act on particles,
 * how emitters place and time emissions, how particles are drawn and oriented, how colors, UVs and
 * scales change over their life, and which events such as camera shake, sound or time scale fire.
 * Most enums start at 0, so a default value picks their first member.
 */
namespace Xft
{
    /// <summary>
    /// One member per affector kind, numbered 0 to 13 with no gaps.
    /// </summary>
    public enum AFFECTORTYPE
    {
        RotateAffector = 0,
        UVAffector = 1,
        UVRotAffector = 2,
        ScaleAffector = 3,
        ColorAffector = 4,
        GravityAffector = 5,
        BombAffector = 6,
        AirFieldAffector = 7,
        JetAffector = 8,
        VortexAffector = 9,
        TurbulenceAffector = 10,
        DragAffector = 11,
        SineAffector = 12,
        UVScaleAffector = 13,
    }

    /// <summary>
    /// Bomb force falloff: none, linear or exponential.
    /// </summary>
    public enum BOMBDECAYTYPE
    {
        None = 0,
        Linear = 1,
        Exponential = 2,
    }

    public enum BOMBTYPE
    {
        Planar = 0,
        Spherical = 1,
        Cylindrical = 2,
    }

    /// <summary>
    /// Collision test against a sphere, a collision layer, or a plane.
    /// </summary>
    public enum COLLITION_TYPE
    {
        Sphere = 0,
        CollisionLayer = 1,
        Plane = 2,
    }

    public enum COLOR_CHANGE_TYPE
    {
        Constant = 0,
        Gradient = 1,
    }

    /// <summary>
    /// Shares CLAMP, LOOP and REVERSE at 0 to 2 with WRAP_TYPE and adds CURVE as 3; the two are
    /// separate types, so converting needs a cast.
    /// </summary>
    public enum COLOR_GRADUAL_TYPE
    {
        CLAMP = 0,
        LOOP = 1,
        REVERSE = 2,
        CURVE = 3,
    }

    public enum DIRECTION_TYPE
    {
        Planar = 0,
        Cone = 1,
        Sphere = 2,
        Cylindrical = 3,
    }

    /// <summary>
    /// Emission driven by a rate, by distance, or by a curve.
    /// </summary>
    public enum EEmitWay
    {
        ByRate = 0,
        ByDistance = 1,
        ByCurve = 2,
    }

    public enum EMITTYPE
    {
        POINT = 0,
        BOX = 1,
        SPHERE = 2,
        CIRCLE = 3,
        LINE = 4,
        Mesh = 5,
    }

    /// <summary>
    /// Frame rectangle stored as ushort fields, so each field holds 0 to 65535 and cannot be
    /// negative.
    /// </summary>
    public struct EanFrame
    {
        public ushort X;
        public ushort Y;
        public ushort Width;
        public ushort Height;
    }

    public enum GAFTTYPE
    {
        Planar = 0,
        Spherical = 1,
    }

    /// <summary>
    /// Curve_OBSOLETE still holds value 1, between Fixed and Curve01.
    /// </summary>
    public enum MAGTYPE
    {
        Fixed = 0,
        Curve_OBSOLETE = 1,
        Curve01 = 2,
    }

    public enum MESHEMIT_TYPE
    {
        ByVertex = 0,
        ByTriangle = 1,
    }

    /// <summary>
    /// Anchor point: the center, one of four corners, or one of four edge midpoints.
    /// </summary>
    public enum ORIPOINT
    {
        CENTER = 0,
        LEFT_UP = 1,
        LEFT_BOTTOM = 2,
        RIGHT_BOTTOM = 3,
        RIGHT_UP = 4,
        BOTTOM_CENTER = 5,
        TOP_CENTER = 6,
        LEFT_CENTER = 7,
        RIGHT_CENTER = 8,
    }

    public enum RENDER_TYPE
    {
        Sprite = 0,
        RibbonTrail = 1,
        Cone = 2,
        CustomMesh = 3,
        Rope = 4,
        SphericalBillboard = 5,
    }

    /// <summary>
    /// NONE is 0, so the default value selects none.
    /// </summary>
    public enum RSTYPE
    {
        NONE = 0,
        SIMPLE = 1,
        CURVE = 2,
        CURVE01 = 3,
        RANDOM = 4,
    }

    public enum STYPE
    {
        BILLBOARD = 0,
        BILLBOARD_SELF = 1,
        XY = 2,
        BILLBOARD_Y = 3,
    }

    /// <summary>
    /// None, texture sheet animation, UV scrolling or UV scaling.
    /// </summary>
    public enum UVTYPE
    {
        None = 0,
        TextureSheetAnimation = 1,
        UVScroll = 2,
        UVScale = 3,
    }

    public enum UV_STRETCH
    {
        Vertical = 0,
        Horizontal = 1,
    }

    public enum WRAP_TYPE
    {
        CLAMP = 0,
        LOOP = 1,
        REVERSE = 2,
    }

    public enum XCameraShakeType
    {
        Spring = 0,
        Curve = 1,
    }

    /// <summary>
    /// Shares CameraShake, Sound and Light at 0 to 2 with XftEventType, but TimeScale is 4 here and
    /// 7 there, so values cannot be cast across the two directly.
    /// </summary>
    public enum XEventType
    {
        CameraShake = 0,
        Sound = 1,
        Light = 2,
        CameraEffect = 3,
        TimeScale = 4,
    }

    public enum XftEventType
    {
        CameraShake = 0,
        Sound = 1,
        Light = 2,
        CameraRadialBlur = 3,
        CameraGlow = 4,
        CameraRadialBlurMask = 5,
        CameraColorInverse = 6,
        TimeScale = 7,
    }
}
