/*
 * Builds and shows a fixed-size modal WinForms dialog that asks for any mix of zone name, zone
 * order, area name and level name, and returns the entries as a named tuple. Every control is
 * always created and added. The flags only hide some of them and make zone and area read-only. The
 * entered values are read before the form is disposed, and the fonts made for the controls are
 * disposed after it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace IxsaVo.DosDesktopApp
{
    public static class LocationsPrompt
    {
        /// <summary>
        /// Returns the four values with DialogResult.OK only when Save closes the dialog. Any other
        /// close, including Cancel or the title-bar close box, returns nulls, -1 and
        /// DialogResult.Cancel.
        /// </summary>
        public static (string ZoneName, int ZoneOrder, string AreaName, string LevelName, DialogResult Result) ShowDialog(string caption, bool showZone, bool showZoneOrder, bool showArea, bool showLevel, string selectedZone = "", string selectedArea = "", bool zoneReadOnly = false, bool areaReadOnly = false)
        {
            Form prompt = new Form()
            {
                Width = 500,
                Height = 300,
                Text = caption,
                StartPosition = FormStartPosition.CenterParent,
                FormBorderStyle = FormBorderStyle.FixedToolWindow,
                MaximizeBox = false,
                MinimizeBox = false,
                MaximumSize = new Size(500, 300),  // Set a fixed size for the form
                MinimumSize = new Size(500, 300)   // Set the minimum size to be the same as the maximum
            };
            Label zoneLabel = new Label() { Left = 20, Top = 22, Text = "Enter Zone Name:", Font = new Font("Arial", 12) };
            // Prefilled from selectedZone. Text is read even when the box is hidden, so with
            // showZone false a Save still returns selectedZone as ZoneName.
            TextBox zoneTextBox = new TextBox()
            {
                Left = 150,
                Top = 15,
                Width = 300,
                Height = 35,
                Text = selectedZone,
                Multiline = true,
                WordWrap = true, // Enable text wrapping
                Font = new Font("Arial", 10)
            };

            Label zoneOrderLabel = new Label() { Left = 20, Top = 60, Text = "Zone Order:", Font = new Font("Arial", 12) };
            // No range or font is set, so the WinForms defaults apply: values from 0 to 100 and
            // the default font. That is why this control is left out of the fonts disposed below.
            NumericUpDown zoneOrderNumericUpDown = new NumericUpDown() { Left = 150, Top = 60, Width = 200, Height = 35 };

            Label areaLabel = new Label() { Left = 20, Top = 100, Text = "Enter Area Name:", Font = new Font("Arial", 12) };
            // As with the zone box, a hidden area box still returns selectedArea on Save, while a
            // hidden level box returns an empty string.
            TextBox areaTextBox = new TextBox()
            {
                Left = 150,
                Top = 90,
                Width = 300,
                Height = 35,
                Text = selectedArea,
                Multiline = true,
                Font = new Font("Arial", 10)
            };

            Label levelLabel = new Label() { Left = 20, Top = 140, Text = "Enter Level Name:", Font = new Font("Arial", 12) };
            TextBox levelTextBox = new TextBox()
            {
                Left = 150,
                Top = 130,
                Width = 300,
                Height = 35,
                Multiline = true,
                Font = new Font("Arial", 10)
            };

            // Because the button carries a DialogResult, clicking it closes the modal form and
            // makes ShowDialog return OK without any click handler.
            Button confirmation = new Button()
            {
                Text = "Save",
                Left = 100,
                Width = 100,
                Top = 200,
                DialogResult = DialogResult.OK,
                Size = new Size(150, 45),
                BackColor = Color.FromArgb(29, 91, 137),
                FlatStyle = FlatStyle.Flat,
                Font = new Font("Arial", 10, FontStyle.Bold),
                ForeColor = Color.White
            };

            Button cancel = new Button()
            {
                Text = "Cancel",
                Left = 260,
                Width = 100,
                Top = 200,
                DialogResult = DialogResult.Cancel,
                Size = new Size(150, 45),
                BackColor = Color.FromArgb(200, 0, 0),
                FlatStyle = FlatStyle.Flat,
                Font = new Font("Arial", 10, FontStyle.Bold),
                ForeColor = Color.White
            };

            prompt.Controls.Add(zoneLabel);
            prompt.Controls.Add(zoneTextBox);
            prompt.Controls.Add(zoneOrderLabel);
            prompt.Controls.Add(zoneOrderNumericUpDown);
            prompt.Controls.Add(areaLabel);
            prompt.Controls.Add(areaTextBox);
            prompt.Controls.Add(levelLabel);
            prompt.Controls.Add(levelTextBox);
            prompt.Controls.Add(confirmation);
            prompt.Controls.Add(cancel);

            zoneLabel.Visible = showZone;
            zoneTextBox.Visible = showZone;
            zoneOrderLabel.Visible = showZoneOrder;
            zoneOrderNumericUpDown.Visible = showZoneOrder;
            areaLabel.Visible = showArea;
            areaTextBox.Visible = showArea;
            levelLabel.Visible = showLevel;
            levelTextBox.Visible = showLevel;

            zoneTextBox.ReadOnly = zoneReadOnly;
            // The zone order has no read-only flag of its own and is disabled whenever
            // zoneReadOnly is set. The level box has no read-only option at all.
            zoneOrderNumericUpDown.Enabled = !zoneReadOnly;
            areaTextBox.ReadOnly = areaReadOnly;

            // Blocks until the dialog closes. ZoneOrder is -1 when the order field was hidden, so
            // "not asked" differs from a chosen 0.
            DialogResult result = prompt.ShowDialog();
            (string ZoneName, int ZoneOrder, string AreaName, string LevelName, DialogResult Result) values = result == DialogResult.OK
                ? (zoneTextBox.Text, showZoneOrder ? (int)zoneOrderNumericUpDown.Value : -1, areaTextBox.Text, levelTextBox.Text, DialogResult.OK)
                : (null, -1, null, null, DialogResult.Cancel);
            // Disposing the form releases the controls, and the Font objects given to them are
            // released separately here.
            Font[] fonts = { zoneLabel.Font, zoneTextBox.Font, zoneOrderLabel.Font, areaLabel.Font, areaTextBox.Font, levelLabel.Font, levelTextBox.Font, confirmation.Font, cancel.Font };
            prompt.Dispose();
            foreach (Font font in fonts)
            {
                font.Dispose();
            }
            return values;
        }
    }
}
