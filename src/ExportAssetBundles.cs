/*
 * Declares an empty class alongside the editor namespaces.
 */
using UnityEditor;
using UnityEditor.Sprites;

public class ExportAssetBundles
{
}
