/*
 * Handles one unit icon on the sale screen, toggling it in or out of the sale selection and
 * keeping the running total and numbering in step. The ms_tab PlayerPrefs value for the loaded
 * scene picks the scene manager, unit or pilot, that holds the shared count, limit, total_price
 * and sort_objs. Taps (releases under 0.4 s) select the icon; holds over 0.4 s open the detail
 * prefab. SR and SRP icons pass through the manager's ChkSR before being checked, while unchecking
 * them skips it.
 */
using UnityEngine;
using Evmelio.Common;
using Evmelio.Dock;

/*
 * 機体売却
 */
public class MSPopSaleScript : MonoBehaviour {
	
	public GameObject msPilotDetailedPrefab;
	
	private float mTime = 0.0f;
	private bool press;
	
	/// <summary>
	/// Set on each selection from the scene manager the tab points to, and null until the first
	/// selection.
	/// </summary>
	AbstractDockSaleSceneController saleController;
	
	void Update()
	{
		if (this.press == true)
		{
			UIScrollView view = transform.parent.GetComponent<UIScrollView>();
			
			if (view.isDragging == true)
			{
				this.press = false;
				return;
			}
			
			mTime += Time.deltaTime;
			if (mTime > 0.4f)
			{
				this.press = false;
				this.OnPressedIconButton();
			}
		}
	}
	
	public void SelectMSIcon()
	{
		
		// The sound plays even when the icon is blocked.
		SingletonMonoBehaviour<SoundManagerScript>.Instance.PlaySEonPushInnerMenuButton();
		
		// block 状態の場合は選択できない
		if (transform.FindChild("Block").gameObject.activeInHierarchy) 
			return;
		
		GameObject chkFrame = transform.FindChild ("ChkFrame").gameObject;
		string user_unit_id = transform.FindChild ("user_unit_id").GetComponent<UILabel> ().text;
		string label = transform.FindChild ("ChkFrame/Label").GetComponent<UILabel> ().text;
		
		// Tab 0 uses the unit sale manager and any other value uses the pilot sale manager. The
		// key is prefixed with the scene name, so a scene named X reads "Xms_tab".
		if (PlayerPrefs.GetInt (Application.loadedLevelName + "ms_tab", 0) == 0) {
			
			// scene controller
			saleController = GameObject.Find ("DockSaleSceneScript").GetComponent<DockSaleSceneManager> ();
			
			if (transform.FindChild ("Rarity").GetComponent<UISprite> ().spriteName == "ico_rearity_sr" || transform.FindChild ("Rarity").GetComponent<UISprite> ().spriteName == "ico_rearity_srp") {
				
				// An unchecked SR icon is offered to ChkSR only while the limit has room; a
				// checked one is unchecked straight away.
				if (!chkFrame.activeInHierarchy) {
					if (saleController.max_select_count > saleController.total_select_count) {
						saleController.srChkObj = gameObject;
						saleController.ChkSR ();
					}
				} else {
					SelectMSIcon_forSR ();
				}
				
			} else {
				
				long total = saleController.GetComponent<DockSaleSceneManager> ().total_price;
				
				// A checked icon leaves sort_objs and its price is subtracted. An unchecked icon
				// is added only while total_select_count is below max_select_count.
				if (chkFrame.activeSelf) {
					
					saleController.total_select_count--;
					
					saleController.sort_objs.Remove (user_unit_id);
					
					chkFrame.SetActive (false);
					// The Price label must hold plain digits, because int.Parse rejects group
					// separators such as "1,200".
					total -= int.Parse (gameObject.transform.FindChild ("Price").GetComponent<UILabel> ().text);
					
				} else if (saleController.max_select_count > saleController.total_select_count) {
					
					saleController.total_select_count++;
					chkFrame.SetActive (true);
					saleController.sort_objs.Add (user_unit_id);
					total += int.Parse (gameObject.transform.FindChild ("Price").GetComponent<UILabel> ().text);
				}
				
				// Runs even at the limit, where the total is unchanged but still written back.
				this.SetSelectSale (total);
				
				this.SetSelectIndexAndCount ();
			}
		} else {
			
			// scene controller
			saleController = GameObject.Find ("DockPilotSaleSceneScript").GetComponent<DockPilotSaleSceneManager> ();
			
			if (transform.FindChild ("Rarity").GetComponent<UISprite> ().spriteName == "ico_rearity_sr" || transform.FindChild ("Rarity").GetComponent<UISprite> ().spriteName == "ico_rearity_srp") {
				if (!chkFrame.activeInHierarchy) {
					if (saleController.max_select_count > saleController.total_select_count) {
						saleController.srChkObj = gameObject;
						saleController.ChkSR ();
					}
				} else {
					SelectMSIcon_forSR ();
				}
			} else {
				
				long total = saleController.total_price;
				
				if (chkFrame.activeSelf) {
					
					saleController.total_select_count--;
					
					saleController.sort_objs.Remove (user_unit_id);
					
					chkFrame.SetActive (false);
					total -= int.Parse (gameObject.transform.FindChild ("Price").GetComponent<UILabel> ().text);
					
				} else if (saleController.max_select_count > saleController.total_select_count) {
					
					saleController.total_select_count++;
					chkFrame.SetActive (true);
					saleController.sort_objs.Add (user_unit_id);
					total += int.Parse (gameObject.transform.FindChild ("Price").GetComponent<UILabel> ().text);
				}
				
				this.SetSelectSale (total);
				
				this.SetSelectIndexAndCount ();
			}
		}
	}
	
	/// <summary>
	/// Toggles the icon the same way as the non-SR branch of SelectMSIcon, without the rarity check
	/// or the sound.
	/// </summary>
	public void SelectMSIcon_forSR()
	{
		// block 状態の場合は選択できない
		if (transform.FindChild("Block").gameObject.activeInHierarchy)
			return;
		
		GameObject chkFrame = transform.FindChild("ChkFrame").gameObject;
		string user_unit_id = transform.FindChild("user_unit_id").GetComponent<UILabel>().text;
		string label = transform.FindChild("ChkFrame/Label").GetComponent<UILabel>().text;
		
		if(PlayerPrefs.GetInt(Application.loadedLevelName + "ms_tab",0) == 0)
		{
			// scene controller
			saleController = GameObject.Find("DockSaleSceneScript").GetComponent<DockSaleSceneManager>();
		}
		else
		{
			// scene controller
			saleController = GameObject.Find("DockPilotSaleSceneScript").GetComponent<DockPilotSaleSceneManager>();
		}
		
		long total = saleController.total_price;
		
		if(chkFrame.activeSelf)
		{
			saleController.total_select_count--;
			
			saleController.sort_objs.Remove(user_unit_id);
			
			chkFrame.SetActive(false);
			total -= int.Parse(gameObject.transform.FindChild("Price").GetComponent<UILabel>().text);
		}
		else if(saleController.max_select_count > saleController.total_select_count)
		{
			saleController.total_select_count++;
			chkFrame.SetActive(true);
			saleController.sort_objs.Add(user_unit_id);
			total += int.Parse(gameObject.transform.FindChild("Price").GetComponent<UILabel>().text);
		}
		
		this.SetSelectSale(total);
		
		this.SetSelectIndexAndCount();
	}
	
	public void OnPressedIconButton()
	{
		Evmelio.Common.SingletonMonoBehaviour<SoundManagerScript>.Instance.PlaySEonPushMSPilotIcon();
		string user_unit_id = transform.FindChild("user_unit_id").GetComponent<UILabel>().text;
		PlayerPrefs.SetString("dock_user_unit_id", user_unit_id);
		Instantiate(msPilotDetailedPrefab);
		
	}
	
	
	
	public void ChkPress()
	{
		press = true;
		mTime = 0.0f;
	}
	
	public void ChkRelease()
	{
		if(!press){ return; }
		
		press = false;
		
		// Only a tap shorter than 0.4 s selects the icon.
		if(mTime < 0.4f)
		{
			this.SelectMSIcon();
		}
	}
	
	private void SetSelectSale(long totalPrice)
	{
		saleController.total_price = totalPrice;
		
		// "#,0" groups thousands, so 1234567 shows as 1,234,567 under a comma-separator culture.
		GameObject.Find("TotalSale").GetComponent<UILabel>().text = string.Format("{0:#,0}", totalPrice);
	}
	
	private void SetSelectIndexAndCount()
	{
		// Not initialized then return
		if ( this.saleController == null ) return;

		// Numbers the checked icons in sort_objs order, starting at 1. With sort_objs [a, b], the
		// icons show 1 and 2 and SelectCount shows "2/max".
		int index = 1;
		
		foreach(string id in saleController.sort_objs)
		{
			// Each id scans every MSListIcon-tagged object, so the cost grows with the number of
			// ids times the number of icons.
			foreach(GameObject obj in GameObject.FindGameObjectsWithTag("MSListIcon"))
			{
				if(obj.transform.FindChild("user_unit_id").GetComponent<UILabel>().text == id)
				{
					obj.transform.FindChild("ChkFrame/Label").GetComponent<UILabel>().text = index.ToString();
				}
			}
			index++;
		}
		
		// index ends one past the last number, so index - 1 equals the number of ids in sort_objs.
		GameObject.Find("SelectCount").GetComponent<UILabel>().text = (index - 1).ToString() + "/" + saleController.max_select_count;	
	}
}
