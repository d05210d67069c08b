/*
 * Shows "[page/max]", with the previous button visible only above page 1 and the next button only
 * below the last page.
 */
using UnityEngine;

public class PresentPager : MonoBehaviour {
    [SerializeField] UILabel _pagerInfo;

    [SerializeField] GameObject _prevButton;

    [SerializeField] GameObject _nextButton;

    public void Setup(int page, int maxPage)
    {
        // Page 2 of 5 shows "[2/5]" with both buttons visible.
        _pagerInfo.text = string.Format("[{0}/{1}]", page, maxPage);

        if (page == 1) {
            _prevButton.SetActive(false);
        }

        _prevButton.SetActive(page > 1);

        if (page == maxPage) {
            _nextButton.SetActive(false);
        }

        _nextButton.SetActive(page < maxPage);
    }
}
