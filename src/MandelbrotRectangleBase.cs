/*
 * Gives plot rectangles one face that does not depend on precision, with factory methods that
 * choose the single- or double-precision subclass. The generic base holds the four edges and the
 * derived width and height as readonly fields. Its constructors fill them through abstract
 * CreateInternal hooks: first the edges, from values, a parent rectangle or strings, then width
 * and height from those edges. That order matters because the width and height hook reads the edge
 * fields already stored.
 */
using System;

namespace BranoTor.Mandelbrot
{
	public abstract class MandelbrotRectangleBase
	{
		public enum PrecisionType
		{
			Single,
			Double
		}

		#region Properties
		private PrecisionType precision;

		public PrecisionType Precision { get { return this.precision; } }
		public abstract string LeftString { get; }
		public abstract string TopString { get; }
		public abstract string RightString { get; }
		public abstract string BottomString { get; }
		#endregion

		#region Constructor
		protected MandelbrotRectangleBase(PrecisionType precision)
		{
			this.precision = precision;
		}
		#endregion

		#region Public methods
		public abstract MandelbrotRectangleBase ChangePrecision(PrecisionType precision);

		public abstract int GetThumbnailHeight(int width);

		public abstract double GetAspectRatio();

		public abstract MandelbrotRectangleBase AdjustToAspectRatio(double aspectRatio);
		#endregion

		#region Static methods
		/// <summary>
		/// Builds a sub-rectangle of rect with the same precision as rect. Position and size are
		/// fractions of rect's width and height. A null rect gives null.
		/// </summary>
		public static MandelbrotRectangleBase Create(MandelbrotRectangleBase rect, double xPosition, double yPosition, double size)
		{
			MandelbrotRectangleBase mrb = null;
			if (rect != null)
			{
				switch (rect.Precision)
				{
					case PrecisionType.Single:
						mrb = new MandelbrotRectangleSinglePrecision(rect, xPosition, yPosition, size);
						break;

					case PrecisionType.Double:
						mrb = new MandelbrotRectangleDoublePrecision(rect, xPosition, yPosition, size);
						break;
				}
			}
			return mrb;
		}

		/// <summary>
		/// Parses four strings into a rectangle of the given precision. An enum value not listed
		/// gives null.
		/// </summary>
		public static MandelbrotRectangleBase Create(PrecisionType precision, string left, string top, string right, string bottom)
		{
			MandelbrotRectangleBase mrb = null;
			switch (precision)
			{
				case PrecisionType.Single:
					mrb = new MandelbrotRectangleSinglePrecision(left, top, right, bottom);
					break;

				case PrecisionType.Double:
					mrb = new MandelbrotRectangleDoublePrecision(left, top, right, bottom);
					break;
			}
			return mrb;
		}
		#endregion
	}

	public abstract class MandelbrotRectangleGenericBase<T> : MandelbrotRectangleBase 
	{
		#region Fields
		public readonly T left, top, right, bottom;
		public readonly T width, height;

		/// <summary>
		/// The constructors call these hooks and pass the readonly fields by ref, which C# allows
		/// only during construction.
		/// </summary>
		protected abstract void CreateInternal(MandelbrotRectangleBase rect, double xPosition, double yPosition, double size,
			ref T left, ref T top, ref T right, ref T bottom);
		protected abstract void CreateInternal(string leftString, string topString, string rightString, string bottomString,
			ref T left, ref T top, ref T right, ref T bottom);
		protected abstract void CreateInternal(ref T width, ref T height);
		#endregion

		#region Public properties
		public abstract T Width{ get; }
		public abstract T Height{ get; }
		#endregion

		#region Constructors
		protected MandelbrotRectangleGenericBase(PrecisionType precision, T left, T top, T right, T bottom) : base(precision)
		{
			this.left = left;
			this.top = top;
			this.right = right;
			this.bottom = bottom;
			this.CreateInternal(ref this.width, ref this.height);
		}
			
		/// <summary>
		/// Precision comes from the parent rect, and the subclass hook casts rect to its own type.
		/// </summary>
		protected MandelbrotRectangleGenericBase(MandelbrotRectangleBase rect, double xPosition, double yPosition, double size) : base(rect.Precision)
		{
			this.CreateInternal(rect, xPosition, yPosition, size, ref this.left, ref this.top, ref this.right, ref this.bottom);
			// Runs after the edges are set, because width and height are computed from them.
			this.CreateInternal(ref this.width, ref this.height);
		}

		protected MandelbrotRectangleGenericBase(PrecisionType precision, string left, string top, string right, string bottom)
			: base(precision)
		{
			this.CreateInternal(left, top, right, bottom, ref this.left, ref this.top, ref this.right, ref this.bottom);
			this.CreateInternal(ref this.width, ref this.height);
		}
		#endregion
	}
}
