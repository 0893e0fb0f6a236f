/*
 * Numbers the programs whose licence files LicenceManager looks up.
 */
namespace SmartMediaPlayer.Utilities
{
    enum ProcessId : int
    {
        DataStation = 1,
        SDK = 2,
        PanoramaTool = 3,
        PanoramaViewer = 4,
    }
}
