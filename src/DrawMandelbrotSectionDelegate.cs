using System.Drawing;

namespace BranoTor.Mandelbrot
{
    /// <summary>
    /// Represents a method that can be used to draw a mandelbrot section on to a <see cref="Graphics"/> context.
    /// </summary>
    /// <param name="dc">The drawing context to be drawn onto.</param>
    /// <param name="left">The X position on the drawing context.</param>
    /// <param name="top">The Y position on the drawing context.</param>
    public delegate void DrawMandelbrotSection(Graphics dc, int left, int top);
}
