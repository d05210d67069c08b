using System.Collections;
using UnityEngine;
using Evmelio.Api.Mission.Common;

/// <summary>
/// イベント・キャンペーンの未読バッジ: counts the banners not yet opened. Read banners are kept
/// in PlayerPrefs by kind and banner id.
/// </summary>
public class EventBadgeCounter
{
	public enum BannerType
	{
		EventObject,
		CampaignObject,
	}

	/// <summary>
	/// 未読イベント数
	/// </summary>
	public int countEvent { get; private set; }

	/// <summary>
	/// 未読キャンペーン数
	/// </summary>
	public int countCampaign { get; private set; }

	public EventBadgeCounter(Evmelio.Api.User.Index userIndex)
	{
		if (userIndex.event_info != null && userIndex.event_info.events != null)
		{
			foreach (Campaign banner in userIndex.event_info.events)
			{
				countEvent += IsRead(BannerType.EventObject, banner.id.ToString()) ? 0 : 1;
			}
		}
		if (userIndex.campaigns != null)
		{
			foreach (Campaign banner in userIndex.campaigns)
			{
				countCampaign += IsRead(BannerType.CampaignObject, banner.id.ToString()) ? 0 : 1;
			}
		}
	}

	/// <summary>
	/// From the user index reply: "event_info" holds "events", and "campaigns" sits at the top.
	/// </summary>
	public EventBadgeCounter(IDictionary userIndex)
	{
		IDictionary eventInfo = userIndex["event_info"] as IDictionary;
		if (eventInfo != null)
		{
			countEvent = CountUnread(BannerType.EventObject, eventInfo["events"] as IList);
		}
		countCampaign = CountUnread(BannerType.CampaignObject, userIndex["campaigns"] as IList);
	}

	/// <summary>
	/// 既読にする
	/// </summary>
	public static void setRead(BannerType type, string bannerId)
	{
		PlayerPrefs.SetInt(Key(type, bannerId), 1);
	}

	/// <summary>
	/// バッジは未読の時だけ表示
	/// </summary>
	public static void SetActiveBannerBadge(BannerType type, string bannerId, GameObject badge)
	{
		badge.SetActive(!IsRead(type, bannerId));
	}

	private static int CountUnread(BannerType type, IList banners)
	{
		int count = 0;
		if (banners != null)
		{
			foreach (IDictionary banner in banners)
			{
				count += IsRead(type, banner["id"].ToString()) ? 0 : 1;
			}
		}
		return count;
	}

	private static bool IsRead(BannerType type, string bannerId)
	{
		return PlayerPrefs.GetInt(Key(type, bannerId), 0) == 1;
	}

	private static string Key(BannerType type, string bannerId)
	{
		return "EventBadgeRead_" + type + "_" + bannerId;
	}
}
