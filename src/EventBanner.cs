using System.Collections;
using UnityEngine;
using FenvaTo;
using FenvaTo.ServerRequest;
using Evmelio.Api.Mission.Common;

/// <summary>
/// Banner slot of the home and present screens: shows one event or campaign banner at a time,
/// turns to the next every few seconds when autoPlay is on, and opens the banner's link when
/// tapped.
/// </summary>
public class EventBanner : MonoBehaviour
{
	private const float AUTO_PLAY_INTERVAL = 3f;	// 自動送りの間隔(秒)

	public UITexture bannerTexture;		// バナー画像
	public UILabel titleLabel;			// 何枚目かの表示

	public bool autoPlay;				// 自動送り

	/// <summary>
	/// Whether the title label follows the banner shown ("2/5").
	/// </summary>
	public bool IsUpdateTitle = true;

	private Campaign[] _banners = new Campaign[0];
	private int _currentIndex;

	public void UpdateView(Campaign[] banners)
	{
		StopAllCoroutines();
		_banners = banners ?? new Campaign[0];
		_currentIndex = 0;
		if (_banners.Length == 0)
		{
			return;
		}
		ShowBanner(0);
		if (autoPlay && _banners.Length > 1)
		{
			StartCoroutine(AutoPlay());
		}
	}

	/// <summary>
	/// Hiding stopped the turning of the banners; showing starts it again.
	/// </summary>
	public void Show()
	{
		bool wasHidden = !gameObject.activeSelf;
		gameObject.SetActive(true);
		if (wasHidden && autoPlay && _banners.Length > 1)
		{
			StartCoroutine(AutoPlay());
		}
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// バナータップ時
	/// </summary>
	public void OnClickBanner()
	{
		if (_banners.Length == 0 || string.IsNullOrEmpty(_banners[_currentIndex].link))
		{
			return;
		}
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_EVENT_AND_CAMPAIGN_CELL.GetSoundName(), AudioClipLoader.Instance);
		LoadTargetControl.LoadTarget(_banners[_currentIndex].link, false, true, true);
	}

	private IEnumerator AutoPlay()
	{
		while (true)
		{
			yield return new WaitForSeconds(AUTO_PLAY_INTERVAL);
			ShowBanner((_currentIndex + 1) % _banners.Length);
		}
	}

	/// <summary>
	/// The banner image is fetched from the server domain plus the banner's path.
	/// </summary>
	private void ShowBanner(int index)
	{
		_currentIndex = index;
		if (IsUpdateTitle)
		{
			titleLabel.text = string.Format("{0}/{1}", index + 1, _banners.Length);
		}
		BaseServerRequest request = FenvaTo.ServerRequest.ServerRequest.Create(GameConfig.ServerDomain + _banners[index].banner, ResponseType.Texture);
		request.SuccessRequestEvent += (IServerRequest request_, object response) =>
		{
			bannerTexture.mainTexture = response as Texture2D;
		};
		StartCoroutine(request.Request());
	}
}
