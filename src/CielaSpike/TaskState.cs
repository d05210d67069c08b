/*
 * States a task can report: not started, running, and the three end states Done, Cancelled and
 * Error.
 */
namespace CielaSpike
{
    public enum TaskState
    {
        Init = 0,
        Running = 1,
        Done = 2,
        Cancelled = 3,
        Error = 4,
    }
}
