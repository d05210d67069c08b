// Part of the Unity engine stand-in: the editor's namespaces, which the game's editor script names and takes nothing from.
namespace UnityEditor
{
	// Marks the namespace; the editor itself is not here.
	static class EditorNamespace
	{
	}
}

namespace UnityEditor.Sprites
{
	// Marks the namespace; the sprite packer is not here.
	static class SpritesNamespace
	{
	}
}
