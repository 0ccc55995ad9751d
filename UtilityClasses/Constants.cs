using System.Windows.Forms;
using UtilityClasses;

internal class Constants
{
    /// <summary>
    /// Shared leading part of localisation keys, so every key built from it starts the same way.
    /// </summary>
    public const string LocalisationPrefix = "RV";
}
