/*
 * Stores the single-precision rectangle with float edges, mirroring the double version.
 * Sub-rectangle arithmetic, ratios and aspect adjustment run in double, and only the results are
 * cast to float. So each stored value is rounded to float once, from a double intermediate.
 */
using System;
using System.Linq;

namespace BranoTor.Mandelbrot
{
	public class MandelbrotRectangleSinglePrecision : MandelbrotRectangleGenericBase<float>
	{
		#region Constructors
		public MandelbrotRectangleSinglePrecision(float left, float top, float right, float bottom)
			: base(PrecisionType.Single, left, top, right, bottom)
		{
		}

		internal MandelbrotRectangleSinglePrecision(MandelbrotRectangleBase rect, double xPosition, double yPosition, double size)
			: base(rect, xPosition, yPosition, size)
		{
		}

		public MandelbrotRectangleSinglePrecision(string left, string top, string right, string bottom)
			: base(PrecisionType.Single, left, top, right, bottom)
		{
		}
		#endregion

		#region Explicit implementations
		protected override void CreateInternal(MandelbrotRectangleBase rect, double xPosition, double yPosition, double size,
			ref float left, ref float top, ref float right, ref float bottom)
		{
			// Create guarantees rect is single precision, since it chooses this class from
			// rect.Precision.
			MandelbrotRectangleSinglePrecision r = (MandelbrotRectangleSinglePrecision)rect;

			double w = r.right - r.left;
			double h = r.top - r.bottom;

			left = (float)(w * xPosition + r.left);
			bottom = (float)(h * yPosition + r.bottom);
			// right and top are built from the float left and bottom just assigned, so they carry
			// that rounding.
			right = (float)(w * size + left);
			top = (float)(h * size + bottom);
		}

		protected override void CreateInternal(string leftString, string topString, string rightString, string bottomString,
			ref float left, ref float top, ref float right, ref float bottom)
		{
			// float.Parse follows the current culture, as ToString does below. Text that is not a
			// number throws.
			left = float.Parse(leftString);
			top = float.Parse(topString);
			right = float.Parse(rightString);
			bottom = float.Parse(bottomString);
		}

		protected override void CreateInternal(ref float width, ref float height)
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

		#region MandelbrotRectangleGenericBase<float> abstract implementations
		public override float Width
		{
			get { return this.width; }
		}

		public override float Height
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
				case PrecisionType.Single:
					mrb = this;
					break;

				case PrecisionType.Double:
					// Widening float to double is exact, so the double rectangle holds the same
					// edge values.
					mrb = new MandelbrotRectangleDoublePrecision((double)this.left, (double)this.top, (double)this.right, (double)this.bottom);
					break;
			}
			return mrb;
		}

		public override int GetThumbnailHeight(int width)
		{
			// Casting height to double makes the division and the scaling run in double before
			// rounding.
			return (int)Math.Round(((double)this.height / this.width) * width);
		}

		public override double GetAspectRatio()
		{
			return (double)this.width / this.height;
		}

		public override MandelbrotRectangleBase AdjustToAspectRatio(double aspectRatio)
		{
			// The new top is computed in double and rounded to float once.
			float top = (float)(((double)this.right - this.left) / aspectRatio + this.bottom);
			return new MandelbrotRectangleSinglePrecision(this.left, top, this.right, this.bottom);
		}
		#endregion
	}
}
