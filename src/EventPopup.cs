/*
 * Builds a scrolling list of event banner cells from parsed JSON dictionaries and plays them in
 * with a staggered animation. ShowPopup stores the list and calls GeneratePopupCell once per
 * entry. That method fills the cell's status text, medal counts and event period, and starts an
 * asynchronous banner download. Each cell's show tween is then inserted into the popup's own show
 * sequence, so one sequence drives the whole appearance. Banner textures arrive later through
 * request callbacks, so a cell can be visible before its image loads. Close plays the close tween
 * before running the base close, but the close button skips the tween.
 */
using UnityEngine;
using System.Collections;
using FenvaTo.ServerRequest;
using Holoville.HOTween;
using Evmelio.Manager;
using Evmelio.Common;
using FenvaTo;
using System;
using System.Collections.Generic;
using System.Globalization;

public class EventPopup : AbstractPopup
{
	public GameObject cellPrefab;
	public Transform parentTransform;
	public UILabel popupTitle;
	public UIProgressBar scrollBar;

	private IList eventJSONList;
	private const float APPEAR_DURATION = 0.3f;
	private const float DELAY_APPEAR_NEXT_CELL = 0.1f;

	public void ShowPopup(IList jsonList)
	{
		eventJSONList = jsonList;

		Sequence animation = GetShowMotion();
		// Cell tweens begin once the popup's 0.3s appear motion is due to end. Each further cell
		// starts 0.1s later, capped at 1s: cells start at 0.3s, 0.4s and so on up to about 1.0s
		// for the eighth, and every later cell starts at 1.0s.
		float currentDelay = APPEAR_DURATION;
		// A null or empty list still shows the empty popup frame.
		if (eventJSONList != null && eventJSONList.Count > 0)
		{
			foreach (IDictionary eventJSON in eventJSONList)
			{
				EventPopupCell cell = GeneratePopupCell(eventJSON);

				// Insert places the tween at an absolute time in the sequence, so cell tweens
				// overlap instead of queuing.
				animation.Insert(currentDelay, cell.GetShowMotion());
				currentDelay = Mathf.Min(1f, currentDelay + DELAY_APPEAR_NEXT_CELL);
			}
		}
		animation.Play();
		base.Show();
	}

	public override void Close()
	{
		Sequence sequence = GetCloseMotion();
		// base.Close is appended as a callback after the close motion, so the popup stays up until
		// the tween ends.
		sequence.AppendCallback(base.Close);
		sequence.Play();
	}

	private EventPopupCell GeneratePopupCell(IDictionary jsonDict)
	{
		GameObject cellObj = GameObject.Instantiate(cellPrefab) as GameObject;

		// Reparenting keeps the world scale, which changes the local scale, so it is reset to one
		// to keep the prefab's size.
		cellObj.transform.parent = parentTransform;
		cellObj.transform.localScale = Vector3.one;
		EventPopupCell cell = cellObj.GetComponent<EventPopupCell>();

		// The download only starts here; the texture is assigned later by the success callback.
		DowloadBannerImage(cell.titleTexture, jsonDict["banner"] as string);
		cell.linkString = jsonDict["link"] as string;
        cell.bannerId = jsonDict["id"].ToString();
        // Badge visibility for this id is decided by EventBadgeCounter;
        // EventPopupCell.OnPressedCell marks the same id read.
        EventBadgeCounter.SetActiveBannerBadge(EventBadgeCounter.BannerType.EventObject, cell.bannerId, cell.badgeObject);

		//開催状況
		string status = jsonDict["status"] as string;
		// A status matching none of the compared strings leaves the label with its prefab text.
		if (status.Equals("enrty"))
		{
			cell.statusLabel.text = "募集中";
		}
		else if (status.Equals("notify"))
		{
			cell.statusLabel.text = "告知";
		}
		else if (status.Equals("active"))
		{
			cell.statusLabel.text = "開催中";
		}
		else if(status.Equals("wait"))
		{
			cell.statusLabel.text = "集計中";
		}
		else if(status.Equals("end"))
		{
			cell.statusLabel.text = "終了";
		}

		IDictionary datas = jsonDict["datas"] as IDictionary;
		if(datas != null)
		{
			IList medalDatas = datas["medals"] as IList;
			if( medalDatas != null)
			{
				// Types other than gold, silver and bronze are ignored, and a repeated type
				// overwrites the earlier count. Sprites of absent types keep their prefab state.
				foreach (IDictionary medal in medalDatas)
				{
					string type = medal["type"] as string;
					int count = Convert.ToInt32( medal["count"] );

					if(type.Equals("gold"))
					{
						cell.goldMedalSprite.gameObject.SetActive( true );
						cell.goldMedalLabel.gameObject.SetActive( true );

						// A count of 3 shows as "x3".
						cell.goldMedalLabel.text = "x" + count.ToString();
					}
					else if(type.Equals("silver"))
					{
						cell.silverMedalSprite.gameObject.SetActive( true );
						cell.silverMedalLabel.gameObject.SetActive( true );

						cell.silverMedalLabel.text = "x" + count.ToString();
					}
					else if(type.Equals("bronze"))
					{
						cell.bronzeMedalSprite.gameObject.SetActive( true );
						cell.bronzeMedalLabel.gameObject.SetActive( true );

						cell.bronzeMedalLabel.text = "x" + count.ToString();
					}
				}
				// The medal panel is shown even when the medal list is empty.
				cell.medalGameObject.SetActive(true);
			}
			else
			{	//メダルパネル非表示
				cell.medalGameObject.SetActive(false);
			}

			//期間
			cell.periodGameObject.SetActive( true );
			IDictionary periodData = datas["period"] as IDictionary;
			if(periodData != null)
			{
				string fromStr = periodData["from"] as string;
				string toStr = periodData["to"] as string;

				// The text must match the pattern exactly or ParseExact throws FormatException.
				// The label drops the year and seconds and joins both ends with a full-width
				// tilde.
				DateTime from = DateTime.ParseExact( fromStr , "yyyy-MM-dd HH:mm:ss" , CultureInfo.InvariantCulture );
				DateTime to = DateTime.ParseExact( toStr , "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture );

				cell.periodLabel.text = from.ToString("MM/dd HH:mm") + "～" + to.ToString("MM/dd HH:mm");
			}
		}

		return cell;
	}

	private void DowloadBannerImage(UITexture bannerTexture, string filePath)
	{
		// The URL is the server domain with the banner path appended directly, with no separator
		// added.
		BaseServerRequest request = ServerRequest.Create(FenvaTo.GameConfig.ServerDomain + filePath, FenvaTo.ServerRequest.ResponseType.Texture);
		request.SuccessRequestEvent += (IServerRequest request_, object response) =>
		{
			Texture2D texture = response as Texture2D;
			// A response that is not a Texture2D raises a warning and leaves the banner texture
			// unchanged.
			if (texture == null)
			{
				ErrorManager.Instance.ShowError(ErrorManager.ERROR_CODE_WARNING, "Texture was not found");
				return;
			}

			bannerTexture.mainTexture = texture;
		};
		request.FailRequestEvent += (IServerRequest request_, string reason) =>
		{
			ErrorManager.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason);
		};
		request.TimeoutEvent += (IServerRequest request_) =>
		{
			ErrorManager.Instance.ShowError(ErrorManager.ERROR_CODE_WARNING, "Time out");
		};
		// The request runs as a coroutine on this popup, so destroying the popup stops the request
		// and its callbacks never fire.
		StartCoroutine(request.Request());
	}

	public override void OnPressedCloseButton()
	{
		// The close button calls base.Close directly, without the close motion that Close plays.
		base.Close();
	}

	public override void OnOpenAnimationFinished()
	{
		base.OnOpenAnimationFinished();
	}

	public override void OnCloseAnimationFinished()
	{
		// The popup object is destroyed once its close animation has finished.
		Destroy(gameObject);
	}
}
