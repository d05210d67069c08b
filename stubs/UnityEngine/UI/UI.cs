// Part of the Unity engine stand-in: uGUI components keep their values; nothing is drawn.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class VertexHelper
	{
		/// <summary>
		/// Does nothing in this stub; Unity's VertexHelper.Clear empties its vertex and index
		/// lists.
		/// </summary>
		public void Clear () { }
	}

	public abstract class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;

		public RectTransform rectTransform { get { return transform as RectTransform; } }

		protected virtual void OnPopulateMesh (VertexHelper vh) { }
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }

		/// <summary>
		/// Stored as given in this stub; Unity clamps fillAmount to the range 0 to 1.
		/// </summary>
		public float fillAmount { get; set; } = 1f;
	}

	public class Text : Graphic
	{
		public virtual string text { get; set; } = "";

		public int fontSize { get; set; } = 14;

		public bool resizeTextForBestFit { get; set; }
	}

	public struct ColorBlock
	{
		public Color normalColor { get; set; }
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;

		public ColorBlock colors { get; set; } = new ColorBlock { normalColor = Color.white };
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent ();
	}

	public class Scrollbar : Selectable
	{
		public float value { get; set; }
	}

	public class InputField : Selectable
	{
		public string text { get; set; } = "";
	}

	public class ScrollRect : UIBehaviour
	{
		public enum MovementType
		{
			Elastic = 1,
			Clamped = 2,
		}

		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		public MovementType movementType { get; set; } = MovementType.Elastic;

		public Scrollbar verticalScrollbar { get; set; }

		public float verticalNormalizedPosition { get; set; }

		public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent ();

		public virtual void OnBeginDrag (PointerEventData eventData) { }

		public virtual void OnEndDrag (PointerEventData eventData) { }
	}

	public class CanvasScaler : UIBehaviour
	{
		public Vector2 referenceResolution { get; set; } = new Vector2 (800f, 600f);
	}

	public class LayoutElement : UIBehaviour
	{
		public virtual float minHeight { get; set; } = -1f;
	}
}
