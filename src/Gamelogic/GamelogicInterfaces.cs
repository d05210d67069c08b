/*
 * Listener callbacks for clock seconds and timeout, and a value generator.
 */
namespace Gamelogic
{
    public interface IClockListener
    {
        void OnSecondsChanged(int seconds);
        void OnTimeOut();
    }

    /// <summary>
    /// out makes T covariant, so an IGenerator&lt;string&gt; can be used wherever an
    /// IGenerator&lt;object&gt; is expected.
    /// </summary>
    public interface IGenerator<out T>
    {
        T Next();
    }
}
