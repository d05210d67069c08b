/*
 * Fills a raid boss panel's name and level labels from RaidBossInfoData and sets the boss texture;
 * labels that are not assigned are skipped.
 */
using System;
using UnityEngine;

public class RaidBossInfoView : MonoBehaviour
{
    //Bossの画像
    public UITexture enemy_img;

    public UILabel enemy_name_label;
    public UILabel enemy_lebel_label;

    public void setData(RaidBossInfoData data, Action callback = null)
    {
        if (enemy_name_label)
            enemy_name_label.text = data.enemy_name;

        if (enemy_lebel_label)
            enemy_lebel_label.text = " Lv." + (data.enemy_level == "0" ? "???" : data.enemy_level);
    }

    public void setDataWithSmall(RaidBossInfoData data, Action callback = null)
    {
        if (enemy_name_label)
            enemy_name_label.text = data.enemy_name;

        if (enemy_lebel_label)
            enemy_lebel_label.text = " Lv." + (data.enemy_level == "0" ? "???" : data.enemy_level);

    }

    public void SetTexture(Texture texture_)
    {
        // A null texture keeps the one already shown.
        if (texture_ != null)
        {
            enemy_img.mainTexture = texture_;
        }
    }

}
