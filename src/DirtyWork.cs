using System;
using System.Collections.Generic;
using HtmlAgilityPack;
using UnityEngine;

/// <summary>
/// A class that does dirty work.
/// </summary>
public static class DirtyWork
{
    /// <summary>
    /// A recursive function that Traverses the Transform Hierarchy and changes the GameObject layers after a name paramater
    /// </summary>
    /// <remarks> http://forum.unity3d.com/threads/120273-Change-layer-of-the-children </remarks>
    public static void ChangeLayersRecursively(this Transform trans, string name)
    {
        // NameToLayer returns -1 for an unknown layer name, and the name is looked up again at
        // every node of the subtree.
        trans.gameObject.layer = LayerMask.NameToLayer(name);
        // Enumerating a Transform yields only its direct children, so recursion is what reaches
        // deeper levels.
        foreach (Transform child in trans)
        {
            child.ChangeLayersRecursively(name);
        }
    }

    /// <summary>
    /// Recursively collects the components of a type on a Transform and all of its children.
    /// </summary>
    public static List<TObject> GetAllComponentsInChildren<TObject>(Transform myTransformGoesHere) where TObject : class
    {
        List<TObject> components = new List<TObject>();
        // A missing component comes back as null through the 'as' cast and is simply not added.
        TObject component = myTransformGoesHere.GetComponent(typeof(TObject)) as TObject;

        if (component != null)
            components.Add(component);

        // Results come in depth-first preorder: this node first, then each child's subtree in
        // sibling order.
        foreach (Transform child in myTransformGoesHere)
            components.AddRange(GetAllComponentsInChildren<TObject>(child));

        return components;
    }

    /// <summary>
    /// Double-checks true Modulo result, because none is to be found in C#
    /// </summary>
    /// <returns>The modulo.</returns>
    /// <param name="input">Input.</param>
    /// <param name="modVal">Mod value.</param>
    public static int BetterModulo(int input, int modVal)
    {
        // C# % keeps the sign of the dividend, so -1 % 5 is -1; adding 5 and taking % 5 again
        // gives 4, while 7 stays 2. A modVal of zero throws DivideByZeroException.
        return (((input % modVal) + modVal) % modVal);
    }

    /// <summary>
    /// Inclusive range checker
    /// </summary>
    public static bool IsInIncRange(int input, int min, int max)
    {
        // Bounds may be passed in either order, so IsInIncRange(3, 5, 1) is true; both ends count
        // as inside.
        if (max < min)
            return (input <= min && input >= max);

        else
            return (input >= min && input <= max);
    }

    /// <summary>
    /// Inclusive range checker
    /// </summary>
    public static bool IsInIncRange(float input, float min, float max)
    {
        // Same rule as the int overload; a NaN input is never in range because every comparison
        // with it is false.
        if (max < min)
            return (input <= min && input >= max);

        else
            return (input >= min && input <= max);
    }

    /// <summary>
    /// Exclusive range checker
    /// </summary>
    public static bool IsInExcRange(int input, int min, int max)
    {
        // Both ends are outside, so equal min and max reject every input; swapped bounds are
        // accepted as with the inclusive check.
        if (max < min)
            return (input < min && input > max);

        else
            return (input > min && input < max);
    }

    /// <summary>
    /// Exclusive range checker
    /// </summary>
    public static bool IsInExcRange(float input, float min, float max)
    {
        // Same rule as the int overload; a NaN input is never in range.
        if (max < min)
            return (input < min && input > max);

        else
            return (input > min && input < max);
    }

    /// <summary>
    /// Gets the decimal portion of a float.
    /// </summary>
    public static float GetDecimal(float input)
    {
        // Floor rounds toward negative infinity, so the result is always in [0, 1), e.g. -1.25
        // gives 0.75.
        return input - Mathf.Floor(input);
    }

    /// <summary>
    /// Flips an AnimationCurve along an axis.
    /// </summary>
    /// <returns>The animation curve.</returns>
    /// <param name="input">Animation Curve to flip.</param>
    /// <param name="xAxis">X axis to flip it on. The first enter moving up is -1, and the last is 1.</param>
    /// <remarks>This took an embarrasingly long time to write</remarks>
    public static AnimationCurve FlipAnimationCurve(AnimationCurve input, float xAxis = 0.5f)
    {
        AnimationCurve newCurve = new AnimationCurve(input.keys);
        // AnimationCurve.keys hands back a copy, so these old keys survive the removal loop below.
        Keyframe[] oldKeys = input.keys;

        // Remove all the old keys
        for (int keyIndex = newCurve.keys.Length - 1; keyIndex >= 0; keyIndex--)
            newCurve.RemoveKey(keyIndex);

        // Create the new, flipped keyframes
        Keyframe newFrame;
        foreach (Keyframe key in oldKeys)
        {
            newFrame = key;

            // Mirrors the time about xAxis as |2x - t|: with xAxis 0.5 a key at 0.2 moves to 0.8
            // and one at 1 moves to 0.
            newFrame.time = Mathf.Abs((xAxis * 2) - newFrame.time);
            // Reverse the in and out tangents, to avoid "bounce-backs"
            newFrame.inTangent = -key.outTangent;
            newFrame.outTangent = -key.inTangent;

            // Add the flipped key
            newCurve.AddKey(newFrame);
        }

        return newCurve;
    }

    /// <summary>
    /// Translates a sorting enum to a Japanese string.
    /// </summary>
    /// <returns>The sort method to string.</returns>
    /// <param name="method">Method.</param>
    /// <remarks>
    /// To be depricated, sort methods are in the String Files now
    /// </remarks>
    public static string TEMP_TranslateSortMethod(SORT_METHOD method)
    {
        // Any value not listed here, including future enum members, yields "?".
        switch (method)
        {
            case SORT_METHOD.DEFENSE:
                return "耐久力"; // Defense

            case SORT_METHOD.LEVEL:
                return "レベル"; // Level

            case SORT_METHOD.MOVEMENT:
                return "移動力"; // Movement

            case SORT_METHOD.RANK:
                return "ランク"; // Rank 

            case SORT_METHOD.RARITY:
                return "レア度"; // Rarity 

            case SORT_METHOD.RECENT:
                return "入手時期"; // Recent Acquisition 

            case SORT_METHOD.REQ_SKILL:
                return "必要指揮力"; // Required Skill 

            case SORT_METHOD.STENGTH:
                return "攻撃力"; // Strength 

            default:
                return "?";
        }
    }

    /// <summary>
    /// Gets the index value from the last char in the string value. Returns -1 if there wasn't a number.
    /// </summary>
    public static int GetIndexFromStringEnd(string oneDigitStr)
    {
        // Stays -1 when the string holds no digit at all.
        int index = -1;

        // Find the target on the matrix by taking the last int
        for (int letter = oneDigitStr.Length - 1; letter >= 0; letter--)
        {
            // Only the last digit character is read, so "Tab12" gives 2, not 12.
            if (Char.IsDigit(oneDigitStr[letter]))
            {
                index = int.Parse(oneDigitStr[letter].ToString());
                break;
            }
        }

        return index;
    }
}
