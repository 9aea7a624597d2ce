/*
 * Two WinForms dialogs report how an Excel inventory import went. ExcelImportResultForm reads the
 * counts, created-name lists and messages from an ExcelInventoryImportResult. Build stacks the
 * body controls downward with a running y offset. LayoutChrome then sizes the header, body and
 * footer to fit that content, capped by the working area of the screen under the cursor, and
 * KeepOnScreen moves the window back into that area. Messages are sorted into groups by matching
 * text and reworded for the user. ExcelImportMessageForm is a simpler dialog with the same look
 * for one message, opened through its static Show.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace IxsaVo.Common
{
    /// <summary>
    /// Friendly import summary.
    /// </summary>
    public class ExcelImportResultForm : Form
    {
        /// <summary>
        /// Never null after the constructor; Build and every text helper read its lists directly.
        /// </summary>
        readonly ExcelInventoryImportResult _result;

        /// <summary>
        /// The header fills the top 72 pixels, the footer the bottom 68, and the body the space
        /// between; LayoutChrome sets all three bounds.
        /// </summary>
        Panel _header;
        Panel _body;
        Panel _footer;
        /// <summary>
        /// Created only when some object was created (hasDetails in Build); otherwise both stay
        /// null, and LayoutChrome checks for that.
        /// </summary>
        Button _detailsButton;
        TextBox _details;
        /// <summary>
        /// Flipped by DetailsButton_Click; it decides whether LayoutChrome reserves 160 pixels for
        /// the details box.
        /// </summary>
        bool _detailsOpen;
        /// <summary>
        /// Body y just below the last summary control plus 8 pixels of padding; the details box
        /// starts here, and LayoutChrome derives the window height from it.
        /// </summary>
        int _contentBottom;

        public ExcelImportResultForm(ExcelInventoryImportResult result)
        {
            // A null result is replaced by an empty one, so the dialog still opens and shows
            // whatever that empty result holds.
            _result = result ?? new ExcelInventoryImportResult();

            DoubleBuffered = true;
            Font = new Font("Segoe UI", 10f);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Import Excel";
            BackColor = Color.White;
            // Only a provisional size; the LayoutChrome call at the end of Build replaces it with
            // a width of 520 and a height based on content.
            ClientSize = new Size(660, 360);

            Build();
        }

        /// <summary>
        /// Adds controls to the body top-down; AddLabel and AddStat each return the y for the next
        /// control, so the order of calls here is the visual order.
        /// </summary>
        void Build()
        {
            _header = new Panel
                          {
                              BackColor = Color.FromArgb(29, 91, 137)
                          };
            // Saved above zero wins; otherwise AlreadyImported picks between the two wordings for
            // a run that saved nothing.
            Label title = new Label
                              {
                                  AutoSize = false,
                                  ForeColor = Color.White,
                                  Font = new Font("Segoe UI", 16f, FontStyle.Bold),
                                  Text = _result.Saved > 0 ? "Import complete" : AlreadyImported() ? "Already imported" : "Import finished",
                                  TextAlign = ContentAlignment.MiddleLeft,
                                  Bounds = new Rectangle(24, 16, 460, 36)
                              };
            _header.Controls.Add(title);
            Controls.Add(_header);

            _body = new Panel
                        {
                            AutoScroll = true,
                            BackColor = Color.White
                        };
            Controls.Add(_body);

            // Body coordinates, so 16 here sits 88 pixels below the top of the window.
            int y = 16;
            y = AddLabel(y, Headline(), new Font("Segoe UI", 13f, FontStyle.Bold),
                         Color.FromArgb(23, 32, 42), 28);

            // Subtitle returns an empty string when every row was saved, and then no line is
            // added.
            string subtitle = Subtitle();
            if (!string.IsNullOrWhiteSpace(subtitle))
            {
                y = AddLabel(y + 4, subtitle, new Font("Segoe UI", 9.5f),
                             Color.FromArgb(90, 104, 120), 40);
            }

            y += 8;

            // A single created item type gets a sentence naming it; two or more get a count row
            // instead, and the names appear only in the details box.
            if (_result.CreatedItemTypes.Count == 1)
            {
                y = AddLabel(y, "Item Type \"" + _result.CreatedItemTypes[0] + "\" was added.",
                             new Font("Segoe UI", 10f), Color.FromArgb(31, 41, 55), 28);
            }
            else if (_result.CreatedItemTypes.Count > 1)
            {
                y = AddStat(y, "Item types added", CountLabel(_result.CreatedItemTypes.Count));
            }

            if (_result.CreatedZones.Count > 0)
                y = AddStat(y, "Zones", CountLabel(_result.CreatedZones.Count));

            if (_result.CreatedAreas.Count > 0)
                y = AddStat(y, "Areas", CountLabel(_result.CreatedAreas.Count));

            // Sub locations are reported as "General on N new", matching the group title used in
            // BuildDetails.
            if (_result.CreatedLevels.Count > 0)
                y = AddStat(y, "Sub locations", "General on " + CountLabel(_result.CreatedLevels.Count));

            // A fixed 34-pixel label with no auto-size, so the sentence must fit two lines at this
            // font.
            if (_result.UsedExistingSubLocation)
            {
                y = AddLabel(y + 4, "Where an area already had a sub location, that one was kept.",
                             new Font("Segoe UI", 9f), Color.FromArgb(90, 104, 120), 34);
            }

            // Issues show when rows were skipped, or when nothing was saved but messages exist;
            // for example Saved 0, Skipped 0 with one message still opens the issue box.
            bool hasIssues = _result.Skipped > 0 ||
                             (_result.Saved == 0 && _result.Messages.Count > 0);

            if (hasIssues)
            {
                y += 8;

                // When every message is an "already exists" line the headline already says so, so
                // no heading is added.
                if (!AlreadyImported())
                {
                    // Skipped 1 gives "1 row not imported", 3 gives "3 rows not imported"; a skip
                    // count of zero here means only messages triggered the box, so the heading
                    // becomes "Nothing imported".
                    string heading = _result.Skipped == 1 ? "1 row not imported"
                        : _result.Skipped + " rows not imported";
                    if (_result.Skipped == 0)
                        heading = "Nothing imported";

                    y = AddLabel(y, heading, new Font("Segoe UI", 10f, FontStyle.Bold),
                                 Color.FromArgb(146, 64, 14), 24);
                }

                string issueText = BuildIssueText();
                // Counts hard line breaks only, starting at 1; lines that word-wrap are not
                // counted.
                int visibleLines = 1;
                foreach (char ch in issueText)
                {
                    if (ch == '\n')
                        visibleLines++;
                }

                // 22 pixels per line plus 8, clamped to 56..160: 3 lines give 74, 6 give 140, and
                // 7 would give 162 but become 160.
                int issueHeight = Math.Min(160, Math.Max(56, visibleLines * 22 + 8));

                TextBox issues = new TextBox
                                     {
                                         Location = new Point(24, y),
                                         Size = new Size(472, issueHeight),
                                         BorderStyle = BorderStyle.None,
                                         BackColor = Color.FromArgb(248, 250, 252),
                                         ForeColor = Color.FromArgb(31, 41, 55),
                                         Font = new Font("Segoe UI", 10f),
                                         Multiline = true,
                                         ReadOnly = true,
                                         WordWrap = true,
                                         ScrollBars = visibleLines > 6
                                             ? ScrollBars.Vertical
                                             : ScrollBars.None,
                                         Text = issueText
                                     };
                _body.Controls.Add(issues);
                // Moves y past the box and leaves a 12-pixel gap.
                y += issues.Height + 12;
            }

            // Decides whether the "View details" button and the hidden details box exist at all.
            bool hasDetails = _result.CreatedItemTypes.Count + _result.CreatedZones.Count +
                              _result.CreatedAreas.Count + _result.CreatedLevels.Count > 0;

            _contentBottom = y + 8;

            _footer = new Panel { BackColor = Color.White };
            // The footer has no border style, so its Paint handler draws a one-pixel top line to
            // separate it from the body.
            _footer.Paint += delegate(object sender, PaintEventArgs e)
                {
                    using (Pen border = new Pen(Color.FromArgb(226, 232, 240)))
                    {
                        e.Graphics.DrawLine(border, 0, 0, _footer.Width, 0);
                    }
                };

            Button ok = new Button
                            {
                                Text = "OK",
                                Size = new Size(108, 36),
                                FlatStyle = FlatStyle.Flat,
                                BackColor = Color.FromArgb(29, 91, 137),
                                ForeColor = Color.White,
                                Font = new Font("Segoe UI", 10f, FontStyle.Bold),
                                Cursor = Cursors.Hand,
                                DialogResult = DialogResult.OK
                            };
            ok.FlatAppearance.BorderSize = 0;
            // Hover lightens the button, and pressing keeps the base color.
            ok.FlatAppearance.MouseOverBackColor = Color.FromArgb(87, 133, 193);
            ok.FlatAppearance.MouseDownBackColor = Color.FromArgb(29, 91, 137);
            _footer.Controls.Add(ok);

            // The details box is only added when there is a created-name list to show in it.
            if (hasDetails)
            {
                _detailsButton = new Button
                                     {
                                         Text = "View details",
                                         Size = new Size(120, 36),
                                         FlatStyle = FlatStyle.Flat,
                                         BackColor = Color.White,
                                         ForeColor = Color.FromArgb(29, 91, 137),
                                         Font = new Font("Segoe UI", 10f),
                                         Cursor = Cursors.Hand,
                                         TextAlign = ContentAlignment.MiddleLeft
                                     };
                _detailsButton.FlatAppearance.BorderSize = 0;
                _detailsButton.FlatAppearance.MouseOverBackColor = Color.FromArgb(244, 247, 251);
                _detailsButton.Click += DetailsButton_Click;
                _footer.Controls.Add(_detailsButton);

                // Starts hidden with no bounds; LayoutChrome places it at _contentBottom and gives
                // it 160 pixels of height only while open.
                _details = new TextBox
                               {
                                   Multiline = true,
                                   ReadOnly = true,
                                   BorderStyle = BorderStyle.None,
                                   BackColor = Color.FromArgb(248, 250, 252),
                                   Font = new Font("Segoe UI", 9.5f),
                                   ScrollBars = ScrollBars.Vertical,
                                   Text = BuildDetails(),
                                   Visible = false
                               };
                _body.Controls.Add(_details);
            }

            Controls.Add(_footer);
            // Keeps the header first in z-order among the form's direct children.
            _header.BringToFront();
            // Enter and Escape both press the single OK button, so the dialog always closes with
            // DialogResult.OK.
            AcceptButton = ok;
            CancelButton = ok;
            // Must run after every body control is added, because it uses _contentBottom, which is
            // set just above.
            LayoutChrome();
        }

        /// <summary>
        /// The CenterParent position is applied while the form is being shown, so clamping to the
        /// screen is repeated after base.OnShown.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            KeepOnScreen();
        }

        void DetailsButton_Click(object sender, EventArgs e)
        {
            // The visibility is set here and again inside LayoutChrome, so the two always agree
            // after a toggle.
            _detailsOpen = !_detailsOpen;
            _details.Visible = _detailsOpen;
            _detailsButton.Text = _detailsOpen ? "Hide details" : "View details";
            LayoutChrome();
            // The details sit below all other content, which may be past the visible body when the
            // height is capped, so the body scrolls to them.
            if (_detailsOpen)
                _body.ScrollControlIntoView(_details);
        }

        /// <summary>
        /// Total client height is 72 for the header, plus content, plus 68 for the footer. For
        /// example, _contentBottom 300 gives 440 when closed, and 300 + 160 + 12 = 472 of content,
        /// or 612 in total, when open.
        /// </summary>
        void LayoutChrome()
        {
            const int width = 520;
            const int detailsHeight = 160;
            int detailsSpace = _detailsOpen ? detailsHeight : 0;
            int contentHeight = _contentBottom + detailsSpace +
                                (_detailsOpen ? 12 : 0);
            // Uses the screen under the mouse pointer, which may not be the one the form is on.
            Rectangle work = Screen.FromPoint(Cursor.Position).WorkingArea;
            // The cap never goes below 360; on a 500-pixel working area it is 452, leaving the
            // body 312 pixels to scroll through 472 of content.
            int maxClient = Math.Max(360, work.Height - 48);
            int height = Math.Min(72 + contentHeight + 68, maxClient);

            ClientSize = new Size(width, height);
            _header.SetBounds(0, 0, width, 72);
            _footer.SetBounds(0, height - 68, width, 68);
            // The body gets whatever lies between header and footer, but never less than 40
            // pixels.
            _body.SetBounds(0, 72, width, Math.Max(40, height - 72 - 68));

            if (_details != null)
            {
                _details.Visible = _detailsOpen;
                _details.SetBounds(24, _contentBottom, width - 48, detailsSpace);
            }

            // Sets the scroll extent to the full content height, so the body scrolls when the
            // window height was capped.
            _body.AutoScrollMinSize = new Size(0, contentHeight);

            // The OK button is not kept in a field, so it is found again by its DialogResult among
            // the footer's children.
            Button ok = null;
            foreach (Control child in _footer.Controls)
            {
                Button button = child as Button;
                if (button != null && button.DialogResult == DialogResult.OK)
                    ok = button;
            }

            if (ok != null)
                ok.Location = new Point(width - 108 - 24, 16);
            if (_detailsButton != null)
                _detailsButton.Location = new Point(16, 16);
            // Growing the window when details open can push it past the screen edge, so position
            // is clamped again after each layout.
            KeepOnScreen();
        }

        /// <summary>
        /// Clamps the top-left corner first, then pulls the window back from the bottom and right;
        /// Math.Max keeps the top-left inside the area when the window is larger than it.
        /// </summary>
        void KeepOnScreen()
        {
            Rectangle work = Screen.FromPoint(Cursor.Position).WorkingArea;
            int left = Left;
            int top = Top;

            if (top < work.Top)
                top = work.Top;
            if (left < work.Left)
                left = work.Left;
            if (top + Height > work.Bottom)
                top = Math.Max(work.Top, work.Bottom - Height);
            if (left + Width > work.Right)
                left = Math.Max(work.Left, work.Right - Width);

            Location = new Point(left, top);
        }

        /// <summary>
        /// A fixed-size label at x 24 and width 472; text taller than the given height is cut off.
        /// The return value adds no gap, so callers add their own spacing.
        /// </summary>
        int AddLabel(int y, string text, Font font, Color color, int height)
        {
            Label label = new Label
                              {
                                  AutoSize = false,
                                  Location = new Point(24, y),
                                  Size = new Size(472, height),
                                  Font = font,
                                  ForeColor = color,
                                  Text = text
                              };
            _body.Controls.Add(label);
            return y + height;
        }

        /// <summary>
        /// A 40-pixel tinted row with the name on the left and the value right-aligned; returning y
        /// + 48 leaves an 8-pixel gap below.
        /// </summary>
        int AddStat(int y, string label, string value)
        {
            Panel box = new Panel
                            {
                                Location = new Point(24, y),
                                Size = new Size(472, 40),
                                BackColor = Color.FromArgb(244, 247, 251)
                            };

            box.Controls.Add(new Label
                                 {
                                     AutoSize = false,
                                     Bounds = new Rectangle(14, 0, 250, 40),
                                     TextAlign = ContentAlignment.MiddleLeft,
                                     ForeColor = Color.FromArgb(31, 41, 55),
                                     Font = new Font("Segoe UI", 10f),
                                     Text = label
                                 });
            box.Controls.Add(new Label
                                 {
                                     AutoSize = false,
                                     Bounds = new Rectangle(270, 0, 188, 40),
                                     TextAlign = ContentAlignment.MiddleRight,
                                     ForeColor = Color.FromArgb(29, 91, 137),
                                     Font = new Font("Segoe UI", 10f, FontStyle.Bold),
                                     Text = value
                                 });

            _body.Controls.Add(box);
            return y + 48;
        }

        /// <summary>
        /// Sorts messages by phrase and renders them in a fixed order: condition problems, then
        /// duplicates, then the rest, separated by blank lines.
        /// </summary>
        string BuildIssueText()
        {
            List<string> conditionIssues = new List<string>();
            List<string> duplicateIssues = new List<string>();
            List<string> otherIssues = new List<string>();

            foreach (string message in _result.Messages)
            {
                // Blank messages are dropped before sorting.
                if (string.IsNullOrWhiteSpace(message))
                    continue;

                // Checked before the condition phrases, so a "Correct these cells" message stays
                // in the general group even if it also mentions Condition.
                if (message.IndexOf("Correct these cells", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    otherIssues.Add(message);
                    continue;
                }

                if (message.IndexOf("Condition is not allowed", StringComparison.OrdinalIgnoreCase) >= 0 ||
                    message.IndexOf("Condition is required", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    conditionIssues.Add(message);
                    continue;
                }

                if (message.IndexOf("already in inventory", StringComparison.OrdinalIgnoreCase) >= 0 ||
                    message.IndexOf("is already saved", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    duplicateIssues.Add(message);
                    continue;
                }

                otherIssues.Add(message);
            }

            StringBuilder text = new StringBuilder();

            if (conditionIssues.Count > 0)
            {
                // The allowed Condition values are written here as fixed text and appear once
                // above all condition entries.
                text.AppendLine("Change the Condition cell to one of these:");
                text.AppendLine("Pass, Fail, Need Attention, Acceptable");
                text.AppendLine();

                foreach (string message in conditionIssues)
                {
                    text.AppendLine(FormatConditionLine(message));
                    text.AppendLine();
                }
            }

            if (duplicateIssues.Count > 0)
            {
                // A blank separator line is added only when an earlier group wrote something.
                if (text.Length > 0)
                    text.AppendLine();

                // The heading's wording depends on whether there is one duplicate or more.
                text.AppendLine(duplicateIssues.Count == 1
                    ? "This Ref No is already in inventory:"
                    : "These Ref Nos are already in inventory:");

                foreach (string message in duplicateIssues)
                    text.AppendLine(FormatIssueLine(message));
            }

            if (otherIssues.Count > 0)
            {
                if (text.Length > 0)
                    text.AppendLine();

                foreach (string message in otherIssues)
                {
                    text.AppendLine(FormatPlainIssue(message));
                    text.AppendLine();
                }
            }

            // Reached when Messages is empty or holds only blank entries.
            if (text.Length == 0)
                return "Check the workbook and try again.";

            // Trim removes the trailing blank lines the loops leave behind.
            return text.ToString().Trim();
        }

        /// <summary>
        /// Parses messages shaped like "Row N, Ref X: ... Entered: V". For example, "Row 12, Ref
        /// A-7: Condition is not allowed. Entered: Good" becomes "Ref No A-7 is on row 12 of the
        /// Excel file." plus "The Condition cell says "Good". Replace that value."
        /// </summary>
        static string FormatConditionLine(string message)
        {
            string lead = message;
            int colon = message.IndexOf(':');
            // A colon at position 0 is ignored, leaving the whole message as the lead.
            if (colon > 0)
                lead = message.Substring(0, colon).Trim();
            string entered = "";
            int enteredPos = message.IndexOf("Entered:", StringComparison.OrdinalIgnoreCase);
            // Everything after "Entered:", searched anywhere in the message, is taken as the cell
            // value.
            if (enteredPos >= 0)
                entered = message.Substring(enteredPos + "Entered:".Length).Trim();

            string excelRow = "";
            string refNo = "";
            if (lead.StartsWith("Row ", StringComparison.OrdinalIgnoreCase))
            {
                string rowPart = lead.Substring(4).Trim();
                int comma = rowPart.IndexOf(',');
                if (comma > 0)
                {
                    excelRow = rowPart.Substring(0, comma).Trim();
                    // The search for "Ref " starts at the comma, so text before it cannot match.
                    int refPos = rowPart.IndexOf("Ref ", comma, StringComparison.OrdinalIgnoreCase);
                    if (refPos >= 0)
                        refNo = rowPart.Substring(refPos + 4).Trim();
                }
                else
                {
                    excelRow = rowPart;
                }
            }

            StringBuilder line = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(refNo))
                line.Append("Ref No ").Append(refNo).Append(" is on row ").Append(excelRow).Append(" of the Excel file.");
            else if (!string.IsNullOrWhiteSpace(excelRow))
                line.Append("Row ").Append(excelRow).Append(" of the Excel file.");
            else
                line.Append(lead).Append(".");

            line.AppendLine();
            if (string.IsNullOrWhiteSpace(entered) ||
                string.Equals(entered, "(blank)", StringComparison.OrdinalIgnoreCase))
            {
                line.Append("The Condition cell is empty. Type one of the values above.");
            }
            else
            {
                line.Append("The Condition cell says \"").Append(entered)
                    .Append("\". Replace that value.");
            }

            return line.ToString().Trim();
        }

        /// <summary>
        /// Splits a "Row ...:" prefix off the message and rewrites both parts. For example, "Row 5:
        /// Zone is required" becomes "Row 5 of the Excel file." and, on the next line, the
        /// empty-Zone sentence.
        /// </summary>
        static string FormatPlainIssue(string message)
        {
            // A null message is treated as empty rather than throwing.
            string text = message == null ? "" : message.Trim();
            string location = "";

            if (text.StartsWith("Row ", StringComparison.OrdinalIgnoreCase))
            {
                int colon = text.IndexOf(':');
                if (colon > 0)
                {
                    location = DescribeRow(text.Substring(0, colon).Trim());
                    text = text.Substring(colon + 1).Trim();
                }
            }

            text = PlainReason(text);
            if (string.IsNullOrWhiteSpace(location))
                return text;

            return location + Environment.NewLine + text;
        }

        /// <summary>
        /// Turns "Row 5, Ref B2" into "Ref No B2 is on row 5."; without a comma or a "Ref " after
        /// it, the text after "Row" is kept whole in the row sentence.
        /// </summary>
        static string DescribeRow(string rowPart)
        {
            // Callers pass only text that starts with "Row ", but anything else is returned with a
            // period added.
            if (!rowPart.StartsWith("Row ", StringComparison.OrdinalIgnoreCase))
                return rowPart + ".";

            string rest = rowPart.Substring(4).Trim();
            int comma = rest.IndexOf(',');
            if (comma > 0)
            {
                string row = rest.Substring(0, comma).Trim();
                int refPos = rest.IndexOf("Ref ", comma, StringComparison.OrdinalIgnoreCase);
                if (refPos >= 0)
                    return "Ref No " + rest.Substring(refPos + 4).Trim() + " is on row " + row + ".";
            }

            return "Row " + rest + " of the Excel file.";
        }

        /// <summary>
        /// The first matching phrase wins. The check ignores case, but Replace needs the exact
        /// phrase including its period, so a message cased or punctuated differently comes back
        /// unchanged.
        /// </summary>
        static string PlainReason(string reason)
        {
            if (reason.IndexOf("is not in the Zone list", StringComparison.OrdinalIgnoreCase) >= 0)
                return reason.Replace("is not in the Zone list.",
                                      "is not in the app. Use a Zone name that already exists.");
            if (reason.IndexOf("is not in the Area list", StringComparison.OrdinalIgnoreCase) >= 0)
                return reason.Replace("is not in the Area list for this zone.",
                                      "is not in the app for this Zone. Use an Area name that already exists.");
            if (reason.IndexOf("is not in the Control list", StringComparison.OrdinalIgnoreCase) >= 0)
                return reason.Replace("is not in the Control list.",
                                      "is not allowed. Use 1 Day, 7 Days, 30 Days, 60 Days, 90 Days, 180 Days, 365 Days, or 720 Days.");
            // These cases return a whole new sentence, dropping the original wording.
            if (reason.IndexOf("Zone is required", StringComparison.OrdinalIgnoreCase) >= 0)
                return "The Zone cell is empty. Enter a Zone name that already exists in the app.";
            if (reason.IndexOf("Area is required", StringComparison.OrdinalIgnoreCase) >= 0)
                return "The Area cell is empty. Enter an Area name that already exists for this Zone.";
            if (reason.IndexOf("no photo was found", StringComparison.OrdinalIgnoreCase) >= 0)
                return "This row has no photo. Add a photo in the Excel row, then import the file again.";
            if (reason.IndexOf("Item Type cannot be null", StringComparison.OrdinalIgnoreCase) >= 0)
                return "The Item Type cell is empty. Enter an Item Type name.";
            return reason;
        }

        /// <summary>
        /// For duplicates: keeps the text before the first colon and, when an "Entered:" part
        /// exists, appends its value after four spaces.
        /// </summary>
        static string FormatIssueLine(string message)
        {
            string lead = message;
            int colon = message.IndexOf(':');
            if (colon > 0)
                lead = message.Substring(0, colon).Trim();

            int enteredPos = message.IndexOf("Entered:", StringComparison.OrdinalIgnoreCase);
            if (enteredPos >= 0)
            {
                string entered = message.Substring(enteredPos + "Entered:".Length).Trim();
                return lead + "    entered: " + entered;
            }

            return lead;
        }

        /// <summary>
        /// True only when nothing was saved, messages exist, and every remaining message line
        /// contains "already exists". Lines that start with "Excel row" or "Below record" are
        /// skipped. Build, Headline and Subtitle each call it again, and it recomputes every time.
        /// </summary>
        bool AlreadyImported()
        {
            if (_result.Saved > 0 || _result.Messages.Count == 0)
                return false;

            bool sawDuplicate = false;
            foreach (string message in _result.Messages)
            {
                // Each message may hold several lines; empty lines are dropped, so a message made
                // only of line breaks adds nothing.
                string[] parts = message.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string part in parts)
                {
                    // Strips spaces and a leading bullet so the prefix checks see the text itself.
                    string line = part.Trim().TrimStart('•').Trim();
                    if (line.StartsWith("Excel row", StringComparison.OrdinalIgnoreCase) ||
                        line.StartsWith("Below record", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    if (line.IndexOf("already exists", StringComparison.OrdinalIgnoreCase) < 0)
                        return false;

                    sawDuplicate = true;
                }
            }

            // False when every line was skipped, so the skipped context lines alone never count as
            // a repeat.
            return sawDuplicate;
        }

        /// <summary>
        /// Checks AlreadyImported before the counts, though it can only be true when Saved is zero
        /// anyway.
        /// </summary>
        string Headline()
        {
            if (AlreadyImported())
                return "This Excel file is already imported.";
            if (_result.Saved == 1)
                return "1 item added to inventory.";
            if (_result.Saved > 1)
                return _result.Saved + " items added to inventory.";
            return "No items added.";
        }

        string Subtitle()
        {
            if (AlreadyImported())
                return "Import a new Excel file.";
            // Reached only when nothing was saved and the run is not a pure repeat.
            if (_result.Saved == 0)
                return "Fix the Excel cells listed below, then import the file again.";
            if (_result.Skipped > 0)
                return "The other Excel rows below were not added.";
            return "";
        }

        /// <summary>
        /// Gives "1 new" for one and "N new" otherwise, including "0 new".
        /// </summary>
        static string CountLabel(int count)
        {
            return count == 1 ? "1 new" : count + " new";
        }

        /// <summary>
        /// Lists the created names in the same order as the summary rows, each group under its
        /// title.
        /// </summary>
        string BuildDetails()
        {
            StringBuilder text = new StringBuilder();

            AppendGroup(text, "Item types added", _result.CreatedItemTypes);
            AppendGroup(text, "Zones", _result.CreatedZones);
            AppendGroup(text, "Areas", _result.CreatedAreas);
            AppendGroup(text, "Sub locations set to General", _result.CreatedLevels);

            return text.ToString().Trim();
        }

        /// <summary>
        /// Skips null or empty lists; groups after the first are preceded by a blank line, and each
        /// name is written on its own bulleted line.
        /// </summary>
        static void AppendGroup(StringBuilder text, string title, List<string> names)
        {
            if (names == null || names.Count == 0)
                return;
            if (text.Length > 0)
                text.AppendLine().AppendLine();
            text.AppendLine(title);
            foreach (string name in names)
                text.Append("• ").AppendLine(name);
        }
    }

    /// <summary>
    /// Same visual language as <see cref="ExcelImportResultForm"/>, used for short messages.
    /// </summary>
    public class ExcelImportMessageForm : Form
    {
        /// <summary>
        /// A one-message dialog whose height follows the wrapped text, with a 280-pixel minimum.
        /// </summary>
        public ExcelImportMessageForm(string message)
        {
            DoubleBuffered = true;
            Font = new Font("Segoe UI", 10f);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Import Excel";
            BackColor = Color.White;

            // Docked to the top at 72 pixels, unlike the result form, which sets its panel bounds
            // by hand.
            Panel header = new Panel
                               {
                                   BackColor = Color.FromArgb(29, 91, 137),
                                   Dock = DockStyle.Top,
                                   Height = 72
                               };
            header.Controls.Add(new Label
                                    {
                                        AutoSize = false,
                                        ForeColor = Color.White,
                                        Font = new Font("Segoe UI", 16f, FontStyle.Bold),
                                        Text = "Import Excel",
                                        TextAlign = ContentAlignment.MiddleLeft,
                                        Bounds = new Rectangle(24, 16, 460, 36)
                                    });

            // Auto-size with a 460-pixel maximum width makes the text wrap; the zero maximum
            // height leaves the height unlimited.
            Label body = new Label
                             {
                                 AutoSize = true,
                                 MaximumSize = new Size(460, 0),
                                 Font = new Font("Segoe UI", 11f),
                                 ForeColor = Color.FromArgb(23, 32, 42),
                                 Text = string.IsNullOrWhiteSpace(message)
                                     ? "This Excel file cannot be imported."
                                     : message.Trim(),
                                 Location = new Point(28, 96)
                             };

            Button ok = new Button
                            {
                                Text = "OK",
                                Size = new Size(108, 36),
                                FlatStyle = FlatStyle.Flat,
                                BackColor = Color.FromArgb(29, 91, 137),
                                ForeColor = Color.White,
                                Font = new Font("Segoe UI", 10f, FontStyle.Bold),
                                Cursor = Cursors.Hand,
                                DialogResult = DialogResult.OK
                            };
            ok.FlatAppearance.BorderSize = 0;
            ok.FlatAppearance.MouseOverBackColor = Color.FromArgb(87, 133, 193);
            ok.FlatAppearance.MouseDownBackColor = Color.FromArgb(29, 91, 137);

            Controls.Add(header);
            Controls.Add(body);
            Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = ok;

            // Uses the larger of the current and preferred heights so the form is tall enough for
            // all the wrapped lines.
            int textHeight = Math.Max(body.Height, body.PreferredSize.Height);
            int contentBottom = body.Top + textHeight + 28;
            // For example, text 60 pixels high gives 96 + 60 + 28 = 184, plus 68 gives 252, which
            // rises to the 280 minimum.
            int height = Math.Max(280, contentBottom + 68);
            const int width = 520;

            ClientSize = new Size(width, height);
            // 28 pixels from the right edge and 52 up from the bottom: x = 520 - 28 - 108 = 384.
            ok.Location = new Point(ClientSize.Width - 28 - ok.Width, ClientSize.Height - 52);
            header.SendToBack();
        }

        /// <summary>
        /// Opens the dialog modally over the owner and disposes of it when it closes.
        /// </summary>
        public static void Show(IWin32Window owner, string message)
        {
            using (ExcelImportMessageForm form = new ExcelImportMessageForm(message))
            {
                form.ShowDialog(owner);
            }
        }
    }
}
