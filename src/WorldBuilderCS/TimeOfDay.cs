using System;
using System.Drawing;
using System.Windows.Forms;
using Sims3.CSHost;

namespace WorldBuilderCS
{
    /// <summary>
    /// Docked form that sets the loaded world's time of day, clock rate, season and weather.
    /// </summary>
    public class TimeOfDay : Form
    {
        private NumericUpDown mTimeOfDayUpDown;
        private NumericUpDown mTimeRateUpDown;
        private NumericUpDown mSeasonTimeUpDown;
        private NumericUpDown mDrearinessUpDown;
        /// <summary>
        /// True while InitUI writes values into the controls, so OnValueChanged doesn't write them
        /// back to the world.
        /// </summary>
        private bool mbUpdatingUI;

        public TimeOfDay()
        {
            TableLayoutPanel table = new TableLayoutPanel();
            table.Dock = DockStyle.Top;
            table.AutoSize = true;
            table.ColumnCount = 2;
            // Minimum stays at the NumericUpDown default of 0. Ranges: hours 0..24 in 0.25 steps,
            // rate 0..1000, season and dreariness 0..1 in 0.05 steps.
            mTimeOfDayUpDown = AddRow(table, "Time of day (hours)", 24m, 0.25m);
            mTimeRateUpDown = AddRow(table, "Time rate", 1000m, 1m);
            mSeasonTimeUpDown = AddRow(table, "Season time", 1m, 0.05m);
            mDrearinessUpDown = AddRow(table, "Weather dreariness", 1m, 0.05m);

            Controls.Add(table);
            Size = new Size(280, 150);
        }

        /// Shows the current world's values; without a world the controls are disabled.
        public void InitUI()
        {
            World world = WorldBuilderMainForm.Instance.GetCurrentWorld();

            mbUpdatingUI = true;
            // Disabling the form also disables every control on it.
            Enabled = world != null;
            if (world != null)
            {
                SetValue(mTimeOfDayUpDown, world.TimeOfDay);
                SetValue(mTimeRateUpDown, world.TimeRate);
                SetValue(mSeasonTimeUpDown, world.SeasonTime);
                SetValue(mDrearinessUpDown, world.WeatherDreariness);
            }
            mbUpdatingUI = false;
        }

        private NumericUpDown AddRow(TableLayoutPanel table, string caption, decimal maximum, decimal increment)
        {
            Label label = new Label();
            label.Text = caption;
            label.AutoSize = true;
            label.Anchor = AnchorStyles.Left;

            NumericUpDown upDown = new NumericUpDown();
            upDown.DecimalPlaces = 2;
            upDown.Maximum = maximum;
            upDown.Increment = increment;
            // All four rows share one handler. It tells them apart by sender.
            upDown.ValueChanged += OnValueChanged;

            table.Controls.Add(label);
            table.Controls.Add(upDown);
            return upDown;
        }

        /// <summary>
        /// NaN leaves the control unchanged, because casting NaN to decimal throws. Other values
        /// are clamped to the control's range, e.g. 25.5 hours shows as 24.
        /// </summary>
        private static void SetValue(NumericUpDown upDown, float value)
        {
            if (!float.IsNaN(value))
            {
                upDown.Value = Math.Max(upDown.Minimum, Math.Min(upDown.Maximum, (decimal)value));
            }
        }

        // Only the changed value is written, so a running clock is not set back.
        private void OnValueChanged(object sender, EventArgs e)
        {
            World world = WorldBuilderMainForm.Instance.GetCurrentWorld();
            if (mbUpdatingUI || world == null)
            {
                return;
            }

            // The control's decimal value is narrowed to float for the world.
            float value = (float)((NumericUpDown)sender).Value;
            if (sender == mTimeOfDayUpDown)
            {
                world.TimeOfDay = value;
            }
            else if (sender == mTimeRateUpDown)
            {
                world.TimeRate = value;
            }
            else if (sender == mSeasonTimeUpDown)
            {
                world.SeasonTime = value;
            }
            else
            {
                world.WeatherDreariness = value;
            }
        }
    }
}
