/*
 * Holds the data for the rebuild animation, readable from JSON through unit_data. It also provides
 * a lookup that turns a rarity and great-success flag into the front and middle box colours used
 * by RebuildAnimationController.
 */
using UnityEngine;

[System.Serializable]
public class RebuildAnimationEntity
{
    public RebuildAnimationData unit_data;

    [System.Serializable]
    public class RebuildAnimationData
    {
        // Rarity
        public int rarity;

        // Unit Id
        public string unit_id;
        public string unit_name;
        
        // 確定チャンス
        public bool is_great_success;

        public Texture2D unit_texture;
        // API Unit用
        public Evmelio.Api.Common.Unit plant_unit;
    }

    #region レアリティ　Color
    /// <summary>
    /// Components are written on a 0–255 scale; GetColorForMsContainer divides by 255 to reach
    /// Unity's 0–1 range, so ColorN becomes about (0.19, 1, 0, 1).
    /// </summary>
    public static Color ColorN = new Color(48, 255, 0, 255);
    public static Color ColorNp = new Color(2, 99, 234, 255);
    public static Color ColorR = new Color(236, 0, 0, 255); 
    public static Color ColorRp = new Color(255, 255, 255, 255);
    public static Color ColorSr = new Color(255, 255, 0, 255);
    public static Color ColorSrp = new Color(163, 90, 203, 255);
    #endregion
    /// <summary>
    /// MSコンテナカラーを返す
    /// </summary>
    /// <param name="rarity"></param>
    /// <param name="is_great_success"></param>
    /// <returns></returns>
    public static Color[] GetColorForMsContainer(int rarity, bool is_great_success)
    {
        Color[] colors = new Color[2];

        // Each tier pairs its own colour with the next tier's colour. A great success lowers the
        // tier by using the bounds 3, 5, 8 and 10 instead of 2, 3, 5 and 8. Example: rarity 6
        // gives (Rp, Sr) normally and (R, Rp) on a great success; rarity 0 or below falls in the
        // first tier.
        if (rarity < 2 || (rarity < 3 && is_great_success))
        {
            colors[0] = ColorN / 255f;
            colors[1] = ColorNp / 255f;
        }
        else if (rarity < 3 || (rarity < 5 && is_great_success))
        {
            colors[0] = ColorNp / 255f;
            colors[1] = ColorR / 255f;
        }
        else if (rarity < 5 || (rarity < 8 && is_great_success))
        {
            colors[0] = ColorR / 255f;
            colors[1] = ColorRp / 255f;
        }
        else if (rarity < 8 || (rarity < 10 && is_great_success))
        {
            colors[0] = ColorRp / 255f;
            colors[1] = ColorSr / 255f;
        }

        else
        {
            // Rarity 8 or more, or 10 or more with a great success, lands here.
            colors[0] = ColorSr / 255f;
            colors[1] = ColorSrp / 255f;
        }

        return colors;
    }
}
