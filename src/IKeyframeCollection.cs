/*
 * Contract for a keyframe collection: find a keyframe by string id, add one from a plot section
 * and render settings (optionally with an image already rendered), and apply new settings to
 * keyframes.
 */
using System.Drawing;

namespace BranoTor.Mandelbrot
{
    public interface IKeyframeCollection
    {
        IKeyframe GetKeyframe(string id);

        void AddKeyframe(MandelbrotRectangleBase plotSection,
            Size imageSize,
            uint depth,
            int antialiasing,
            MandelbrotRendererBase.ColourScheme colourScheme);

        void AddKeyframe(MandelbrotRectangleBase plotSection,
            Size imageSize,
            uint depth,
            int antialiasing,
            MandelbrotRendererBase.ColourScheme colourScheme,
            Bitmap image);

        /// <summary>
        /// Takes a precision as well, which neither AddKeyframe overload takes.
        /// </summary>
        void UpdateKeyframes(Size imageSize,
            uint depth,
            MandelbrotRectangleBase.PrecisionType precision,
            int antialiasing,
            MandelbrotRendererBase.ColourScheme colourScheme);
    }
}
