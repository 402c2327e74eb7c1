/// <summary>
/// Compares a remote version against VersionContainer.LocalVersion at increasing precision.
/// MajorUpdate is true only for a higher remote major. MinorUpdate also accepts a higher minor
/// under the same major, and BuildUpdate extends this to the build, so local 1.0.596 counts as
/// outdated by both 1.0.597 and 1.1.0 but not by 0.9.999. CompareVersion is true only when all
/// three parts match. IncreaseBuild replaces the shared local version with one whose build is one
/// higher and returns it, so later comparisons see the new value.
/// </summary>
public class VersionController
{
    public static bool MajorUpdate(Version external)
    {
        if(VersionContainer.LocalVersion.Major < external.Major)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Minor is compared only within the same Major, so a remote 1.5 against a local 2.3 is no
    /// update.
    /// </summary>
    public static bool MinorUpdate(Version external)
    {
        if(VersionContainer.LocalVersion.Major < external.Major)
        {
            return true;
        }

        if (VersionContainer.LocalVersion.Major == external.Major && VersionContainer.LocalVersion.Minor < external.Minor)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true when the remote version is higher than the local one, its parts compared in
    /// order.
    /// </summary>
    private static bool BuildUpdate(Version external)
    {
        if(VersionContainer.LocalVersion.Major < external.Major)
        {
            return true;
        }

        if (VersionContainer.LocalVersion.Major == external.Major && VersionContainer.LocalVersion.Minor < external.Minor)
        {
            return true;
        }

        if(VersionContainer.LocalVersion.Major == external.Major && VersionContainer.LocalVersion.Minor == external.Minor && VersionContainer.LocalVersion.Build < external.Build)
        {
            return true;
        }

        return false;
    }

    private static bool CompareVersion(Version external)
    {
        if (VersionContainer.LocalVersion.Major != external.Major)
        {
            return false;
        }

        if (VersionContainer.LocalVersion.Minor != external.Minor)
        {
            return false;
        }

        if (VersionContainer.LocalVersion.Build != external.Build)
        {
            return false;
        }

        return true;
    }

    public static Version IncreaseBuild()
    {
        VersionContainer.LocalVersion = new Version(
            VersionContainer.LocalVersion.Major,
            VersionContainer.LocalVersion.Minor,
            VersionContainer.LocalVersion.Build + 1);

        return VersionContainer.LocalVersion;
    }
}
