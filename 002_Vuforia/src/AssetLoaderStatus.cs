/// <summary>
/// State of an AssetLoaderController's download; a failed one is FINISHED with an Error.
/// </summary>
public enum AssetLoaderStatus
{
    IDLE,
    DOWNLOADING,
    FINISHED
}
