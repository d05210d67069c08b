/*
 * Runs one tab of a horizontal accordion, built from a selector button at child 0 and a content
 * window at child 1. Initialize sorts the sprites and labels under those children into lists by
 * their names. AttachBordersToOtherTab or AttachBordersToTransform then anchor the window border
 * sprites so they span from this tab's frame to the next tab or to an end point. Each frame,
 * Update compares the first window border's width with the previous frame's width and plays
 * TweenAlpha components on the window's widgets as it widens or narrows. Subclasses fill in
 * UpdateFields, ApplyColorScheme and SetActive, which do nothing here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class HorizontalAccordionTab : MonoBehaviour
{
	#region Instance Variables
	/// <summary>
	/// Filled by Initialize with the window children whose name ends in the word "border". Element
	/// 0 drives width tracking and the label visibility checks, so it must not be empty once the
	/// tab is initialized.
	/// </summary>
	[SerializeField]
	protected List<UISprite> windowBorder;
	/// <summary>
	/// Sprites under the button whose name contains "frame", in any case. Element 0 is the left
	/// anchor target for every window border.
	/// </summary>
	[SerializeField]
	protected List<UISprite> tabSelectBorder;
	/// <summary>
	/// Every sprite under the button that is not a frame sprite.
	/// </summary>
	[SerializeField]
	protected List<UISprite> activeStateSprites;
	
	/// <summary>
	/// Labels are added in child order, not in the order of the number at the end of their names.
	/// </summary>
	[SerializeField]
	protected List<UILabel> dataFieldNameLabels;
	[SerializeField]
	protected List<UILabel> dataFieldValueLabels;
	
	/// <summary>
	/// Set only at the end of Initialize. Update does nothing until then.
	/// </summary>
	[SerializeField]
	protected bool initialized;
	
	public UIButton tabSelectorButton;
	
	[SerializeField]
	protected int prevWindowWidth = 9999;//a really big number to start things off right
	
	[SerializeField]
	protected bool shifting;

    /// <summary>
    /// The button's collider size as captured in Initialize; ColliderSizeMultiplier always scales
    /// from this value, so repeated sets do not compound.
    /// </summary>
    protected Vector3 origBoxColliderSize;
	#endregion
	
	#region Accessors
	public bool IsInitialized
	{
		get { return initialized; }
	}
	
	public List<UISprite> TabBorderSprites
	{
		get { return tabSelectBorder; }
	}
	
	public List<UISprite> WindowBorderSprites
	{
		get { return windowBorder; }
	}

    public float ColliderSizeMultiplier
    {
        set
        {
            // Scales x and z but keeps y. For example, an original size of (100, 40, 1) with a
            // value of 1.5 becomes (150, 40, 1.5). Only meaningful after Initialize has captured
            // the original size.
            BoxCollider bc = tabSelectorButton.GetComponentInChildren<BoxCollider>();
            bc.size = new Vector3(this.origBoxColliderSize.x * value, this.origBoxColliderSize.y, this.origBoxColliderSize.z * value);
        }
    }
	#endregion
	
	/// <summary>
	/// Override hooks for subclasses; the accordion calls them during refreshes, colour setup and
	/// tab switching.
	/// </summary>
	public virtual void UpdateFields()
	{
	}
	
	public virtual void ApplyColorScheme(Color frameColor, Color textColor, Color bgColor, Color altFrameColor, Color altTextColor)
	{
	}
	
	public virtual void SetActive(bool active)
	{
	}

    /// <summary>
    /// Expects child 0 to carry a UIButton and a BoxCollider with a UILabel below it, and child 1
    /// to be the window. Entries are appended without clearing the lists, so a second call adds
    /// duplicates.
    /// </summary>
    public virtual void Initialize(int tabNumber)
    {
        GameObject tabButton = this.transform.GetChild(0).gameObject;
        GameObject tabWindow = this.transform.GetChild(1).gameObject;

        tabSelectorButton = tabButton.GetComponent<UIButton>();
        tabSelectorButton.GetComponentInChildren<UILabel>().text = tabNumber.ToString();
        origBoxColliderSize = tabSelectorButton.GetComponent<BoxCollider>().size;
        foreach (UISprite sprite in tabButton.GetComponentsInChildren<UISprite>())
        {
            if (sprite.name.ToLower().Contains("frame"))
            {
                tabSelectBorder.Add(sprite);
            }
            else
            {
                activeStateSprites.Add(sprite);
            }
        }

        foreach (Transform child in tabWindow.transform)
        {
            string name = child.name.ToLower();
            // Only the last space-separated word, and for labels the word before it, decide the
            // category. For example, "Field Name 2" splits into field, name, 2: the 2 parses as a
            // number and "name" routes the label to the name list.
            string[] nameSplit = name.Split(' ');
            if (nameSplit[nameSplit.Length - 1] == "border" && child.GetComponent<UISprite>() != null)
            {
                windowBorder.Add(child.GetComponent<UISprite>());
            }
            else
            {
                int num;
                // The parsed number is discarded; it only marks the child as a data field label.
                if (int.TryParse(nameSplit[nameSplit.Length - 1], out num) && child.GetComponent<UILabel>() != null)
                {
                    if (nameSplit[nameSplit.Length - 2] == "name")
                    {
                        dataFieldNameLabels.Add(child.GetComponent<UILabel>());
                    }
                    else if (nameSplit[nameSplit.Length - 2] == "value")
                    {
                        dataFieldValueLabels.Add(child.GetComponent<UILabel>());
                    }
                }
            }
        }
        
        initialized = true;
    }
	
	/// <summary>
	/// Stretches each window border from this tab's frame to the next tab's frame. Nothing is
	/// anchored unless all three sprite lists are non-empty; otherwise the counts are logged.
	/// </summary>
	public void AttachBordersToOtherTab(HorizontalAccordionTab nextTab)
	{
		if(WindowBorderSprites.Count > 0 && nextTab.TabBorderSprites.Count > 0 && TabBorderSprites.Count > 0)
		{
			foreach(UISprite windowSprite in WindowBorderSprites)
			{
				windowSprite.ResetAnchors();
				windowSprite.leftAnchor.target = tabSelectBorder[0].transform;
				windowSprite.rightAnchor.target = nextTab.TabBorderSprites[0].transform;
						
				windowSprite.rightAnchor.Set(0f, 0f);
				windowSprite.leftAnchor.Set(0f, 0f);
				// Pushes the left edge in by the frame width minus 4. With a 40-wide frame, the
				// border starts 36 units past the frame's left side.
				windowSprite.leftAnchor.absolute = tabSelectBorder[0].width - 4;
				
				windowSprite.enabled = false;
				windowSprite.enabled = true;//the anchors will not move unless you "wake up" the sprite
			}
		}
		else
		{
			Debug.LogWarning("AccordionTab: Failed to connect accordion tabs by virtue of sprite reference failure.");
				
			Debug.LogWarning(
					string.Format("{0}, {1}, {2}, {3}"
						, WindowBorderSprites.Count
						, nextTab.TabBorderSprites.Count
						, TabBorderSprites.Count
						, nextTab.tabSelectorButton != null)
					);	
		}
	}
	
	/// <summary>
	/// Counterpart for the last tab, which has no next tab; the right edge anchors to the given
	/// transform with a fixed 482 offset instead of a sprite.
	/// </summary>
	public void AttachBordersToTransform(Transform p)
	{
		foreach(UISprite windowSprite in WindowBorderSprites)
		{
			windowSprite.ResetAnchors();
			windowSprite.leftAnchor.target = tabSelectBorder[0].transform;
			windowSprite.rightAnchor.target = p.transform;
						
			windowSprite.rightAnchor.Set(0f, 482f);
			windowSprite.leftAnchor.Set(0f, 0f);
			windowSprite.leftAnchor.absolute = tabSelectBorder[0].width - 4;
				
			windowSprite.enabled = false;
			windowSprite.enabled = true;//the anchors will not move unless you "wake up" the sprite
		}
	}
	
	public void Update()
	{
		if(initialized)
		{
			// For example, a width of 300 last frame and 320 now counts as expanding. Equal widths
			// trigger no check.
			if(prevWindowWidth < this.WindowBorderSprites[0].width) //expanding
			{
				CheckIfLabelsAreVisible(true);
			}
			else if(prevWindowWidth > this.WindowBorderSprites[0].width) //shrinking
			{
				CheckIfLabelsAreVisible(false);
			}
			
			// Stored every frame, so only a change between consecutive frames triggers a check.
			prevWindowWidth = WindowBorderSprites[0].width;
		}
	}
	
	/// <summary>
	/// Checks both directions at once; the accordion calls it after fields update, when no width
	/// change is available.
	/// </summary>
	public void CheckIfLabelsAreVisible()
	{
		foreach(UIWidget widget in this.transform.GetChild(1).gameObject.GetComponentsInChildren<UIWidget>())
		{
			
			// The threshold is the first border's x plus half its width, and each widget's right
			// end is its x plus its width. Widgets ending left of the threshold play in reverse,
			// and those ending right of it play forward; an exact tie plays neither.
			float leftMostPosition = this.windowBorder[0].transform.localPosition.x + (this.windowBorder[0].width * 0.5f);
			float rightMostPosition = widget.transform.localPosition.x + widget.width;
			if(leftMostPosition > rightMostPosition)
			{
				TweenAlpha label = widget.GetComponent<TweenAlpha>();
				// A tween that is already running is left alone, so it is not restarted mid-play.
				if(label != null && !label.enabled)
				{
					label.duration = 0.24f;
					// Staggers by child order. For example, sibling index 5 waits 0.04 s.
					label.delay = ((float)label.transform.GetSiblingIndex() * 0.008f);
					label.PlayReverse();
				}
			}
			else if(leftMostPosition < rightMostPosition)
			{
				TweenAlpha label = widget.GetComponent<TweenAlpha>();
				if(label != null && !label.enabled)
				{
					label.duration = 0.03f;
					label.delay = 0f;
					label.PlayForward();
				}
			}
		}
	}
	
	/// <summary>
	/// Same tests as the parameterless version, but only reverses while expanding and only plays
	/// forward while shrinking.
	/// </summary>
	public void CheckIfLabelsAreVisible(bool expanding)
	{
		foreach(UIWidget widget in this.transform.GetChild(1).gameObject.GetComponentsInChildren<UIWidget>())
		{
			
			float leftMostPosition = this.windowBorder[0].transform.localPosition.x + (this.windowBorder[0].width * 0.5f);
			float rightMostPosition = widget.transform.localPosition.x + widget.width;
			if(leftMostPosition > rightMostPosition && expanding)
			{
				TweenAlpha label = widget.GetComponent<TweenAlpha>();
				if(label != null && !label.enabled)
				{
					label.duration = 0.24f;
					label.delay = ((float)label.transform.GetSiblingIndex() * 0.008f);
					label.PlayReverse();
				}
			}
			else if(leftMostPosition < rightMostPosition && !expanding)
			{
				TweenAlpha label = widget.GetComponent<TweenAlpha>();
				if(label != null && !label.enabled)
				{
					label.duration = 0.03f;
					label.delay = 0f;
					label.PlayForward();
				}
			}
		}
	}
}
