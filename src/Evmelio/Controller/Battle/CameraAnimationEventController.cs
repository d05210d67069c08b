/*
 * Passes animation events on to replaceable delegate fields. Unity animation events call methods
 * on the GameObject by name, including private ones, so each private method here is an event
 * target that invokes its matching delegate. Every delegate starts as an empty lambda, so an event
 * that fires before a handler is attached does nothing. AllEventReset puts the empty lambdas back,
 * and callers must attach their handlers again afterwards.
 */
using UnityEngine;

namespace Evmelio.Controller.Battle
{
public class CameraAnimationEventController : MonoBehaviour
{
    public delegate void ExtendTimeDelegate(float time);
    /// <summary>
    /// The empty default means invoking this before any assignment neither throws nor does
    /// anything. This only holds while no caller assigns null.
    /// </summary>
    public ExtendTimeDelegate onExtendTime = (a) => { };

    public delegate void attack_skill_startDelegate();
    public attack_skill_startDelegate onAttack_skill_start = () => { };

    public delegate void attack_skill_endDelegate();
    public attack_skill_endDelegate onAttack_skill_end = () => { };

    public delegate void attack_weapon_startDelegate();
    public attack_weapon_startDelegate onAttack_weapon_start = () => { };

    public delegate void attack_weapon_endDelegate();
    public attack_weapon_endDelegate onAttack_weapon_end = () => { };

    public delegate void attack_hit_startDelegate();
    public attack_hit_startDelegate onAttack_hit_start = () => { };

    public delegate void attack_hit_endDelegate();
    public attack_hit_endDelegate onAttack_hit_end = () => { };

    public delegate void skill_startDelegate(string timing);
    public skill_startDelegate onSkill_start = (a) => { };

    public delegate void skill_endDelegate(string timing);
    public skill_endDelegate onSkill_end = (a) => { };

    public delegate void dead_startDelegate();
    public dead_startDelegate onDead_start = () => { };
    public delegate void dead_endDelegate();
    public dead_endDelegate onDead_end = () => { };

    public delegate void sequence_EndDelegate();
    public sequence_EndDelegate onSequence_End = () => { };

    void Awake()
    {
    }


    /// <summary>
    /// The time comes from the event's float parameter. The default of 1 applies only when the
    /// method is called without an argument.
    /// </summary>
    private void ExtendTime(float time = 1f)
    {
        onExtendTime(time);
    }

    private void attack_skill_start()
    {
        onAttack_skill_start();
    }

    private void attack_skill_end()
    {
        onAttack_skill_end();
    }
    private void attack_weapon_start()
    {
        onAttack_weapon_start();
    }
    private void attack_weapon_end()
    {
        onAttack_weapon_end();
    }
    private void attack_hit_start()
    {
        onAttack_hit_start();
    }
    private void attack_hit_end()
    {
        onAttack_hit_end();
    }
    /// <summary>
    /// timing is the string parameter set on the animation event and is passed through unchanged.
    /// </summary>
    private void skill_start(string timing)
    {
        onSkill_start(timing);
    }
    private void skill_end(string timing)
    {
        onSkill_end(timing);
    }
    private void dead_start()
    {
        onDead_start();
    }
    private void dead_end()
    {
        onDead_end();
    }
    private void sequence_End()
    {
        onSequence_End();
    }
    /// <summary>
    /// Assigning new empty lambdas drops every handler, including ones added with +=. Any
    /// subscriber must register again after this runs.
    /// </summary>
    public void AllEventReset()
    {
        onExtendTime = (a) => { };

        onAttack_skill_start = () => { };

        onAttack_skill_end = () => { };

        onAttack_weapon_start = () => { };

        onAttack_weapon_end = () => { };

        onAttack_hit_start = () => { };

        onAttack_hit_end = () => { };

        onSkill_start = (a) => { };

        onAttack_hit_end = () => { };

        onSkill_start = (a) => { };

        onSkill_end = (a) => { };

        onDead_start = () => { };
        onDead_end = () => { };

        onSequence_End = () => { };
    }
}
}
