/*
 * Owner-draws and sizes OptionSet items in combo boxes, shows the selected item's full Value as a
 * tooltip when it is wider than the control, and filters the list as the user types. The filter
 * keeps the first list found in DataSource as the full set and rebinds DataSource to a filtered
 * copy headed by a placeholder row. The isFiltering flag, along with detaching TextUpdate, keeps
 * those rebinds from re-entering the filter. Backspace clears the text and queues the filter,
 * which then restores the full list.
 */
using IxsaVo.DAL;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace IxsaVo.ComboBoxesHelper
{
    public class ComboBoxesHelper
    {
        /// <summary>
        /// Full, unfiltered list, taken once from the first DataSource that is a
        /// List&lt;OptionSet&gt; and then reused by every filter pass.
        /// </summary>
        private List<OptionSet> originalItemList;
        /// <summary>
        /// Set while the filter runs, so any TextUpdate raised by its own rebinding returns at
        /// once.
        /// </summary>
        private bool isFiltering = false;
        /// <summary>
        /// Static, so every helper instance and combo box shares one tooltip and its delays.
        /// </summary>
        private static ToolTip comboBoxToolTip = new ToolTip();

        public ComboBoxesHelper()
        {
            comboBoxToolTip.AutoPopDelay = 5000;
            comboBoxToolTip.InitialDelay = 500;
            comboBoxToolTip.ReshowDelay = 500;
            comboBoxToolTip.ShowAlways = true;
        }

        public void DrwaItemforCombo(object sender, DrawItemEventArgs e)
        {
            var combo = sender as ComboBox;
            // Index is -1 when there is no item to draw.
            if (e.Index < 0)
                return;

            e.DrawBackground();

            var surah = (OptionSet)combo.Items[e.Index];
            string itemValue = surah.Value;

            // Draws in the item's full bounds so that wrapped text fills the height set in
            // MeasureItemforCombo.
            e.Graphics.DrawString(itemValue, combo.Font, Brushes.Black, new RectangleF(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height));
            e.DrawFocusRectangle();
        }

        public void MeasureItemforCombo(object sender, MeasureItemEventArgs e)
        {
            var combo = sender as ComboBox;
            if (e.Index < 0)
                return;

            var surah = (OptionSet)combo.Items[e.Index];
            string itemValue = surah.Value;

            // Using the combo's width as the limit wraps long text, so the item grows taller
            // instead of being cut off.
            var size = e.Graphics.MeasureString(itemValue, combo.Font, combo.Width);
            e.ItemHeight = (int)size.Height;
        }

        public void ComboBox_MouseHover(object sender, EventArgs e)
        {
            var comboBox = sender as ComboBox;
            if (comboBox != null && comboBox.SelectedItem != null)
            {
                ShowToolTip(comboBox);
            }
        }

        public void ComboBox_MouseMove(object sender, MouseEventArgs e)
        {
            var comboBox = sender as ComboBox;
            if (comboBox != null && comboBox.SelectedItem != null)
            {
                ShowToolTip(comboBox);
            }
        }

        private void ShowToolTip(ComboBox comboBox)
        {
            var currentItem = (OptionSet)comboBox.SelectedItem;
            var itemValue = currentItem.Value;

            float textWidth;
            using (var g = comboBox.CreateGraphics())
            {
                textWidth = g.MeasureString(itemValue, comboBox.Font).Width;
            }
            // Shown just below the combo (y = its Height), and only when the text overflows;
            // otherwise any open tooltip is hidden.
            if (textWidth > comboBox.Width)
            {
                comboBoxToolTip.Show(itemValue, comboBox, 0, comboBox.Height);
            }
            else
            {
                comboBoxToolTip.Hide(comboBox);
            }
        }

        public void ComboBox_MouseLeave(object sender, EventArgs e)
        {
            var comboBox = sender as ComboBox;
            if (comboBox != null)
            {
                comboBoxToolTip.Hide(comboBox);
            }
        }

        public void comboBox_TextUpdate(object sender, EventArgs e)
        {
            if (isFiltering) return;
            isFiltering = true;

            var cb = sender as ComboBox;
            if (cb == null) { isFiltering = false; return; }

            var data = new List<OptionSet>();

            if (originalItemList == null && cb.DataSource != null)
            {
                originalItemList = cb.DataSource as List<OptionSet>;
            }

            string typedText = cb.Text;
            string searchText = typedText.ToLower();

            // Picking the placeholder row restores the full list and selects its first entry.
            if (searchText == "-- select an item --".ToLower())
            {
                cb.TextUpdate -= comboBox_TextUpdate;
                cb.BeginUpdate();
                cb.DataSource = null;
                cb.DataSource = originalItemList;
                cb.DisplayMember = "Value";
                cb.ValueMember = "Id";
                cb.SelectedIndex = 0;
                cb.EndUpdate();
                cb.TextUpdate += comboBox_TextUpdate;
                isFiltering = false;
            }
            else if (string.IsNullOrEmpty(searchText))
            {
                cb.BeginUpdate();
                cb.DataSource = originalItemList;
                cb.DisplayMember = "Value";
                cb.ValueMember = "Id";
                cb.SelectedIndex = -1;
                cb.DroppedDown = true;
                cb.EndUpdate();
                isFiltering = false;
            }
            else
            {
                var ciData = originalItemList?.Where(item => item.Value.ToLower().Contains(searchText)).ToList();
                // When nothing matches, the current list and text stay as they are.
                if (ciData == null || ciData.Count == 0) { isFiltering = false; return; }

                // For example, typing "al" over "Alpha", "Beta", "Salt" gives [placeholder,
                // "Alpha", "Salt"]; the placeholder's Id of -1 marks it as no real item.
                ciData.Insert(0, new OptionSet { Id = -1, Value = "-- Select an Item --" });

                cb.TextUpdate -= comboBox_TextUpdate;
                cb.BeginUpdate();
                cb.DataSource = null;
                cb.DataSource = ciData;
                cb.DisplayMember = "Value";
                cb.ValueMember = "Id";

                if (!cb.DroppedDown)
                {
                    cb.DroppedDown = true;
                }

                // Rebinding changes Text, so the typed text is put back and the caret is moved to
                // its end so that typing continues.
                cb.Text = typedText;
                cb.SelectionStart = cb.Text.Length;
                cb.SelectionLength = 0;

                Cursor.Current = Cursors.Default;
                cb.EndUpdate();
                cb.TextUpdate += comboBox_TextUpdate;
                isFiltering = false;
            }
        }

        public void ComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            var cb = sender as ComboBox;
            if (cb != null)
            {
                if (e.KeyCode == Keys.Back)
                {
                    // Suppressing the key stops the usual one-character delete, and the whole text
                    // is cleared instead.
                    e.SuppressKeyPress = true;
                    e.Handled = true;

                    cb.DroppedDown = false;
                    cb.Text = string.Empty;

                    // Queued so the filter runs after this key event finishes; with empty text, it
                    // shows the full list.
                    cb.BeginInvoke(new MethodInvoker(() =>
                    {
                        comboBox_TextUpdate(sender, EventArgs.Empty);
                    }));
                }
            }
        }
    }
}
