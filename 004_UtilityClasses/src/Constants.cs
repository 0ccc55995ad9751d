using System.Windows.Forms;
using DBUtil;

internal class Constants
{
    /// <summary>
    /// Shared leading part of localisation keys, so every key built from it starts the same way.
    /// </summary>
    public const string LocalisationPrefix = "RV";
}
