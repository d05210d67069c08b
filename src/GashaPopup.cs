/*
 * Gacha selection popup. ShowPopup sets the badge counts and hides the upper widgets. It builds
 * one cell per gacha, each with a banner download, medal counts and a period. It then composes the
 * popup motion, the widget reveals and the cell tweens into one sequence. Close and the close
 * button behave as in EventPopup. After the close animation, OnCloseAnimationFinished destroys the
 * object.
 */
using UnityEngine;
using Evmelio.Api.Common;
using FenvaTo.ServerRequest;
using Evmelio.Common;
using FenvaTo;
using Holoville.HOTween;
using System;
using System.Globalization;
using System.Linq;

public class GashaPopup : AbstractPopup
{
	public GameObject cellPrefab;
	public UIGrid uiGrid;

	public GameObject msBadgeObject;
	public UILabel msBadgeCount;

	public GameObject pilotBadgeObject;
	public UILabel pilotBadgeCount;

	public UIWidget otherGasha;
	public MenuButton msButton;
	public MenuButton pilotButton;

	public void ShowPopup(int goldMSCount, int goldPilotCount, Evmelio.Api.Common.Gacha[] gachas_)
	{
		// The count text is set even for zero, but the badge is only activated here and never
		// deactivated, so its prefab state decides the zero case.
		this.msBadgeCount.text = goldMSCount.ToString();
		if (goldMSCount > 0)
		{
			this.msBadgeObject.SetActive(true);
		}
		this.pilotBadgeCount.text = goldPilotCount.ToString();
		if (goldPilotCount > 0)
		{
			this.pilotBadgeObject.SetActive(true);
		}

		// Alpha is set to 0 here, so each condition below is true and the fixed offsets 0.4s and
		// 0.5s are used.
		otherGasha.alpha = 0;

		Vector2 size = new Vector2(224f, 72f);
		// Both buttons start 10 units wide at full 72 height and invisible, then widen to 224x72.
		msButton.BackgroundSize = pilotButton.BackgroundSize = new Vector2(10f, size.y);
		msButton.widget.alpha = pilotButton.widget.alpha = 0;

		Sequence animation = GetShowMotion();
		float totalDuration = animation.duration;
		// otherGasha fades in over 0.2s from 0.4s. The buttons widen over 0.3s and fade in over
		// 0.1s from 0.5s.
		animation.Insert(otherGasha.alpha == 0 ? 0.4f : totalDuration, HOTween.To(otherGasha, 0.2f, "alpha", 1));
		animation.Insert(otherGasha.alpha == 0 ? 0.5f : totalDuration+0.1f, HOTween.To(msButton, 0.3f, "BackgroundSize", size));
		animation.Insert(otherGasha.alpha == 0 ? 0.5f : totalDuration+0.1f, HOTween.To(pilotButton, 0.3f, "BackgroundSize", size));
		animation.Insert(otherGasha.alpha == 0 ? 0.5f : totalDuration+0.1f, HOTween.To(msButton.widget, 0.1f, "alpha", 1));
		animation.Insert(otherGasha.alpha == 0 ? 0.5f : totalDuration+0.1f, HOTween.To(pilotButton.widget, 0.1f, "alpha", 1));
		// At 0.1s OnJustStarted scrolls the list panel into place.
		animation.InsertCallback(0.1f, OnJustStarted);

		// Cells start at 0.3s, overlapping the button reveals, and each next cell starts 0.1s
		// later, capped at 1s.
		float currentDelay = 0.3f;
		if (gachas_ != null && gachas_.Length > 0)
		{
			foreach(Gacha gacha_ in gachas_)
			{
				GashaPopupCell cell = GeneratePopupCell(gacha_);

				animation.Insert(currentDelay, cell.GetShowMotion());
				currentDelay = Mathf.Min(1f, currentDelay + 0.1f);
			}
		}
		animation.Play();
		base.Show();
	}

	public override void Close()
	{
		Sequence sequence = GetCloseMotion();
		sequence.AppendCallback(base.Close);
		sequence.Play();
	}

	private GashaPopupCell GeneratePopupCell(Gacha gacha_)
	{
		GameObject cellObj = GameObject.Instantiate(cellPrefab) as GameObject;

		cellObj.transform.parent = this.uiGrid.transform;
		cellObj.transform.localScale = Vector3.one;
		GashaPopupCell cell = cellObj.GetComponent<GashaPopupCell>();

		this.DowloadBannerImage(cell.titleTexture, gacha_.banner);
		cell.linkString = gacha_.link;

		// A null datas leaves both the medal and period panels in their prefab state.
		Data datas = gacha_.datas;

		if (datas != null)
		{
			//メダル枚数
			Medals[] medalDatas = datas.medals;
			if (medalDatas != null)
			{
				// As in EventPopup, unknown types are skipped and a repeated type overwrites the
				// earlier count.
				foreach(Medals medal in medalDatas)
				{
					string type = medal.type;
					int count = medal.count;

					if(type.Equals("gold"))
					{
						cell.goldMedalSprite.gameObject.SetActive( true );
						cell.goldMedalLabel.gameObject.SetActive( true );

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
                cell.medalGameObject.SetActive(true);
			}
            else
            {   //メダルパネル非表示
                cell.medalGameObject.SetActive(false);
            }

			Period periodDatas = datas.period;
			// Unlike EventPopup, the period panel is hidden when no period is given.
			if(periodDatas != null)
			{
				string fromStr = periodDatas.from;
				string toStr = periodDatas.to;

				// Parsing requires the exact pattern or it throws. The label shows month, day and
				// minutes only.
				DateTime from = DateTime.ParseExact( fromStr , "yyyy-MM-dd HH:mm:ss" , CultureInfo.InvariantCulture );
				DateTime to = DateTime.ParseExact( toStr , "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture );

				cell.periodLabel.text = from.ToString("MM/dd HH:mm") + "～" + to.ToString("MM/dd HH:mm");
                cell.periodGameObject.SetActive(true);
            }
            else
            {  //期間パネル非表示
                cell.periodGameObject.SetActive(false);
            }

		}
			
		return cell;
	}

	private void DowloadBannerImage(UITexture bannerTexture, string filePath)
	{
		BaseServerRequest request = ServerRequest.Create(FenvaTo.GameConfig.ServerDomain + filePath, FenvaTo.ServerRequest.ResponseType.Texture);
		request.SuccessRequestEvent += (IServerRequest request_, object response) =>
		{
			Texture2D texture = response as Texture2D;
			if (texture == null)
			{
				ErrorManager.Instance.ShowError(301, "Texture was not found");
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
			ErrorManager.Instance.ShowError(301, "Time out");
		};
		// The coroutine belongs to this popup, so destroying the popup stops the pending download.
		StartCoroutine(request.Request());
	}

	private void OnJustStarted()
	{
		// Springs the grid's parent panel toward local y 262 with strength 20.
		SpringPanel.Begin(this.uiGrid.transform.parent.gameObject, new Vector3(0f, 262f, 0f), 20f);
	}

	public override void OnPressedCloseButton()
	{
		// Closes without playing the close motion.
		base.Close();
	}

	public override void OnOpenAnimationFinished()
	{
		base.OnOpenAnimationFinished();
	}

	public override void OnCloseAnimationFinished()
	{
		// The base handler runs first. The null check uses Unity's overloaded equality, so an
		// already destroyed object is skipped, and any exception is only logged.
		base.OnCloseAnimationFinished();
		try
		{
			if (gameObject != null)
			{
				Destroy(gameObject);
			}
		}
		catch (Exception e)
		{
			Debug.LogWarning(e);
		}
	}
}
