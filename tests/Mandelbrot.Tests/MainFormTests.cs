/*
 * Drives a real MainForm and its fractal, keyframe and attribute windows through reflection: it
 * reads private fields, calls protected or private handlers directly and clicks menu items, then
 * checks window tags, titles, plot sections, keyframe attributes and rendered pixels. A render is
 * not finished when a click returns, so every pixel check waits in Pump, which keeps the message
 * loop running, and reads the bitmap under the view's syncViewport lock. Modal dialogs are driven
 * by posting a delegate with BeginInvoke before the click that opens them, so the delegate runs
 * inside the dialog's own loop. Each test builds its own MainForm.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ColourScheme = BranoTor.Mandelbrot.MandelbrotRendererBase.ColourScheme;

namespace BranoTor.Mandelbrot.Tests
{
    /// <summary>
    /// The jobs of the main window, done through its menus and the views' own handlers. It needs
    /// a display (xvfb-run). Windows are left open, because closing one while it still renders
    /// ends the process.
    /// </summary>
    public class MainFormTests
    {
        #region Helpers
        /// <summary>
        /// Reads a private instance field by name. A misspelt or renamed field makes GetField
        /// return null, so the test fails at once with a NullReferenceException rather than
        /// checking the wrong thing.
        /// </summary>
        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// Invokes a non-public instance method by name, which also reaches protected overrides
        /// such as OnMouseDown. The arguments must match the parameters, and an exception thrown by
        /// the handler arrives wrapped in TargetInvocationException.
        /// </summary>
        private static void Call(object owner, string name, params object[] arguments)
        {
            owner.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, arguments);
        }

        private static void Click(object owner, string menuItem)
        {
            Field<ToolStripMenuItem>(owner, menuItem).PerformClick();
        }

        /// <summary>
        /// The handler is called directly with a single click and no wheel delta, so no real mouse
        /// message or hit test is involved.
        /// </summary>
        private static void Mouse(MandelbrotView view, string handler, MouseButtons button, int x, int y)
        {
            Call(view, handler, new MouseEventArgs(button, 1, x, y, 0));
        }

        /// <summary>
        /// Pumps messages until the condition holds, and fails after twenty seconds.
        /// </summary>
        private static void Pump(Func<bool> until)
        {
            // The condition is tested before any pumping, so one that already holds returns at
            // once; otherwise each pass lets queued messages run and sleeps 10 ms, and the Assert
            // throws once 20000 ms have passed.
            Stopwatch watch = Stopwatch.StartNew();
            while (!until())
            {
                Assert.True(watch.ElapsedMilliseconds < 20000, "timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        private static MainForm Start()
        {
            MainForm main = new MainForm();
            // The single DoEvents lets queued messages run after the first show, which is when the
            // main window first sizes the Keyframes window through its Shown handler.
            main.Show();
            Application.DoEvents();
            return main;
        }

        private static MandelbrotView View(FractalForm fractal)
        {
            return Field<MandelbrotView>(fractal, "mandelbrotView");
        }

        private static FractalForm NewFractal(MainForm main)
        {
            // The new window is found as the set difference of MDI children before and after the
            // click. The tool windows are already children, so they drop out, and Single fails if
            // no fractal window or more than one appeared.
            Form[] before = main.MdiChildren;
            Click(main, "newFractalMenuItem");
            return main.MdiChildren.Except(before).OfType<FractalForm>().Single();
        }

        private static KeyframeView Keyframe(MainForm main, string id)
        {
            // The cast keeps null, so a missing id yields null; the deletion test relies on that.
            return (KeyframeView)main.KeyframesForm.GetKeyframe(id);
        }

        private static FractalForm Open(MainForm main, string id)
        {
            // Simulates a double click on the keyframe's view, then looks the window up by its
            // Tag; the result is null if no window was opened.
            Call(Keyframe(main, id), "OnDoubleClick", EventArgs.Empty);
            return main.GetDisplayedFractal(id);
        }

        private static Color Pixel(FractalForm fractal, int x, int y)
        {
            MandelbrotView view = View(fractal);
            // Taking the same lock object as the view keeps GetPixel from reading the bitmap while
            // the view holds that lock.
            lock (Field<object>(view, "syncViewport"))
                return Field<Bitmap>(view, "viewport").GetPixel(x, y);
        }

        private static AttributesForm ShowAttributes(MainForm main)
        {
            // The menu handler only shows the attributes window, which exists from the start, so
            // its field can be read afterwards.
            Click(main, "imageAttributesMenuItem");
            return Field<AttributesForm>(main, "attributesForm");
        }
        #endregion

        [Fact]
        public void NewFractalRendersTheWholeSetWithTheImageAttributes()
        {
            MainForm main = Start();
            FractalForm fractal = NewFractal(main);

            // A plain new window has no Tag, because only keyframe windows carry an id.
            Assert.Null(fractal.Tag);
            Assert.Equal(new Size(300, 200), fractal.ImageSize);
            // 300 by 200 gives the ratio 1.5, the same as 3 by 2, so the aspect adjustment leaves
            // the top at 1.
            Assert.Equal(new[] { "-2", "1", "1", "-1" }, new[] { fractal.PlotSection.LeftString,
                fractal.PlotSection.TopString, fractal.PlotSection.RightString, fractal.PlotSection.BottomString });
            // Row 100 is on the real axis: 0.91 lies outside the set and -0.495 inside it.
            Pump(() => Pixel(fractal, 290, 100).ToArgb() == Color.White.ToArgb());
            Assert.Equal(Color.Black.ToArgb(), Pixel(fractal, 150, 100).ToArgb());
        }

        [Fact]
        public void KeyframesWindowFitsTheMainWindowHeight()
        {
            MainForm main = Start();
            KeyframesForm keyframes = main.KeyframesForm;
            // Client height less the menu, less the Keyframes window's frame and title bar (outer
            // height minus client height), less 4. At a 400-pixel client and a 24-pixel menu, that
            // is 376 minus the frame minus 4.
            Func<int> expected = () => main.ClientSize.Height - Field<MenuStrip>(main, "menuStrip").Height - (keyframes.Height - keyframes.ClientSize.Height) - 4;
            Func<int> maximum = () => Field<FlowLayoutPanel>(keyframes, "flowLayoutPanel").MaximumSize.Height;

            // The limit is first set by the Shown handler, so the test waits for it before
            // resizing.
            Pump(() => maximum() > 0);
            Click(main, "keyframesMenuItem");
            // Setting ClientSize raises Resize, which makes the main window call AdjustHeight
            // again with the new height.
            main.ClientSize = new Size(800, 400);
            Application.DoEvents();
            Assert.Equal(expected(), maximum());
        }

        [Fact]
        public void AddKeyframeListsTheViewsImageAsKeyframe1()
        {
            MainForm main = Start();
            FractalForm fractal = NewFractal(main);

            // The first keyframe gets the id "#1" and the default text "Keyframe 1".
            Click(View(fractal), "addKeyframeMenuItem");

            KeyframeView keyframe = Keyframe(main, "#1");
            Assert.Equal("Keyframe 1", keyframe.Text);
            // Same, not Equal: the keyframe holds the very rectangle object the window shows.
            Assert.Same(fractal.PlotSection, keyframe.PlotSection);
            Assert.Equal(fractal.ImageSize, keyframe.ImageSize);
        }

        /// <summary>
        /// The rectangle runs from (60, 50) to (210, 150) of the 300 by 200 image of -2..1 by -1..1,
        /// so the new section starts 60/299 of the width in and (200 - 150 - 1)/199 of the height
        /// up, and is 150/299 of the parent's size.
        /// </summary>
        [Fact]
        public void ZoomingAKeyframeWindowWithTheMouseRendersTheSectionAndTheKeyframeFollows()
        {
            MainForm main = Start();
            Click(View(NewFractal(main)), "addKeyframeMenuItem");
            FractalForm fractal = Open(main, "#1");
            // A second open must activate the existing window instead of adding one, which the
            // Single check proves by counting windows tagged "#1".
            Open(main, "#1");
            Assert.Single(main.MdiChildren, form => "#1".Equals(form.Tag));
            Assert.Equal("Keyframe 1", fractal.Text);

            MandelbrotView view = View(fractal);
            ContextMenuStrip menu = Field<ContextMenuStrip>(view, "contextMenuStrip");
            // A right click alone shows the context menu; it is closed again so the drag that
            // follows starts with no menu open.
            Mouse(view, "OnMouseClick", MouseButtons.Right, 250, 20);
            Assert.True(menu.Visible);
            menu.Close();
            Mouse(view, "OnMouseDown", MouseButtons.Left, 60, 50);
            Mouse(view, "OnMouseMove", MouseButtons.Left, 150, 110);
            Mouse(view, "OnMouseUp", MouseButtons.Left, 210, 150);
            Mouse(view, "OnMouseClick", MouseButtons.Right, 100, 100);

            // The cast succeeds because the default attributes give single precision. Traced: left
            // -2 + 180/299 ≈ -1.398, bottom -1 + 98/199 ≈ -0.508, width 450/299 ≈ 1.505, height
            // 300/299 ≈ 1.003. Both sizes use the fraction 150/299, so the ratio stays 1.5 even
            // though the dragged rectangle is 150 by 100 pixels.
            MandelbrotRectangleSinglePrecision section = (MandelbrotRectangleSinglePrecision)fractal.PlotSection;
            Assert.Equal(-2 + 3.0 * 60 / 299, section.left, 5);
            Assert.Equal(-1 + 2.0 * 49 / 199, section.bottom, 5);
            Assert.Equal(3.0 * 150 / 299, section.Width, 5);
            Assert.Equal(2.0 * 150 / 299, section.Height, 5);
            // The keyframe catches up later; the wait compares by reference, so it ends only when
            // the keyframe holds the same rectangle object as the window.
            Pump(() => Keyframe(main, "#1").PlotSection == section);
        }

        [Fact]
        public void RenamingAKeyframeRenamesItsWindow()
        {
            MainForm main = Start();
            Click(View(NewFractal(main)), "addKeyframeMenuItem");
            FractalForm fractal = Open(main, "#1");
            KeyframeView keyframe = Keyframe(main, "#1");

            Field<TextBox>(keyframe, "descriptionTextBox").Text = "Seahorse";
            // The Validated handler is called directly, as it would be when focus leaves the box;
            // the window's title must follow the keyframe's new text.
            Call(keyframe, "descriptionTextBox_Validated", keyframe, EventArgs.Empty);

            Assert.Equal("Seahorse", keyframe.Text);
            Assert.Equal("Seahorse", fractal.Text);
        }

        [Fact]
        public void DeletingAKeyframeClosesItsWindowAndRenumbersTheRest()
        {
            MainForm main = Start();
            MandelbrotView view = View(NewFractal(main));
            for (int i = 0; i < 4; i++)
                Click(view, "addKeyframeMenuItem");
            // A custom title on the last keyframe shows that renumbering keeps it while default
            // titles are renumbered.
            Keyframe(main, "#4").Text = "Seahorse";
            FractalForm first = Open(main, "#1");
            FractalForm second = Open(main, "#2");
            FractalForm third = Open(main, "#3");
            // The first window may close only once its render is done: column 0 is all outside.
            Pump(() => Enumerable.Range(0, 200).All(y => Pixel(first, 0, y).ToArgb() == Color.White.ToArgb()));
            // The extra pause gives the render more time before the window is closed.
            Thread.Sleep(200);

            // Deleting #1 closes its window and moves the rest down: #2 becomes #1, #3 becomes #2
            // and #4 becomes #3, so no "#4" remains.
            Click(Keyframe(main, "#1"), "deleteKeyframeMenuItem");

            Assert.True(first.IsDisposed);
            Assert.Null(Keyframe(main, "#4"));
            // Three windows remain: the plain one and the windows of the old #2 and #3.
            Assert.Equal(3, main.MdiChildren.OfType<FractalForm>().Count());
            Assert.Equal(new object[] { "#1", "Keyframe 1", "#2", "Keyframe 2" },
                new object[] { second.Tag, second.Text, third.Tag, third.Text });
            Assert.Equal("Seahorse", Keyframe(main, "#3").Text);
        }

        [Fact]
        public void ImageAttributesOkAppliesToPlainWindowsAndEveryKeyframe()
        {
            MainForm main = Start();
            FractalForm plain = NewFractal(main);
            Click(View(plain), "addKeyframeMenuItem");
            Click(View(plain), "addKeyframeMenuItem");
            FractalForm opened = Open(main, "#1");
            AttributesForm attributes = ShowAttributes(main);

            Field<TextBox>(attributes, "widthTextBox").Text = "240";
            Field<TextBox>(attributes, "depthTextBox").Text = "50";
            // Index 1 of the precision list is double precision, matching the expected
            // PrecisionType.Double; the colour scheme list is indexed by enum value.
            Field<ComboBox>(attributes, "precisionComboBox").SelectedIndex = 1;
            Field<TextBox>(attributes, "antialiasingTextBox").Text = "2";
            Field<ComboBox>(attributes, "colourSchemeComboBox").SelectedIndex = (int)ColourScheme.Rainbow;
            Field<Button>(attributes, "okButton").PerformClick();

            Assert.False(attributes.Visible);
            // The height stays at its default of 200 because only the width was changed. Keyframe
            // #2 has no open window yet must still receive the new values.
            object[] expected = { new Size(240, 200), 50u, MandelbrotRectangleBase.PrecisionType.Double, 2, ColourScheme.Rainbow };
            foreach (FractalForm fractal in new[] { plain, opened })
                Assert.Equal(expected, new object[] { fractal.ImageSize, fractal.Depth, fractal.PlotSection.Precision,
                    fractal.Antialiasing, fractal.ColourScheme });
            foreach (KeyframeView keyframe in new[] { Keyframe(main, "#1"), Keyframe(main, "#2") })
                Assert.Equal(expected, new object[] { keyframe.ImageSize, keyframe.Depth, keyframe.Precision,
                    keyframe.Antialiasing, keyframe.ColourScheme });
        }

        [Fact]
        public void ImageAttributesRefuseAnEmptyValueAndZeroesAndCancelStillHides()
        {
            MainForm main = Start();
            AttributesForm attributes = ShowAttributes(main);
            Button okButton = Field<Button>(attributes, "okButton");
            Button cancelButton = Field<Button>(attributes, "cancelButton");
            ErrorProvider errorProvider = Field<ErrorProvider>(attributes, "errorProvider");
            Field<CheckBox>(attributes, "aspectRatioCheckBox").Checked = true;

            // Each entry gives a box, a value it refuses and the error it shows. The empty depth
            // is reported with the bound 4294967295, which is uint.MaxValue.
            foreach (string[] refused in new[] {
                new[] { "depthTextBox", "", "The value cannot be greater than 4294967295." },
                new[] { "antialiasingTextBox", "0", "This value cannot be zero." },
                new[] { "widthTextBox", "0", "This value cannot be zero." },
                new[] { "heightTextBox", "0", "This value cannot be zero." },
                new[] { "aspectRatioTextBox", "0", "The number is not valid." } })
            {
                TextBox textBox = Field<TextBox>(attributes, refused[0]);
                Assert.True(textBox.Focus());
                textBox.Text = refused[1];
                // Refused validation keeps focus in the box, so focusing OK fails and the box
                // stays the active control; the box is then set to "1" so that the next box can
                // take focus.
                Assert.False(okButton.Focus());
                Assert.Same(textBox, attributes.ActiveControl);
                Assert.Equal(refused[2], errorProvider.GetError(textBox));
                textBox.Text = "1";
            }

            Field<TextBox>(attributes, "depthTextBox").Text = "";
            Assert.True(Field<TextBox>(attributes, "depthTextBox").Focus());
            // Cancel can take focus and hide the window even while the depth is empty.
            Assert.True(cancelButton.Focus());
            cancelButton.PerformClick();
            Assert.False(attributes.Visible);
        }

        /// <summary>
        /// The filters see key codes: Delete and the keypad's 5 type no letter and pass, and Shift
        /// with the 1 key types "!" and is blocked.
        /// </summary>
        [Fact]
        public void NumberBoxesTakeEditingAndKeypadKeysButNotShiftedDigits()
        {
            AttributesForm attributes = ShowAttributes(Start());
            FractalAttributesForm fractalAttributes = new FractalAttributesForm();

            foreach (object[] filter in new object[][] {
                new object[] { attributes, "widthTextBox_KeyDown" },
                new object[] { fractalAttributes, "leftTextBox_KeyDown" } })
            {
                // Delete and NumPad5 must pass and only Shift with D1 must be suppressed; the
                // handlers are called with a null sender.
                foreach (Keys key in new[] { Keys.Delete, Keys.NumPad5, Keys.D1 | Keys.Shift })
                {
                    KeyEventArgs e = new KeyEventArgs(key);
                    Call(filter[0], (string)filter[1], null, e);
                    Assert.Equal(key == (Keys.D1 | Keys.Shift), e.SuppressKeyPress);
                }
            }
        }

        [Fact]
        public void FractalAttributesCancelWithABadValueKeepsTheSection()
        {
            MainForm main = Start();
            FractalForm fractal = NewFractal(main);
            MandelbrotRectangleBase section = fractal.PlotSection;
            bool focused = false;
            // Posted before the click, this runs inside the modal dialog's loop once it starts
            // pumping, since the click does not return until the dialog closes.
            fractal.BeginInvoke(new MethodInvoker(() =>
            {
                FractalAttributesForm dialog = Application.OpenForms.OfType<FractalAttributesForm>().Single();
                TextBox left = Field<TextBox>(dialog, "leftTextBox");
                Button cancelButton = Field<Button>(dialog, "cancelButton");
                left.Text = "--1";
                left.Focus();
                focused = cancelButton.Focus();
                cancelButton.PerformClick();
            }));

            Click(View(fractal), "showFractalAttributesMenuItem");

            Assert.True(focused);
            // Same rectangle object: Cancel must neither apply nor rebuild the section, even with
            // a bad left bound typed in.
            Assert.Same(section, fractal.PlotSection);
        }

        [Fact]
        public void FractalAttributesRefuseABoundThatDoesNotParseAndRenderOneThatDoes()
        {
            MainForm main = Start();
            FractalForm fractal = NewFractal(main);
            string refused = null;
            bool accepted = false;
            Exception failure = null;
            // Runs inside the dialog's own message loop, then closes it with OK.
            fractal.BeginInvoke(new MethodInvoker(() =>
            {
                FractalAttributesForm dialog = Application.OpenForms.OfType<FractalAttributesForm>().Single();
                try
                {
                    TextBox left = Field<TextBox>(dialog, "leftTextBox");
                    TextBox right = Field<TextBox>(dialog, "rightTextBox");
                    left.Text = "--1";
                    left.Focus();
                    // If focus could leave the bad box, refused becomes "" and the later check
                    // fails; otherwise it holds the box's error text.
                    refused = right.Focus() ? "" : Field<ErrorProvider>(dialog, "errorProvider").GetError(left);
                    left.Text = "-1";
                    accepted = right.Focus();
                }
                catch (Exception e)
                {
                    // An exception here is stored and checked after the dialog closes, so it fails
                    // the test instead of escaping from the dialog's loop.
                    failure = e;
                }
                // Setting DialogResult closes the modal dialog, so the click returns and the
                // checks below run.
                dialog.DialogResult = DialogResult.OK;
            }));

            Click(View(fractal), "showFractalAttributesMenuItem");

            Assert.Null(failure);
            Assert.Equal("The number is not valid.", refused);
            Assert.True(accepted);
            // Locked to the ratio 1.5, the top follows the new left: 2 / 1.5 - 1.
            MandelbrotRectangleSinglePrecision section = (MandelbrotRectangleSinglePrecision)fractal.PlotSection;
            Assert.Equal(new[] { -1f, 1f, -1f }, new[] { section.left, section.right, section.bottom });
            Assert.Equal(1.0 / 3.0, section.top, 5);
            // The bottom-right pixel is c = 1 - i, outside the set, so it turns white once its
            // part of the image has been drawn.
            Pump(() => Pixel(fractal, 299, 199).ToArgb() == Color.White.ToArgb());
        }
    }
}
