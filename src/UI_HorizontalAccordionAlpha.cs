/*
 * Builds a horizontal accordion in Start by clearing existing children, creating numberOfTabs
 * copies of tabPrefab and chaining each tab's window border to the next tab. It records a
 * docked-left position for every tab and docked-right positions after them. SetActiveTab tweens
 * the tabs before the active one to the left, the rest to the right, rescales their button
 * colliders and marks one tab active. Each finished tween refreshes every tab's fields and label
 * visibility. Clicking a tab's button calls OnSlotButtonClicked on the nearest DockManager parent
 * with that tab's GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class UI_HorizontalAccordionAlpha : MonoBehaviour
{
	public HorizontalAccordionTab tabPrefab;
	
	public int accordionLength = 600;
	public int numberOfTabs = 3;
	
	public Color frameColor;
	public Color labelColor;
	public Color labelEffectColor;
	public Color altFrameColor;
	public Color altLabelColor;
	
	private bool initialized = false;
	
	private List<HorizontalAccordionTab> tabs = new List<HorizontalAccordionTab>();
	/// <summary>
	/// Holds numberOfTabs left positions followed by numberOfTabs - 1 right positions.
	/// </summary>
	private List<Vector3> tabPos = new List<Vector3>();
	
	/// <summary>
	/// Takes a 1-based tab number.
	/// </summary>
	public int ActiveTab
	{
		set { SetActiveTab(value); }
	}
	
	void Start()
	{
        foreach (Transform child in this.transform)
        {
            Destroy(child.gameObject);
        }
		Debug.Log("Initializing Horizontal Accordion Tab with length of " + accordionLength);
		for (int i = 0; i < numberOfTabs; i++)
		{
			HorizontalAccordionTab curTab = Instantiate(tabPrefab) as HorizontalAccordionTab;
			GameObject tab = curTab.gameObject;
			tab.transform.parent = this.transform;
			// Every tab starts at the accordion's left end before being offset.
			tab.transform.localPosition = new Vector3((float)accordionLength / -2f, 0, 0);
			tab.transform.localScale = this.transform.localScale;
			tab.name = "Tab " + (i + 1);
			
			if(curTab != null)
			{
				curTab.Initialize((i + 1));
				
				tabs.Add(tab.GetComponent<HorizontalAccordionTab>());
						
				if(i >= 1)
				{
					// Anchors the previous tab's window to this tab, which is why each tab is
					// attached only after its successor exists.
					tabs[(i - 1)].AttachBordersToOtherTab(curTab);
				}
						
				// The 4 is added once, not per tab. For example, with length 600 and frame width
				// 40, the offsets are -296, -256 and -216.
				curTab.transform.localPosition = new Vector3(curTab.transform.localPosition.x + (i * curTab.TabBorderSprites[0].width + 4), 0f, 0f);
				EventDelegate evt = new EventDelegate(NGUITools.FindInParents<DockManager>(this.transform), "OnSlotButtonClicked");
				EventDelegate.Parameter param = new EventDelegate.Parameter(tab, "gameObject");
				
				evt.parameters.SetValue(param, 0);
				EventDelegate.Add(curTab.tabSelectorButton.onClick, evt);
				
				tabPos.Add(tab.transform.localPosition);
				
				if(i >= numberOfTabs - 1)
				{
					List<Vector3> tempTabPos = new List<Vector3>();
					for(int j = 0; j < numberOfTabs - 1; j++)
					{
						// The right slots mirror the left ones. For example, 296 and 256 are
						// reversed to 256 and 296, giving 5 = 2 × 3 - 1 entries in total.
						tempTabPos.Add(new Vector3((float)accordionLength / 2f - (j * curTab.TabBorderSprites[0].width + 4), 0f, 0f));
					}
					tempTabPos.Reverse();
					tabPos.AddRange(tempTabPos);
							
					GameObject end = new GameObject("Accordion End");
					end.transform.parent = this.transform;
					end.transform.localScale = Vector3.one;
					end.transform.localPosition = tabPos[(tabPos.Count - 1)];
					// The last tab's border runs to an empty object placed at the rightmost slot.
					curTab.AttachBordersToTransform(end.transform);
							
					if(tabPos.Count != (this.numberOfTabs * 2) - 1)
					{
						Debug.LogWarning("Number of tab positions does not match the estimated required (" + (this.numberOfTabs * 2 - 1) + ").");
					}
			
				}
				
				// Set once any tab succeeds, which lets SetActiveTab run.
				initialized = true;
			}
			else
			{
				// Stops building at the first tab whose instance is not a HorizontalAccordionTab.
				Debug.LogError("Illegitimate tabPrefab set for " + this.name);
				break;
			}
		}

        ApplyColorSchemeToTabs();
        SetActiveTab(1);
	}
	
	public void ForceFieldsToUpdate()
	{
		foreach(HorizontalAccordionTab t in this.tabs)
		{
			if(t.IsInitialized)
			{
				t.UpdateFields();
				t.CheckIfLabelsAreVisible();
			}	
		}
	}
	
	public void SetActiveTab(int activeTab)
	{
		if(initialized)
		{	
			for(int i = 0; i < numberOfTabs; i++)
			{
				if(i < activeTab)
				{
					HOTween.To(tabs[i].transform, 
					           0.25f, 
					           new TweenParms()
						.Prop("localPosition", tabPos[i])
						.OnComplete((x) => 
						           { 
							ForceFieldsToUpdate(); 
						})
						);
					// Tabs further left get wider colliders. For example, with 3 tabs and tab 3
					// active, tab 1 gets 3 / 3 = 1 and tab 2 gets 3 / 2 = 1.5.
					tabs[i].ColliderSizeMultiplier = (i < activeTab - 1) ? ((float)this.numberOfTabs / (float)(activeTab - i)) :  1;
				}
				else
				{
					HOTween.To(tabs[i].transform, 
					           0.25f, 
					           new TweenParms()
						.Prop("localPosition", tabPos[i + this.numberOfTabs - 1])
						.OnComplete((x) => { ForceFieldsToUpdate(); })
						);
					// The ratio (n - i) / n is at most 1 for i ≥ 0, so the clamp yields 1.
					tabs[i].ColliderSizeMultiplier = Mathf.Clamp((((float)(this.numberOfTabs - i) / (float)this.numberOfTabs)), 1f, 1.75f);
				}				
				
				// Only index activeTab - 1 is active; any other value leaves no tab active.
				tabs[i].SetActive(i == (activeTab - 1));
			}
		}
	}
	
	public void ApplyColorSchemeToTabs()
	{
		foreach(HorizontalAccordionTab thisTab in this.tabs)
		{
			thisTab.ApplyColorScheme(frameColor, labelColor, labelEffectColor, altFrameColor, altLabelColor);
		}
	}
}
