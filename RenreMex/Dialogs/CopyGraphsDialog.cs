/*
 * Lets the user pick one of five output frequencies and close with OK or Cancel. The caller may
 * disable some frequency buttons before showing the form. Load then checks the first enabled
 * button, and Shown replaces the designer's English texts with localised ones.
 */
using System;
using System.Windows.Forms;

using UtilityClasses;

namespace RenreMex.Dialogs
{
    public partial class CopyGraphsDialog : Form
    {
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the form when it was opened with ShowDialog.
            DialogResult = DialogResult.Cancel;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void CopyGraphsDialog_Load(object sender, EventArgs e)
        {
            foreach (var button in MyButtons)
            {
                // Disabled buttons are skipped, so the finest enabled frequency is preselected. If
                // every button is disabled, none is checked.
                if (button.Enabled)
                {
                    button.Checked = true;
                    break;
                }
            }
        }

        private void CopyGraphsDialog_Shown(object sender, EventArgs e)
        {
            // Because this runs at Shown, after Load, the designer's English texts are visible
            // until this call.
            SetLocalisedText();
        }

        private void SetLocalisedText()
        {
            radioButtonTimestep.Text = LocalisedText.Current["14594"];
            radioButtonHourly.Text = LocalisedText.Current["14595"];
            radioButtonDaily.Text = LocalisedText.Current["14596"];
            radioButtonMonthly.Text = LocalisedText.Current["14597"];
            radioButtonAnnual.Text = LocalisedText.Current["14598"];

            this.label1.Text = LocalisedText.Current["14599"] + ":";

            this.buttonCancel.Text = LocalisedText.Current["14575"];
            this.buttonOK.Text = LocalisedText.Current["14600"];

            this.Text = LocalisedText.Current["14601"];
        }
    }
}
