/*
 * Stores a plot rectangle with double edges, where top lies above bottom, so height is top -
 * bottom. It builds sub-rectangles, parses edges from strings and derives width and height. It
 * converts to single precision by casting each edge, and computes the thumbnail height and aspect
 * ratio from width and height.
 */
using System;

namespace BranoTor.Mandelbrot
{
	public class MandelbrotRectangleDoublePrecision : MandelbrotRectangleGenericBase<double>
	{
		#region Constructors
		public MandelbrotRectangleDoublePrecision(double left, double top, double right, double bottom)
			: base(PrecisionType.Double, left, top, right, bottom)
		{
		}

		internal MandelbrotRectangleDoublePrecision(MandelbrotRectangleBase rect, double xPosition, double yPosition, double size)
			: base(rect, xPosition, yPosition, size)
		{
		}

		public MandelbrotRectangleDoublePrecision(string left, string top, string right, string bottom)
			: base(PrecisionType.Double, left, top, right, bottom)
		{
		}
		#endregion

		#region Explicit implementations
		protected override void CreateInternal(MandelbrotRectangleBase rect, double xPosition, double yPosition, double size,
			ref double left, ref double top, ref double right, ref double bottom)
		{
			// The cast holds because Create picks this class from rect.Precision.
			MandelbrotRectangleDoublePrecision r = (MandelbrotRectangleDoublePrecision)rect;
			
			double w = r.right - r.left;
			double h = r.top - r.bottom;

			// For parent (-2, 1, 1, -1), w is 3 and h is 2. With xPosition 0.5, yPosition 0.25 and
			// size 0.5, this gives left -0.5, bottom -0.5, right 1 and top 0.5. Both axes use the
			// same size fraction, so the parent's aspect ratio is kept.
			left = w * xPosition + r.left;
			bottom = h * yPosition + r.bottom;
			right = w * size + left;
			top = h * size + bottom;
		}

		protected override void CreateInternal(string leftString, string topString, string rightString, string bottomString,
			ref double left, ref double top, ref double right, ref double bottom)
		{
			// double.Parse uses the current culture, as ToString does in the string properties
			// below. Text that is not a number throws.
			left = double.Parse(leftString);
			top = double.Parse(topString);
			right = double.Parse(rightString);
			bottom = double.Parse(bottomString);
		}

		protected override void CreateInternal(ref double width, ref double height)
		{
			width = this.right - this.left;
			height = this.top - this.bottom;
		}
		#endregion

		#region MandelbrotRectangleBase abstract implementations
		public override string LeftString
		{
			get { return this.left.ToString(); }
		}

		public override string TopString
		{
			get { return this.top.ToString(); }
		}

		public override string RightString
		{
			get { return this.right.ToString(); }
		}

		public override string BottomString
		{
			get { return this.bottom.ToString(); }
		}
		#endregion

		#region MandelbrotRectangleGenericBase<double> abstract implementations
		public override double Width
		{
			get { return this.width; }
		}

		public override double Height
		{
			get { return this.height; }
		}
		#endregion

		#region MandelbrotRectangleBase abstract implementations
		public override MandelbrotRectangleBase ChangePrecision(MandelbrotRectangleBase.PrecisionType precision)
		{
			MandelbrotRectangleBase mrb = null;
			switch (precision)
			{
				case PrecisionType.Double:
					mrb = this;
					break;

				case PrecisionType.Single:
					// Each edge is rounded to float. The new rectangle computes its own width and
					// height from the rounded edges.
					mrb = new MandelbrotRectangleSinglePrecision((float)this.left, (float)this.top, (float)this.right, (float)this.bottom);
					break;
			}
			return mrb;
		}

		public override int GetThumbnailHeight(int width)
		{
			// For width 3 and height 2, a thumbnail width of 255 gives round(170) = 170.
			return (int)Math.Round((this.height / this.width) * width);
		}

		public override double GetAspectRatio()
		{
			return this.width / this.height;
		}

		public override MandelbrotRectangleBase AdjustToAspectRatio(double aspectRatio)
		{
			// Keeps left, right and bottom and moves top so that width / height equals
			// aspectRatio. For example, width 3 with ratio 1.5 gives height 2, so top = bottom +
			// 2.
			double top = (this.right - this.left) / aspectRatio + this.bottom;
			return new MandelbrotRectangleDoublePrecision(this.left, top, this.right, this.bottom);
		}
		#endregion
	}
}
