/*
 * Keeps a vertical list of keyframe views in the panel and passes their user actions on to the
 * main form. AddKeyframe names each view "#n" from the current count, and DeleteKeyframe renumbers
 * the views that remain so their ids run from 1 in panel order, telling the main form of each id
 * and title change. UpdateKeyframes applies new render settings to every view. Where the main form
 * reports a fractal window showing a view's id, that window is updated and redrawn instead of the
 * view. GetKeyframe and DeleteKeyframe both find views by this "#n" name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BranoTor.Mandelbrot
{
	public partial class KeyframesForm : Form, IKeyframeCollection
	{
		private MainForm mainForm;
		/// <summary>
		/// Every view gets this size, and the constructor sets the panel's minimum width to 23
		/// pixels more than its width.
		/// </summary>
		private Size defaultKeyframeSize = new Size(255, 170);

		public KeyframesForm(MainForm mainForm)
		{
			InitializeComponent();
			this.mainForm = mainForm;
			this.flowLayoutPanel.MinimumSize = new Size(this.defaultKeyframeSize.Width + 23, 0);
		}

		#region Hidden methods
		/// <summary>
		/// Saves the location before base.Show and restores it afterwards, so showing the form does
		/// not move it.
		/// </summary>
		public new void Show()
		{
			Point location = this.Location;
			base.Show();
			this.Location = location;
		}
		#endregion

		#region Public methods
		public void AdjustHeight(int parentClientHeight)
		{
			// Limits the panel height to the parent's client height, less this form's border and
			// title height and a 4-pixel margin. A width of 0 leaves the width unlimited. For
			// example, a parent height of 600 with Height 300 and ClientSize.Height 276 gives 600
			// - 24 - 4 = 572.
			this.flowLayoutPanel.MaximumSize = new Size(0, parentClientHeight - (this.Height - this.ClientSize.Height) - 4);
		}

		#region IKeyframeCollection methods
		public IKeyframe GetKeyframe(string id)
		{
			IKeyframe keyframe = null;
			// Returns the first view whose Name equals id, or null if none matches. Ids include
			// the leading "#".
			foreach (KeyframeView view in this.flowLayoutPanel.Controls)
			{
				if (view.Name != null && view.Name == id)
				{
					keyframe = view;
					break;
				}
			}
			return keyframe;
		}

		public void AddKeyframe(MandelbrotRectangleBase plotSection, Size imageSize, uint depth, int antialiasing, MandelbrotRendererBase.ColourScheme colourScheme)
		{
			this.AddKeyframe(plotSection, imageSize, depth, antialiasing, colourScheme, null);
		}

		public void AddKeyframe(MandelbrotRectangleBase plotSection, Size imageSize, uint depth, int antialiasing, MandelbrotRendererBase.ColourScheme colourScheme, Bitmap image)
		{
			KeyframeView view;
			// Without an image, the view uses its default constructor. With one, it is built from
			// the section, the image and the keyframe width.
			if (image == null)
			{
				view = new KeyframeView();
			}
			else
			{
				view = new KeyframeView(plotSection, image, this.defaultKeyframeSize.Width);
			}

			// The id is one more than the current count, so with 2 views the new one is "#3"
			// titled "Keyframe 3". This stays unique only because DeleteKeyframe renumbers after
			// each removal.
			string id = (this.flowLayoutPanel.Controls.Count + 1).ToString();
			view.Name = "#" + id;
			view.Text = "Keyframe " + id;
			view.Size = this.defaultKeyframeSize;
			view.PlotSection = plotSection;
			view.ImageSize = imageSize;
			view.Depth = depth;
			view.Antialiasing = antialiasing;
			view.ColourScheme = colourScheme;
			// These callbacks send double-clicks, title edits and delete requests back to the
			// event methods below.
			view.KeyframeDoubleClicked = new KeyframeView.KeyframeDoubleClickedDelegate(this.KeyframeDoubleClicked);
			view.KeyframeTitleChanged = new KeyframeView.KeyframeTitleChangedDelegate(this.KeyframeTitleChanged);
			view.DeleteKeyframe = new KeyframeView.DeleteKeyframeDelegate(this.DeleteKeyframe);

			this.flowLayoutPanel.Controls.Add(view);
		}

		public void UpdateKeyframes(Size imageSize, uint depth, MandelbrotRectangleBase.PrecisionType precision, int antialiasing, MandelbrotRendererBase.ColourScheme colourScheme)
		{
			FractalForm fractal;
			foreach (KeyframeView view in this.flowLayoutPanel.Controls)
			{
				view.ImageSize = imageSize;
				view.Depth = depth;
				// ChangePrecision returns the same rectangle when the precision is unchanged, and
				// a converted copy otherwise. The result is stored back on the view.
				view.PlotSection = view.PlotSection.ChangePrecision(precision);
				view.Antialiasing = antialiasing;
				view.ColourScheme = colourScheme;

				fractal = this.mainForm.GetDisplayedFractal(view.Name);

				if (fractal == null)
					view.RefreshFractal();
				else
				{
					fractal.ImageSize = imageSize;
					fractal.Depth = depth;
					fractal.PlotSection = view.PlotSection;
					fractal.Antialiasing = antialiasing;
					fractal.ColourScheme = colourScheme;
					fractal.RefreshFractal();
				}
			}
		}
		#endregion
		#endregion

		#region Event methods
		public void KeyframeDoubleClicked(string id, string title, MandelbrotRectangleBase plotSection, Size imageSize, uint depth, int antialiasing, MandelbrotRendererBase.ColourScheme colourScheme)
		{
			this.mainForm.EnsureFractalDisplayed(this, id, title, plotSection, imageSize, depth, antialiasing, colourScheme);
		}

		public void KeyframeTitleChanged(string id, string title)
		{
			this.mainForm.ChangeFractalTitle(id, title);
		}

		public void DeleteKeyframe(string id)
		{
			// The fractal window is closed and the view is removed and disposed before
			// renumbering, so the loop sees only the remaining views.
			this.mainForm.EnsureFractalClosed(id);
			Control view = this.flowLayoutPanel.Controls[id];
			this.flowLayoutPanel.Controls.RemoveByKey(id);
			view.Dispose();

			int i = 1;
			IKeyframe keyframe;
			string oldId, newId;
			foreach (Control control in this.flowLayoutPanel.Controls)
			{
				if (control is IKeyframe)
				{
					keyframe = (IKeyframe)control;
					oldId = control.Name;
					newId = i.ToString();
					// Only default titles are renamed. The text must be "Keyframe " plus the old
					// number: Name "#3" with Text "Keyframe 3" (length 10 = 2 + 8) becomes
					// "Keyframe 2" after an earlier view is deleted. A user title such as "Zoom 3"
					// is kept.
					if (control.Text.StartsWith("Keyframe ") && control.Text.EndsWith(control.Name.Substring(1)) && control.Text.Length == control.Name.Length + 8)
						control.Text = "Keyframe " + newId;
					control.Name = "#" + newId;
					keyframe.UpdateLabels();
					// The new id is passed before the old one. The title is sent again because it
					// may have changed above.
					this.mainForm.ChangeFractalId(control.Name, oldId);
					this.mainForm.ChangeFractalTitle(control.Name, control.Text);
					i++;
				}
			}
		}
		#endregion
	}
}
