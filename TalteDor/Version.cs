/// <summary>
/// Holds the program's version number as a compile-time constant string.
/// </summary>
static class Version
{
    public const string VersionString = "1.0.540";
}
