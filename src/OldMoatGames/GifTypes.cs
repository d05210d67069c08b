/*
 * Which Unity path a GIF is read from, and the states a GIF player moves through, from
 * preprocessing and loading to playing, stopped, error or disabled.
 */
namespace OldMoatGames
{
    public enum GifPath
    {
        StreamingAssetsPath = 0,
        PersistentDataPath = 1,
        TemporaryCachePath = 2,
    }

    public enum GifPlayerState
    {
        PreProcessing = 0,
        Loading = 1,
        Stopped = 2,
        Playing = 3,
        Error = 4,
        Disabled = 5,
    }
}
