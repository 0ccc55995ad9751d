using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using BelreTec;
using RenreMex.Dialogs;
using RenreMex.Properties;
using UtilityClasses;

[assembly: InternalsVisibleTo("RenlaLor.Tests")]

namespace RenreMex
{
	public static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		public static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

            if (args.Length == 1 && args[0].ToLower() == "-reset")
            {
                // Under Mono, Reset() resets only the settings already loaded from the file, and
                // reading one setting loads them all.
                var unused = Settings.Default.ShowCrossHair;
                Settings.Default.Reset();
                return;
            }

			if (args.Length == 2 && args[0].ToLower() == "-convert")
            {
				CreateDrb(args[1]);
				return;
            }

            if (LocalisedText.Current == null)
            {
                // Don't assume anything is in place to use a localised message
                MessageBox.Show("Failed to start Results Viewer due to missing locale file - please report to SyraTix");
                return;
            }

		    var startupForm = new RenlaLorForm { Args = args.ToList() };

		    try
			{
				Application.Run(startupForm);
			}
			catch (Exception fatalExcep)
			{
				RenlaLorForm.HandleException(LocalisedText.Current["14602"], fatalExcep);
				return;
			}
		}

		private static void CreateDrb(string esoPath)
		{
			var drbFile = new RenlaLorFile();

			try
			{
				drbFile.ImportESOResults(esoPath);
			}
			catch (Exception fatalExcep)
			{
				MessageBox.Show(LocalisedText.Current["14653"], fatalExcep.Message);
			}
			finally
			{
				drbFile.Close();
			}
		}
	}
}
