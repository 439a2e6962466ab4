/*
 * Drives the BRANORA Windows Forms controls from a thread other than the UI thread. Each test
 * builds an SE form and its controls and hands them to WithShownForm, which runs the message loop
 * on its own STA thread. The test thread then reads and writes the controls through their TSAccess
 * wrappers. Written values are checked through the wrapper and also through form.Invoke on the UI
 * thread, so a wrapper that only echoed its own input would fail. The LCD drawing, picture box
 * selection and key filter tests need no message loop and use their controls directly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BRANORA.Common;
using BRANORA.Containers;
using BRANORA.Data;
using BRANORA.Graphic;
using BRANORA.ThreadSafeAccess;
using Xunit;

namespace Tests
{
    public class BRANORATests
    {
        /// <summary>
        /// Runs the form on its own STA thread under Application.Run; once it is shown, the work
        /// runs on the calling thread, which so acts as a worker. The form is closed afterwards.
        /// </summary>
        private static void WithShownForm(Form form, Action work)
        {
            // Set by the Shown handler on the UI thread; the test thread waits on it so work never
            // starts before the form has a handle and a running message loop, which Invoke and
            // BeginInvoke need.
            ManualResetEvent shown = new ManualResetEvent(false);
            form.Shown += (sender, e) => shown.Set();
            // Application.Run blocks until the form closes, so it needs a thread of its own, and
            // Windows Forms needs that thread to be STA, which must be set before Start.
            Thread ui = new Thread(() => Application.Run(form));
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            try
            {
                // The ten-second bound makes a form that never shows fail the test instead of
                // hanging it.
                Assert.True(shown.WaitOne(10000));
                work();
            }
            finally
            {
                // Close has to run on the UI thread, so it is queued with BeginInvoke; closing
                // ends Application.Run and with it the thread, which Join then awaits. Being in
                // finally, this also runs when an assertion inside work fails.
                form.BeginInvoke(new MethodInvoker(form.Close));
                Assert.True(ui.Join(10000));
            }
        }

        /// <summary>
        /// Makes a solid-colour bitmap, 40 by 40 by default, so tests get images they can tell
        /// apart by reference or by colour.
        /// </summary>
        private static Bitmap Filled(Color color, int width = 40, int height = 40)
        {
            Bitmap bitmap = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bitmap))
                g.Clear(color);
            return bitmap;
        }

        [Fact]
        public void WorkerThreadReadsAndWritesControlsThroughTSAccess()
        {
            // The controls are named so that the form's wrapper can look them up by name below.
            SEForm form = new SEForm();
            SETextBox box = new SETextBox { Name = "box" };
            SEComboBox combo = new SEComboBox { Name = "combo" };
            combo.Items.AddRange(new object[] { "first", "second" });
            form.Controls.AddRange(new Control[] { box, combo });

            WithShownForm(form, () =>
            {
                // Confirms the work really runs off the UI thread, so every access after this must
                // go through TSAccess or Invoke.
                Assert.True(box.InvokeRequired);
                box.TSAccess.Text = "1234";
                Assert.Equal("1234", box.TSAccess.Text);
                // Reads the real control on the UI thread, showing the write reached the control
                // and not just the wrapper.
                Assert.Equal("1234", (string)form.Invoke(new Func<string>(() => box.Text)));

                // Indexing Controls by name gives a wrapper whose write lands in the box; indexing
                // by position 1 gives the combo because it was added second.
                form.TSAccess.Controls["box"].Text = "by name";
                Assert.Equal("by name", box.TSAccess.Text);
                Assert.Equal("combo", form.TSAccess.Controls[1].Name);
                // Selecting index 1 must make SelectedItem "second", while Items[0] still reads
                // "first".
                combo.TSAccess.SelectedIndex = 1;
                Assert.Equal("second", combo.TSAccess.SelectedItem);
                Assert.Equal("first", combo.TSAccess.Items[0]);
            });
        }

        [Fact]
        public void TSAccessIndexersGiveNullPastTheEndNotThePreviousItem()
        {
            // With one combo item and one tab page, only index 0 is valid, so every higher index
            // below must give null.
            SEForm form = new SEForm();
            SEComboBox combo = new SEComboBox();
            combo.Items.Add("only");
            SETabControl tabs = new SETabControl();
            tabs.TabPages.Add("page", "Page");
            form.Controls.AddRange(new Control[] { combo, tabs });

            WithShownForm(form, () =>
            {
                Assert.NotNull(form.TSAccess.Controls[0]);
                // Index 5 lies past the form's two controls.
                Assert.Null(form.TSAccess.Controls[5]);
                Assert.Equal("only", combo.TSAccess.Items[0]);
                Assert.Null(combo.TSAccess.Items[9]);
                Assert.Equal("page", tabs.TSAccess.TabPages[0].Name);
                Assert.Null(tabs.TSAccess.TabPages[7]);
            });
        }

        [Fact]
        public void WorkerThreadFillsGridThroughTSAccess()
        {
            SEForm form = new SEForm();
            // With AllowUserToAddRows off, the grid has no new-row placeholder, so Rows.Count
            // counts only the added rows: 2 here and later 4.
            SEDataGridView grid = new SEDataGridView { AllowUserToAddRows = false };
            form.Controls.Add(grid);

            WithShownForm(form, () =>
            {
                grid.TSAccess.Columns.Add("id", "Id");
                grid.TSAccess.Columns.Add("name", "Name");
                grid.TSAccess.Rows.Add();
                grid.TSAccess.Rows[0].Cells[0].Value = "7";
                grid.TSAccess.Rows[0].Cells["name"].Value = "seven";
                // Insert(0, 1) puts one empty row before the first, moving the row holding 7 and
                // "seven" to index 1.
                grid.TSAccess.Rows.Insert(0, 1);
                // SetValues fills the cells in column order: id gets "1" and name gets "one".
                grid.TSAccess.Rows[0].SetValues("1", "one");

                Assert.Equal(2, grid.TSAccess.Rows.Count);
                Assert.Equal("one", grid.TSAccess.Rows[0].Cells[1].Value);
                Assert.Equal("7", grid.TSAccess.Rows[1].Cells["id"].Value);
                // Reads the moved row's name cell on the UI thread to confirm the insert shifted
                // the real grid.
                Assert.Equal("seven", (string)form.Invoke(new Func<object>(() => grid.Rows[1].Cells[1].Value)));

                // Hiding column 0 leaves only column 1 visible, and GetIndicesOfVisibleColumns,
                // called on the UI thread, must report just that.
                grid.TSAccess.Columns[0].Visible = false;
                Assert.Equal(new List<int> { 1 }, (List<int>)form.Invoke(new Func<List<int>>(grid.GetIndicesOfVisibleColumns)));

                // The image column goes in at index 2, after id and name. The ValueType set on the
                // column and the one set on a single cell are checked separately because they are
                // separate settings.
                grid.TSAccess.Columns.Insert(2, new DataGridViewImageColumn { Name = "picture" });
                grid.TSAccess.Columns[2].ValueType = typeof(Icon);
                grid.TSAccess.Rows[0].Cells[2].ValueType = typeof(Bitmap);
                // Insert(2, values) adds a filled row at index 2 and Insert(3, row) an empty one
                // after it, raising the count from 2 to 4.
                grid.TSAccess.Rows.Insert(2, "2", "two");
                grid.TSAccess.Rows.Insert(3, new DataGridViewRow());

                Assert.Equal("picture", (string)form.Invoke(new Func<string>(() => grid.Columns[2].Name)));
                Assert.Equal(typeof(Icon), grid.TSAccess.Columns[2].ValueType);
                Assert.Equal(typeof(Bitmap), grid.TSAccess.Rows[0].Cells[2].ValueType);
                Assert.Equal(4, grid.TSAccess.Rows.Count);
                Assert.Equal("two", grid.TSAccess.Rows[2].Cells["name"].Value);
            });
        }

        [Fact]
        public void ProgressBarOpensOverOwnerUpdatesFromCallbackAndClosesAtEnd()
        {
            // The owner is placed by hand so the bar's expected location can be computed. Centring
            // a 346 by 55 window gives 100 + (800 - 346) / 2 = 327 and 100 + (600 - 55) / 2 = 372
            // with integer division.
            SEForm owner = new SEForm { StartPosition = FormStartPosition.Manual, Location = new Point(100, 100), Size = new Size(800, 600) };
            // Two end images: the last assertion expects the first after the updates to 30 and 60
            // and the second after 95.
            Image[] endList = { Filled(Color.Gray), Filled(Color.Lime) };
            // Needs two signals, one at the end of the progress callback and one after
            // ShowProgressBar returns on the UI thread, so the wait covers both.
            CountdownEvent callbackEndedAndBarClosed = new CountdownEvent(2);
            List<Image> endImages = new List<Image>();
            Point location = Point.Empty;
            int uiThread = 0, callbackThread = 0;

            WithShownForm(owner, () =>
            {
                // The bar is made and shown on the UI thread through BeginInvoke, which leaves the
                // test thread free to wait on the countdown.
                owner.BeginInvoke(new MethodInvoker(() =>
                {
                    uiThread = Thread.CurrentThread.ManagedThreadId;
                    // Declared before it is assigned so the callback lambda can refer to the bar
                    // it belongs to.
                    SEProgressBar bar = null;
                    bar = new SEProgressBar(owner, Filled(Color.Red), ImageLayout.Zoom, Filled(Color.Yellow, 220, 43), ImageLayout.None,
                        endList, ImageLayout.Zoom, Filled(Color.Black, 346, 55), ImageLayout.Zoom);
                    bar.ShowProgressBar(0, 100, () =>
                    {
                        // Recorded so the assertions can show the callback ran, and ran on a
                        // thread other than the UI thread.
                        callbackThread = Thread.CurrentThread.ManagedThreadId;
                        location = bar.TSAccess.Location;
                        foreach (int value in new[] { 30, 60, 95 })
                        {
                            bar.Update("step", value);
                            // The end image is read through the bar's wrapper after each Update,
                            // since the callback runs off the UI thread.
                            endImages.Add(bar.TSAccess.Controls["pbProgressImageEnd"].BackgroundImage);
                        }
                        bar.Update("done", 100);
                        callbackEndedAndBarClosed.Signal();
                    });
                    callbackEndedAndBarClosed.Signal();
                }));
                // Twenty seconds bound the wait for both signals.
                Assert.True(callbackEndedAndBarClosed.Wait(20000));
            });

            // These checks run after the form has closed. A non-zero id shows the callback ran,
            // and a different id shows it was not the UI thread.
            Assert.NotEqual(0, callbackThread);
            Assert.NotEqual(uiThread, callbackThread);
            Assert.Equal(new Point(100 + (800 - 346) / 2, 100 + (600 - 55) / 2), location);
            Assert.Equal(new[] { endList[0], endList[0], endList[1] }, endImages);
        }

        [Fact]
        public void LcdDrawsItsLinesInCellsWithHashAsBlank()
        {
            // By the test's cell formula this size is a grid of 20 by 4 cells with one-pixel gaps:
            // (199 - 19) / 20 = 9 pixels wide and (83 - 3) / 4 = 20 high.
            SELCD lcd = new SELCD { Size = new Size(199, 83), BackColor = Color.Black };
            // A '#' marks a blank cell, so row 0 lights columns 0 and 2 and row 1 lights only
            // column 1.
            lcd.Lines = new List<string> { "A#A", "#B" };

            // The second size doubles both sides, giving cells of 18.95 by 40.75 pixels, so the
            // layout is also checked for scaled, non-integer cells.
            foreach (Size size in new[] { new Size(199, 83), new Size(398, 166) })
            {
                lcd.Size = size;
                float cellWidth = (size.Width - 19) / 20f, cellHeight = (size.Height - 3) / 4f;
                Bitmap shot = new Bitmap(size.Width, size.Height);
                lcd.DrawToBitmap(shot, new Rectangle(Point.Empty, size));
                // A cell counts as lit if any pixel in it is brighter than 0.5 against the black
                // background. The scan runs from column * (cellWidth + 1) to one pixel short of
                // the next cell, skipping the gap; at the first size, column 1 covers x = 10 to
                // 18.
                Func<int, int, bool> lit = (column, row) =>
                {
                    for (int x = (int)(column * (cellWidth + 1)); x < (int)((column + 1) * (cellWidth + 1)) - 1; x++)
                        for (int y = (int)(row * (cellHeight + 1)); y < (int)((row + 1) * (cellHeight + 1)) - 1; y++)
                            if (shot.GetPixel(x, y).GetBrightness() > 0.5f)
                                return true;
                    return false;
                };
                Assert.True(lit(0, 0));
                Assert.False(lit(1, 0));
                Assert.True(lit(2, 0));
                Assert.False(lit(0, 1));
                Assert.True(lit(1, 1));
                // Column 3 of row 0 and all of row 2 lie past the text, so they must stay dark.
                Assert.False(lit(3, 0));
                Assert.False(lit(0, 2));
            }
        }

        [Fact]
        public void PictureBoxShowsTheImageAtTheSelectedIndex()
        {
            // Three images against four, so index 3 is out of range in the first list and valid in
            // the second.
            Image[] first = { Filled(Color.Red), Filled(Color.Green), Filled(Color.Blue) };
            Image[] second = { Filled(Color.White), Filled(Color.Black), Filled(Color.Gray), Filled(Color.Cyan) };
            SEPictureBox box = new SEPictureBox { ImageListBack = first.ToList() };
            // No index has been chosen yet, so no background image is set.
            Assert.Null(box.BackgroundImage);

            box.SelectedImageBack = 1;
            Assert.Same(first[1], box.BackgroundImage);
            // Index 3 is past the end of the first list, so the image at 1 stays.
            box.SelectedImageBack = 3;
            Assert.Same(first[1], box.BackgroundImage);
            // Assigning a longer list applies the stored index 3, which shows the out-of-range
            // selection was kept.
            box.ImageListBack = second.ToList();
            Assert.Same(second[3], box.BackgroundImage);

            // Selecting a fore image also replaces BackgroundImage, as the assertion expects.
            box.ImageListFore = first.ToList();
            box.SelectedImageFore = 2;
            Assert.Same(first[2], box.BackgroundImage);
        }

        [Fact]
        public void TextBoxKeyFilterFollowsTheValidationType()
        {
            // IsDataValid takes a key code as an int. IGNORE passes Back but not a digit; DECIMAL
            // passes top-row and keypad digits and Delete but not letters; HEX adds letters up to
            // F; NONE passes any key.
            SETextBox box = new SETextBox();
            Assert.True(box.IsDataValid(DataValidationType.IGNORE, (int)Keys.Back));
            Assert.False(box.IsDataValid(DataValidationType.IGNORE, (int)Keys.D1));

            Assert.True(box.IsDataValid(DataValidationType.DECIMAL, (int)Keys.D9));
            Assert.True(box.IsDataValid(DataValidationType.DECIMAL, (int)Keys.NumPad0));
            Assert.True(box.IsDataValid(DataValidationType.DECIMAL, (int)Keys.Delete));
            Assert.False(box.IsDataValid(DataValidationType.DECIMAL, (int)Keys.A));

            Assert.True(box.IsDataValid(DataValidationType.HEX, (int)Keys.F));
            Assert.True(box.IsDataValid(DataValidationType.HEX, (int)Keys.D0));
            Assert.False(box.IsDataValid(DataValidationType.HEX, (int)Keys.G));

            Assert.True(box.IsDataValid(DataValidationType.NONE, (int)Keys.G));
        }

        [Fact]
        public void GridResizableAndTabPaddingGoThroughTSAccessInTheirOwnTypes()
        {
            SEForm form = new SEForm();
            // Covers wrapper members of their own types: DataGridViewTriState for column and row
            // Resizable, and Point for the tab control's Padding, which is also read back on the
            // UI thread.
            SEDataGridView grid = new SEDataGridView { AllowUserToAddRows = false };
            SETabControl tabs = new SETabControl();
            form.Controls.AddRange(new Control[] { grid, tabs });

            WithShownForm(form, () =>
            {
                grid.TSAccess.Columns.Add("id", "Id");
                grid.TSAccess.Rows.Add();
                grid.TSAccess.Columns[0].Resizable = DataGridViewTriState.False;
                grid.TSAccess.Rows[0].Resizable = DataGridViewTriState.False;
                tabs.TSAccess.Padding = new Point(9, 4);

                Assert.Equal(DataGridViewTriState.False, grid.TSAccess.Columns[0].Resizable);
                Assert.Equal(DataGridViewTriState.False, grid.TSAccess.Rows[0].Resizable);
                Assert.Equal(new Point(9, 4), tabs.TSAccess.Padding);
                Assert.Equal(new Point(9, 4), (Point)form.Invoke(new Func<Point>(() => tabs.Padding)));
            });
        }

        [Fact]
        public void FormShowAndUpDownDecimalsGoThroughTSAccess()
        {
            SEForm form = new SEForm();
            // A plain NumericUpDown is wrapped by constructing SENumericUpDownThreadSafeAccess
            // directly, without a TSAccess property.
            NumericUpDown upDown = new NumericUpDown();
            form.Controls.Add(upDown);
            SENumericUpDownThreadSafeAccess upDownAccess = new SENumericUpDownThreadSafeAccess(upDown);

            WithShownForm(form, () =>
            {
                // The extra forms are made on the UI thread, and reading Handle creates their
                // windows there, so the wrappers have a thread to marshal Show to.
                Form[] others = (Form[])form.Invoke(new Func<Form[]>(() =>
                {
                    Form[] made = { new Form(), new Form() };
                    foreach (Form other in made)
                        other.Handle.ToString();
                    return made;
                }));
                new SEFormThreadSafeAccess(others[0]).Show();
                // Show(form) must make form the owner; this is checked below along with both forms
                // being visible.
                new SEFormThreadSafeAccess(others[1]).Show(form);
                upDownAccess.Maximum = 500;
                upDownAccess.Minimum = -5;
                upDownAccess.Increment = 2;

                Assert.True((bool)form.Invoke(new Func<bool>(() => others[0].Visible && others[1].Visible && others[1].Owner == form)));
                Assert.Equal(new[] { 500m, -5m, 2m }, (decimal[])form.Invoke(new Func<decimal[]>(() => new[] { upDown.Maximum, upDown.Minimum, upDown.Increment })));
                Assert.Equal(500m, upDownAccess.Maximum);
                Assert.Equal(-5m, upDownAccess.Minimum);
                Assert.Equal(2m, upDownAccess.Increment);
                // others[0] has no owner, so it is closed here; others[1] is owned by form and
                // closes with it.
                form.Invoke(new MethodInvoker(others[0].Close));
            });
        }

        [Fact]
        public void TwoWorkersThroughOneWrapperEachGetTheirOwnResult()
        {
            SEForm form = new SEForm();
            SETextBox box = new SETextBox();
            SEComboBox combo = new SEComboBox();
            combo.Items.AddRange(new object[] { "first", "second" });
            form.Controls.AddRange(new Control[] { box, combo });

            WithShownForm(form, () =>
            {
                // Both workers share one wrapper for the box and one for the combo's items, so an
                // answer meant for one thread must never reach the other.
                SETextBoxThreadSafeAccess boxAccess = box.TSAccess;
                SEObjectCollectionThreadSafeAccess items = combo.TSAccess.Items;
                // Each worker counts its wrong results in its own slot, and an exception also
                // counts as wrong instead of ending the thread.
                int[] wrong = new int[2];
                Thread[] workers = new Thread[2];
                for (int w = 0; w < 2; w++)
                {
                    // Copies the loop variable so each lambda keeps its own worker number.
                    int worker = w;
                    // Background threads cannot keep the process alive, and the 30-second Join
                    // below turns a hung worker into a failure.
                    workers[w] = new Thread(() =>
                    {
                        for (int i = 0; i < 20; i++)
                        {
                            try
                            {
                                // Worker 0 expects "first" at index 0 and worker 1 expects
                                // "second" at index 1, so a mixed-up answer shows as a mismatch.
                                string item = worker == 0 ? "first" : "second";
                                if (!item.Equals(items[worker]) || items.IndexOf(item) != worker)
                                    wrong[worker]++;
                                // Worker 0 writes Text and worker 1 writes Tag, and each reads its
                                // own value back from the real control through Invoke.
                                if (worker == 0)
                                    boxAccess.Text = "text " + i;
                                else
                                    boxAccess.Tag = i;
                                object written = form.Invoke(new Func<object>(() => worker == 0 ? (object)box.Text : box.Tag));
                                if (!(worker == 0 ? (object)("text " + i) : i).Equals(written))
                                    wrong[worker]++;
                            }
                            catch (Exception) { wrong[worker]++; }
                        }
                    }) { IsBackground = true };
                }
                foreach (Thread worker in workers)
                    worker.Start();

                foreach (Thread worker in workers)
                    Assert.True(worker.Join(30000));
                // Zero in both slots means every one of the 40 calls got its own result.
                Assert.Equal(new[] { 0, 0 }, wrong);
            });
        }
    }
}
