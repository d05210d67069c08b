/*
 * Handles a pilot icon in the sale list. A short press toggles the pilot in or out of the sale
 * selection, and a press over 0.4 s opens the detail popup on release. The selection lives in
 * DockPilotSaleSceneManager: its count, ordered ID list and total price are updated here. Each
 * selected icon's badge is then renumbered by its order in that list.
 */
using UnityEngine;
using Evmelio.Common;

public class PilotPopSaleScript : MonoBehaviour
{
    public GameObject msPilotDetailedPrefab;
    private float mTime = 0;
    private bool press = false;

    void Update()
    {
        // Here the hold is only timed. The action is chosen on release.
        if (this.press)
        {

            mTime += Time.deltaTime;
        }
    }
    public void SelectMSIcon()
    {
        // Works on a local copy of the total and writes it back at the end.
        long total_price = GameObject.Find("DockPilotSaleSceneScript").GetComponent<DockPilotSaleSceneManager>().total_price;
        if (gameObject.transform.FindChild("ChkFrame").gameObject.activeSelf == true)
        {

            GameObject.Find("DockPilotSaleSceneScript").GetComponent<DockPilotSaleSceneManager>().total_select_count--;
            GameObject.Find("DockPilotSaleSceneScript").GetComponent<DockPilotSaleSceneManager>().sort_objs.Remove(transform.FindChild("user_unit_id").GetComponent<UILabel>().text);

            gameObject.transform.FindChild("ChkFrame").gameObject.SetActive(false);


            // The Price label text must parse as an int. The price is subtracted on deselect and
            // added on select.
            total_price -= int.Parse(gameObject.transform.FindChild("Price").GetComponent<UILabel>().text);
        }
        else
        {
            // A pilot is added only while the count is below max_select_count. At the limit the
            // tap changes nothing, but the labels are still refreshed.
            if (GameObject.Find("DockPilotSaleSceneScript").GetComponent<DockPilotSaleSceneManager>().max_select_count > GameObject.Find("DockPilotSaleSceneScript").GetComponent<DockPilotSaleSceneManager>().total_select_count)
            {

                GameObject.Find("DockPilotSaleSceneScript").GetComponent<DockPilotSaleSceneManager>().total_select_count++;

                gameObject.transform.FindChild("ChkFrame").gameObject.SetActive(true);
               
                GameObject.Find("DockPilotSaleSceneScript").GetComponent<DockPilotSaleSceneManager>().sort_objs.Add(transform.FindChild("user_unit_id").GetComponent<UILabel>().text);
                total_price += int.Parse(gameObject.transform.FindChild("Price").GetComponent<UILabel>().text);
            }
        }
        // Numbers each selected icon by its position in sort_objs. For example, with IDs [a, b],
        // b's badge shows 2. After the loop, count is one more than the number selected.
        int count = 1;
        foreach (string id in GameObject.Find("DockPilotSaleSceneScript").GetComponent<DockPilotSaleSceneManager>().sort_objs)
        {

            foreach (UnityEngine.GameObject i in GameObject.FindGameObjectsWithTag("MSListIcon"))
            {
                if (i.transform.FindChild("user_unit_id").GetComponent<UILabel>().text == id)
                {
                    i.transform.FindChild("ChkFrame/Label").GetComponent<UILabel>().text = count.ToString();
                }
            }
            count++;
        }

        GameObject.Find("DockPilotSaleSceneScript").GetComponent<DockPilotSaleSceneManager>().total_price = total_price;
        
        GameObject.Find("TotalSale").GetComponent<UILabel>().text = string.Format("{0}",total_price);
        // Shown as selected/max, for example 3/10.
        GameObject.Find("SelectCount").GetComponent<UILabel>().text = (count-1).ToString() + "/" + GameObject.Find("DockPilotSaleSceneScript").GetComponent<DockPilotSaleSceneManager>().max_select_count
            ;
    }

    public void OnPressedIconButton()
    {
        SoundManagerScript.Instance.PlaySEonPushMSPilotIcon();

        string unit_id = gameObject.transform.FindChild("user_unit_id").GetComponent<UILabel>().text;
        PlayerPrefs.SetString("dock_user_unit_id", unit_id);

        Instantiate(msPilotDetailedPrefab);
    }
		public void ChkPress(){
				this.press=true;
				mTime  =0;
		}
		
		public void ChkRelease(){
				// This release has no early return and no drag check, so every release either
				// opens details or toggles the selection.
				this.press=false;
				if(mTime>0.4f){
						OnPressedIconButton();
				}else{
						SelectMSIcon();
				}
		}
}
