/*
 * Holds the program's version number as a compile-time constant string.
 */
using System;
using System.Windows.Forms;

internal static class Version
{
    public const string VersionString = "1.0.540";
}
