/*
 * Keeps local copies of the player's energy, experience, level, attack and defense for a tutorial,
 * seeded in Start from the upper bar's text labels. Once objects named EnergyBar and ExpBar exist,
 * Update rewrites those labels and both sliders from the copies every frame, so text written to
 * the labels elsewhere does not last. SetCurrentPointGage, CurrentEnergy and SetLevelup change the
 * copies and recompute the two fill ratios that Update pushes to the sliders.
 */
using UnityEngine;

public class TutorialTeltaRelJSON : UpperBarJSON
{

    //***********************************************************//

    private int d_user_en;
    private int d_user_en_max;
    private int d_user_exp;
    private int d_user_exp_next;
    private int d_user_lv;
    private int d_user_at;
    private int d_user_df;

    /// <summary>
    /// Fill ratios for the EnergyBar and ExpBar sliders, recomputed whenever the energy or
    /// experience copies change.
    /// </summary>
    private float T_EnergyPercentage;
    private float T_ExpPercentage;

    //***********************************************************//

    private bool isFirst = true;
    // Use this for initialization
    void Start()
    {
        // Each label must hold integer text when Start runs, or int.Parse throws.
        d_user_en = int.Parse(energy.text);
        d_user_en_max = int.Parse(energy_max.text);
        d_user_exp = int.Parse(exp.text);
        d_user_exp_next = int.Parse(next_level_exp.text);
        d_user_lv = int.Parse(level.text);
        d_user_at = int.Parse(attack_energy.text);
        d_user_df = int.Parse(defense_energy.text);

        // A zero max or next-level value gives an Infinity or NaN ratio, not an exception.
        T_EnergyPercentage = ((float)d_user_en / (float)d_user_en_max);
        T_ExpPercentage = ((float)d_user_exp / (float)d_user_exp_next);
    }

    // Update is called once per frame
    public override void Update()
    {
        IsDisableBackButton();

        // Until both bars exist nothing is written; after that every label is reset from the
        // copies every frame.
        if (GameObject.Find("EnergyBar") && GameObject.Find("ExpBar"))
        {
            GameObject.Find("EnergyBar").GetComponent<UISlider>().value = T_EnergyPercentage;
            GameObject.Find("ExpBar").GetComponent<UISlider>().value = T_ExpPercentage;

            attack_energy.text = attack_energy_max.text = d_user_at.ToString();
            defense_energy.text = defense_energy_max.text = d_user_df.ToString();
            
            energy.text = d_user_en.ToString();
            exp.text = d_user_exp.ToString();
            energy_max.text = d_user_en_max.ToString();
            next_level_exp.text = d_user_exp_next.ToString();
            level.text = d_user_lv.ToString();
        }
    }

    //***********************************************************//

    public override int CurrentEnergy
    {
        set
        {
            // Current and max both take the value, so the gauge shows full (ratio 1) for any
            // nonzero value.
            d_user_en = d_user_en_max = value;
            energy_max.text = energy.text = value.ToString();
            T_EnergyPercentage = ((float)d_user_en / (float)d_user_en_max);
        }
    }

    public void SetCurrentPointGage()
    {
        // Each call spends 3 energy and grants 3 experience, clamped to 0 and to the threshold: 2
        // energy and 48/50 exp become 0 and 50/50.
        d_user_en = d_user_en - 3;
        d_user_exp = d_user_exp + 3;

        if (d_user_en <= 0)
            d_user_en = 0;

        if(d_user_exp >= d_user_exp_next)
            d_user_exp = d_user_exp_next;

        energy.text = d_user_en.ToString();
        exp.text = d_user_exp.ToString();
        energy_max.text = d_user_en_max.ToString();
        next_level_exp.text = d_user_exp_next.ToString();

        T_EnergyPercentage = ((float)d_user_en / (float)d_user_en_max);
        T_ExpPercentage = ((float)d_user_exp / (float)d_user_exp_next);

        // On the first call only, the exp label and ratio are forced to full while d_user_exp
        // keeps its clamped value; Update later rewrites the label from d_user_exp, but the full
        // ratio stays until the next recompute.
        if(isFirst)
        {
            exp.text = d_user_exp_next.ToString();
            level.text = d_user_lv.ToString();

            T_ExpPercentage = ((float)int.Parse(exp.text) / (float)d_user_exp_next);

            isFirst = false;
        }
    }

    public int[] SetLevelup
    {
        set
        {
            // value needs at least three entries: energy, attack and defense increments, each
            // added to the current max label.
            int calculated_energy = value[0] + int.Parse(energy_max.text); //energy_max
            int calculated_attack_energy = value[1] + int.Parse(attack_energy_max.text); //atack_energy_max
            int calculated_defense_energy = value[2] + int.Parse(defense_energy_max.text); //defense_energy_max

            d_user_lv = d_user_lv + 1;
            level.text = d_user_lv.ToString();
            energy.text = energy_max.text = calculated_energy.ToString();
            attack_energy.text = attack_energy_max.text = calculated_attack_energy.ToString();
            defense_energy.text = defense_energy_max.text = calculated_defense_energy.ToString();


            // Energy refills to the new max, and experience restarts at 0 of a fixed 50.
            d_user_en_max = d_user_en = int.Parse(energy.text);
            
            d_user_exp = 0;
            d_user_exp_next = 50;

            exp.text = d_user_exp.ToString();
            next_level_exp.text = d_user_exp_next.ToString();
            
            T_EnergyPercentage = ((float)d_user_en / (float)d_user_en_max);
            T_ExpPercentage = ((float)d_user_exp / (float)d_user_exp_next);

            // Storing the new attack and defense keeps Update from writing the old values back to
            // those labels.
            d_user_at = calculated_attack_energy;
            d_user_df = calculated_defense_energy;
            d_user_lv = d_user_lv;
        }
    }
}
