/*
 * A dialog that edits an Axis range. On Shown it copies the axis values into the controls and
 * applies the localised text. On OK it either switches the axis to its default range or parses,
 * checks and writes a min/max pair. MyAxis must be set before the dialog is shown, because both
 * Shown and OK read it.
 */
using System;
using System.Windows.Forms;
using TalteDor;
using UtilityClasses;

namespace RenreMex.Dialogs
{
    public partial class SetAxisRangeDialog : Form
    {
        private string _minimum;
        private string _maximum;
        private string _invalidNumber;
        private string _invalidRange;

        public Axis MyAxis { get; set; }

        public string Title { get; set; }

        public SetAxisRangeDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// DialogResult is set to OK first so a valid entry closes the dialog; each failure path
        /// resets it to None, which keeps a modal dialog open for correction.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;

            if (radioButtonDefaultAxisRange.Checked)
            {
                MyAxis.UseDefaultRange = true;
                return;
            }

            // double.MinValue acts as a marker. If the first parse throws, min is unchanged and
            // the error names the minimum; if only the second throws, min already holds a parsed
            // value and the maximum is named.
            var min = double.MinValue;
            double max;
            try
            {
                min = Utils.StringToDouble(textBoxMinValue.Text);
                max = Utils.StringToDouble(textBoxMaxValue.Text);     
            }
            catch (Exception)
            {
                string minOrMax = min.Equals(double.MinValue) ? _minimum : _maximum;
                Utils.Failed(_invalidNumber + minOrMax);
                DialogResult = DialogResult.None;
                return;
            }
            // Equal bounds pass, so min 5 with max 5 is accepted, while min 10 with max 2 is
            // rejected.
            if(max < min)
            {
                Utils.Failed(_invalidRange);
                DialogResult = DialogResult.None;
                return;
            }
            // The axis changes only once the range is valid, so a cancelled dialog leaves it as it was.
            MyAxis.UseDefaultRange = false;
            MyAxis.RangeMin = min;
            MyAxis.RangeMax = max;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void SetAxisRangeDialog_Shown(object sender, EventArgs e)
        {
            // The invariant culture keeps the decimal separator in this text independent of the
            // current culture.
            textBoxMinValue.Text = MyAxis.RangeMin.ToString(System.Globalization.CultureInfo.InvariantCulture);
            textBoxMaxValue.Text = MyAxis.RangeMax.ToString(System.Globalization.CultureInfo.InvariantCulture);
            radioButtonDefaultAxisRange.Checked = MyAxis.UseDefaultRange;
            radioButtonSetAxisRange.Checked = !MyAxis.UseDefaultRange;
            // The message strings are also loaded here, so they are ready before OK can use them.
            SetLocalisedText();
        }

        private void SetLocalisedText()
        {
            labelTitle.Text = String.IsNullOrEmpty(Title) ? LocalisedText.Current["14651"] : Title;
            buttonCancel.Text = LocalisedText.Current["14575"];
            buttonOK.Text = LocalisedText.Current["14600"];
            radioButtonDefaultAxisRange.Text = LocalisedText.Current["14646"];
            radioButtonSetAxisRange.Text = LocalisedText.Current["14647"];
            labelMin.Text = LocalisedText.Current["14648"];
            labelMax.Text = LocalisedText.Current["14649"];
            Text = LocalisedText.Current["14645"];
            _minimum = LocalisedText.Current["14656"];
            _maximum = LocalisedText.Current["14657"];
            // Trailing spaces are trimmed and exactly one is added back, so "X" and "X  " both
            // become "X " before the min or max name is appended.
            _invalidNumber = LocalisedText.Current["14654"].TrimEnd(' ') + @" ";
            _invalidRange = LocalisedText.Current["14655"];
        }

        private void radioButtonDefaultAxisRange_CheckedChanged(object sender, EventArgs e)
        {
            // Disables both boxes and both labels while the default range is chosen.
            textBoxMinValue.Enabled = textBoxMaxValue.Enabled = labelMin.Enabled = labelMax.Enabled = !radioButtonDefaultAxisRange.Checked;
        }
    }
}
