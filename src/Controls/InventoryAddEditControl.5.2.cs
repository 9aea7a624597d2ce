/*
 * Photo reordering for the inventory edit control. The up and down handlers move the selected
 * photo one slot by swapping it with its neighbour. They then move _selectedPhotoIndex to follow
 * the photo and refresh order labels, highlight and button states. SwapSlots keeps the eight
 * PictureBox slots, their name text boxes and the model's picture list in step, since a slot index
 * is also the list index.
 */
using System;
using System.Data.SQLite;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IxsaVo.Helpers;
using IxsaVo.Model;

namespace IxsaVo.Controls {
    public partial class InventoryAddEditControl : UserControl {

        private void btnUp1_Click(object sender, EventArgs e) {
            // Index 0 is already the top slot and -1 means no selection; both return without
            // change.
            if (_selectedPhotoIndex <= 0) return;
            SwapSlots(_selectedPhotoIndex, _selectedPhotoIndex - 1);
            _selectedPhotoIndex--;
            RefreshOrderLabels();
            RefreshSelectionHighlight();
            // Update button states
            int count = _ispM.Inspection_Item_Pictures.Count(p => p.PicturePath != null);
            btnUp1.Enabled = _selectedPhotoIndex > 0;
            btnDown1.Enabled = _selectedPhotoIndex < count - 1;
        }

        private void btnDown1_Click(object sender, EventArgs e) {
            int count = _ispM.Inspection_Item_Pictures.Count(p => p.PicturePath != null);
            // With count 3, index 2 is the last photo and returns, as does -1; the swap leaves
            // paths unchanged, so this count stays valid afterwards.
            if (_selectedPhotoIndex < 0 || _selectedPhotoIndex >= count - 1) return;
            SwapSlots(_selectedPhotoIndex, _selectedPhotoIndex + 1);
            _selectedPhotoIndex++;
            RefreshOrderLabels();
            RefreshSelectionHighlight();
            // Update button states
            btnUp1.Enabled = _selectedPhotoIndex > 0;
            btnDown1.Enabled = _selectedPhotoIndex < count - 1;
        }

        /// <summary>
        /// Swaps the image, visibility, and article name between two PictureBox slots (0-indexed).
        /// Also swaps the corresponding Inspection_Item_Pictures model entries.
        /// </summary>
        private void SwapSlots(int a, int b) {
            // Both arrays put slot n at position n so a and b address a box, its label and its
            // model entry alike.
            var boxes = new[] {
                ItempictureBox1, itempictureBox2, ItempictureBox3, ItempictureBox4,
                ItempictureBox5, ItempictureBox6, ItempictureBox7, ItempictureBox8
            };
            var labels = new[] {
                pictureNameTextBox1, pictureNameTextBox2, pictureNameTextBox3, pictureNameTextBox4,
                pictureNameTextBox5, pictureNameTextBox6, pictureNameTextBox7, pictureNameTextBox8
            };

            Image tmpImg = boxes[a].Image;
            boxes[a].Image = boxes[b].Image;
            boxes[b].Image = tmpImg;

            bool tmpVis = boxes[a].Visible;
            boxes[a].Visible = boxes[b].Visible;
            boxes[b].Visible = tmpVis;

            string tmpName = labels[a].Text;
            labels[a].Text = labels[b].Text;
            labels[b].Text = tmpName;

            var tmpModel = _ispM.Inspection_Item_Pictures[a];
            _ispM.Inspection_Item_Pictures[a] = _ispM.Inspection_Item_Pictures[b];
            _ispM.Inspection_Item_Pictures[b] = tmpModel;
            // Sort order is 1-based by position: swapping slots 0 and 1 sets them to 1 and 2,
            // whatever they held before.
            _ispM.Inspection_Item_Pictures[a].PicSortOrder = a + 1;
            _ispM.Inspection_Item_Pictures[b].PicSortOrder = b + 1;
        }

        private void HeighttextBox_TextChanged(object sender, EventArgs e)
        {

        }

        protected override void Dispose(bool disposing) {
            // Components are released only on explicit disposal, not from a finalizer.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
