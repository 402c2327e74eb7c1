/// <summary>
/// Holds the shared, replaceable local version, initially 1.0.596.
/// </summary>
public class VersionContainer
{
    private static Version localVersion = new Version(1, 0, 596);

    public static Version LocalVersion
    {
        get { return localVersion; }
        set { localVersion = value; }
    }
}
