/*
 * Manages temporary folders below the user's local application data folder. SessionTempFolder
 * creates one randomly named folder on its first read and then reuses it, and FullPath places file
 * names inside it.
 */
using System;
using System.IO;

namespace UtilityClasses
{
    public static class Disc
    {
        private static string _tempFolder;
// ReSharper disable once InconsistentNaming
        private static string _appDataPath;

        public static String SessionTempFolder
        {
            get { return _tempFolder ?? (_tempFolder = CreateNewTempFolder("")); }
            // Setting null makes the next read create a fresh folder.
            set { _tempFolder = value; }
        }
        /// <summary>
        /// The subfolder path is cached but not created here; Directory.CreateDirectory in
        /// CreateNewTempFolder creates it together with the new folder.
        /// </summary>
        public static String AppDataPath { get { return _appDataPath ?? (_appDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"SyraTix\RenlaLor")); } }

        public static String FullPath(String fileName) { return Path.Combine(SessionTempFolder, fileName); }

        public static string CreateNewTempFolder(string parentFolder)
        {
            var newPath = GetNewTempFolder(parentFolder);
            Directory.CreateDirectory(newPath);
            return newPath;
        }
        public static string GetNewTempFolder(string parentFolder)
        {
            var baseFolder = String.IsNullOrEmpty(parentFolder) ? AppDataPath : parentFolder;
            string newPath;
            // Retries with new random names until neither a file nor a folder exists at the path.
            do
            {
                newPath = Path.Combine(baseFolder, Path.GetRandomFileName());
            } while (File.Exists(newPath) || Directory.Exists(newPath));
            return newPath;
        }

        /// <summary>
        /// Strips only the last extension: a\b.tar.gz gives b.tar, a name with no dot is returned
        /// whole, and a null path gives an empty string.
        /// </summary>
        public static String GetFileNameWithoutExtension(String path)
        {
            String result = "";
            var strings = Path.GetFileName(path);
            if (strings != null)
            {
                var lastDot = strings.LastIndexOf('.');
                if (lastDot >= 0)
                    result = strings.Substring(0, lastDot);
                else
                    result = strings;
                Console.WriteLine("Path ({0}), filename ({1}), name ({2})", path, strings, result);
            }
            return result;
        }
    }
}
