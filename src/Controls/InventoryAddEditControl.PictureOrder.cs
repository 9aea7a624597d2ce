/*
 * Supports adding and editing an inventory item: it passes key presses in six combo boxes to a
 * shared helper, filters and checks numeric text boxes, and lets the user reorder up to eight item
 * pictures. InitializeOrderLabels builds the numbered slot labels, and it must run before anything
 * that refreshes them, because it fills _picorderLabels. Clicking a label or pressing the up or
 * down button sets _selectedPhotoIndex. SwapSlots then exchanges a picture's image, visibility,
 * name and model entry with its neighbour, and the refresh methods repaint the labels and the
 * selection border. A slot counts as filled when its model entry has a non-null PicturePath.
 */
using IxsaVo.ComboBoxesHelper;
using IxsaVo.Model;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Image = System.Drawing.Image;
namespace IxsaVo.Controls
{
    public partial class InventoryAddEditControl : UserControl
    {
        private void ZonecomboBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {

            // A new helper is created on every key press and receives the combo box that raised
            // the event as sender, so the helper holds no state between presses.
            var c = new ComboBoxesHelper.ComboBoxesHelper();
            c.ComboBox_KeyDown(sender, e);
        }
        private void AreacomboBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {

            var c = new ComboBoxesHelper.ComboBoxesHelper();
            c.ComboBox_KeyDown(sender, e);

        }

        private void LevelcomboBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {

            var c = new ComboBoxesHelper.ComboBoxesHelper();
            c.ComboBox_KeyDown(sender, e);

        }
        private void PrimarycomboBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {

            var c = new ComboBoxesHelper.ComboBoxesHelper();
            c.ComboBox_KeyDown(sender, e);

        }
        private void SecendorycomboBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {

            var c = new ComboBoxesHelper.ComboBoxesHelper();
            c.ComboBox_KeyDown(sender, e);

        }
        private void SafetycomboBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {

            var c = new ComboBoxesHelper.ComboBoxesHelper();
            c.ComboBox_KeyDown(sender, e);

        }

        private void TextBox_Double_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // The cast throws InvalidCastException if this handler is attached to anything other
            // than a TextBox.
            var textBox = (TextBox)sender;

            // always allow control keys (Backspace, Delete, Tab, Enter, etc.)
            if (char.IsControl(e.KeyChar))
                return;

            // always allow digits
            if (char.IsDigit(e.KeyChar))
                return;

            // The separator comes from the current culture, so under a culture that uses a comma
            // the comma is accepted instead of the period; the TryParse in the Validating handler
            // uses the same culture.
            var decimalSep = Convert.ToChar(
                System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);

            // allow the decimal separator only if the field doesn't already have one
            if (e.KeyChar == decimalSep)
            {
                // The check looks at the whole text, so a second separator is rejected even when
                // the existing one is selected and would be replaced.
                if (!textBox.Text.Contains(decimalSep.ToString()))
                    return;
            }

            // allow a leading minus only on empty field or cursor at position 0
            if (e.KeyChar == '-')
            {
                // For example, typing '-' after "12" is rejected because the cursor is not at
                // position 0, and a second '-' is rejected anywhere.
                if (textBox.SelectionStart == 0 && !textBox.Text.Contains("-"))
                    return;
            }

            // reject everything else
            e.Handled = true;
        }

        private void TextBox_Double_Validating(object sender, CancelEventArgs e)
        {
            var textBox = (TextBox)sender;
            if (string.IsNullOrWhiteSpace(textBox.Text))
                return;

            // Parsing is still needed because the key filter passes text such as "-" or "." on its
            // own, and pasted text, which TryParse rejects.
            if (!double.TryParse(textBox.Text, out double val))
            {
                errorProvider1.SetError(textBox, "Please enter a valid number (e.g. 70.5)");
                // Cancelling keeps focus in the box until it holds a number or is emptied.
                e.Cancel = true;
            }
            else
            {
                // Setting an empty message removes the error icon from the box.
                errorProvider1.SetError(textBox, "");
            }
        }
        private void InitializeOrderLabels()
        {
            // The labels go on every other row of the table, row 2*i, so slot 3 (i = 2) lands on
            // row 4.
            int[] rows = { 0, 2, 4, 6, 8, 10, 12, 14 };

            for (int i = 0; i < 8; i++)
            {
                // Tag holds the zero-based slot index, which LblSortOrder_Click unboxes; the
                // visible text is one-based.
                var lbl = new Label
                {
                    Name = $"lblSortOrder{i + 1}",
                    Text = (i + 1).ToString(), 
                    Dock = DockStyle.Fill,
                    TextAlign = ContentAlignment.MiddleLeft,
                    Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold),
                    ForeColor = Color.Gray,
                    BackColor = Color.Transparent,
                    Cursor = Cursors.Hand,
                    Visible = false,
                    Tag = i
                };

                // Wire click to select the slot
                lbl.Click += LblSortOrder_Click;

                PicturetableLayoutPanel.Controls.Add(lbl, 1, rows[i]);
                // _picorderLabels must have room for eight labels, because the refresh loop reads
                // indexes 0 to 7.
                _picorderLabels[i] = lbl;
            }
        }
        private void LblSortOrder_Click(object sender, EventArgs e)
        {
            int clickedIndex = (int)((Label)sender).Tag;
            SetSelectedSlot(clickedIndex);
        }
        private void SetSelectedSlot(int index)
        {
            _selectedPhotoIndex = index;

            // Down is enabled only below the last filled slot; with 3 filled pictures, slot 2
            // disables Down and slot 0 disables Up.
            int filledCount = _editItemInventoryModel.Inspection_Item_Pictures.Count(
                p => p.PicturePath != null);

            btnUp1.Enabled = (index > 0);
            btnDown1.Enabled = (index < filledCount - 1);

            RefreshOrderLabels();
            RefreshSelectionHighlight();
        }

        private void RefreshOrderLabels() 
        {
            int filledCount = _editItemInventoryModel.Inspection_Item_Pictures
                .Count(p => p.PicturePath != null);

            for (int i = 0; i < 8; i++)
            {
                // Only the first filledCount labels are shown, so filled pictures are treated as
                // packed at the front of the list.
                bool visible = i < filledCount;
                _picorderLabels[i].Visible = visible;

                if (!visible) continue;

                // Label shows only the slot number
                _picorderLabels[i].Text = (i + 1).ToString();

                // highlight colour to reflect selection state
                if (i == _selectedPhotoIndex)
                {
                    // These colours match the blue border that ItempictureBox_Paint draws around
                    // the selected picture.
                    _picorderLabels[i].ForeColor = Color.White;
                    _picorderLabels[i].BackColor = Color.DodgerBlue;
                }
                else
                {
                    _picorderLabels[i].ForeColor = Color.Gray;
                    _picorderLabels[i].BackColor =Color.Transparent;
                }
            }
        }
        private void RefreshSelectionHighlight()
        {
            var pics = new[] { ItempictureBox1, itempictureBox2, ItempictureBox3, ItempictureBox4,
                               ItempictureBox5, ItempictureBox6, ItempictureBox7, ItempictureBox8 };

            for (int i = 0; i < pics.Length; i++)
            {
                // The picture box Tag works as a flag that the Paint handler compares with
                // "selected"; other boxes get an empty string.
                pics[i].Tag = (i == _selectedPhotoIndex) ? "selected" : "";

                // Invalidate only queues a repaint, so the border changes on the next paint pass.
                pics[i].Invalidate(); // trigger repaint
            }
        }
        private void ItempictureBox_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            var pb = (PictureBox)sender;
            if (pb.Tag?.ToString() == "selected")
            {
                using (var pen = new Pen(Color.DodgerBlue, 3))
                {
                    // A 1-pixel inset and a width less 3 keep the 3-pixel pen inside the box; a
                    // 100x80 box gets a 97x77 rectangle starting at (1,1).
                    e.Graphics.DrawRectangle(pen, 1, 1, pb.Width - 3, pb.Height - 3);
                }
            }
        }
        private void btnUp1_Click(object sender, EventArgs e)
        {
            // An index of 0 cannot move up, and a negative index means no slot is selected.
            if (_selectedPhotoIndex <= 0) return;

            SwapSlots(_selectedPhotoIndex, _selectedPhotoIndex - 1);
            _selectedPhotoIndex--;   // follow the photo up

            RefreshOrderLabels();
            RefreshSelectionHighlight();

            // The buttons are recomputed after the move; moving from slot 1 to slot 0 disables Up.
            int filledCount = _editItemInventoryModel.Inspection_Item_Pictures
                .Count(p => p.PicturePath != null);
            btnUp1.Enabled = (_selectedPhotoIndex > 0);
            btnDown1.Enabled = (_selectedPhotoIndex < filledCount - 1);
        }
        private void btnDown1_Click(object sender, EventArgs e)
        {
            int filledCount = _editItemInventoryModel.Inspection_Item_Pictures
                .Count(p => p.PicturePath != null);

            // With 3 filled pictures, index 2 is already last and returns, as does a negative
            // index.
            if (_selectedPhotoIndex < 0 || _selectedPhotoIndex >= filledCount - 1) return;

            SwapSlots(_selectedPhotoIndex, _selectedPhotoIndex + 1);
            _selectedPhotoIndex++;   // follow the photo down

            RefreshOrderLabels();
            RefreshSelectionHighlight();

            btnUp1.Enabled = (_selectedPhotoIndex > 0);
            btnDown1.Enabled = (_selectedPhotoIndex < filledCount - 1);
        }

        /// <summary>
        /// Both indexes must lie in 0 to 7 and within the model's picture list, because all three
        /// collections are indexed directly.
        /// </summary>
        private void SwapSlots(int a, int b)
        {
            var pics = new[] { ItempictureBox1, itempictureBox2, ItempictureBox3, ItempictureBox4,
                               ItempictureBox5, ItempictureBox6, ItempictureBox7, ItempictureBox8 };
            var names = new[] { pictureNameTextBox1, pictureNameTextBox2, pictureNameTextBox3, pictureNameTextBox4,
                                pictureNameTextBox5, pictureNameTextBox6, pictureNameTextBox7, pictureNameTextBox8 };

            // Swap images and visibility
            var tmpImg = pics[a].Image;
            pics[a].Image = pics[b].Image;
            pics[b].Image = tmpImg;

            bool tmpVis = pics[a].Visible;
            // Visibility is swapped along with the image so an empty slot stays hidden at its new
            // position.
            pics[a].Visible = pics[b].Visible;
            pics[b].Visible = tmpVis;

            // Swap the names
            var tmpName = names[a].Text;
            names[a].Text = names[b].Text;
            names[b].Text = tmpName;

            // Swap model entries and PicSortOrder
            var tmpModel = _editItemInventoryModel.Inspection_Item_Pictures[a];
            // The model entries are swapped too, so the list order matches what the user sees.
            _editItemInventoryModel.Inspection_Item_Pictures[a] = _editItemInventoryModel.Inspection_Item_Pictures[b];
            _editItemInventoryModel.Inspection_Item_Pictures[b] = tmpModel;

            // PicSortOrder is rewritten from the new positions, one-based; swapping a = 2 with b =
            // 1 gives the entries orders 3 and 2.
            _editItemInventoryModel.Inspection_Item_Pictures[a].PicSortOrder = a + 1;
            _editItemInventoryModel.Inspection_Item_Pictures[b].PicSortOrder = b + 1;
        }

        private void HeighttextBox_TextChanged(object sender, EventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit dispose, not from a
            // finalizer, where disposing is false.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
