/// <summary>
/// Holds one compile-time string constant, whose value callers embed when compiled.
/// </summary>
public class Constants
{
    public const string LocalisationPrefix = "RV";
}
