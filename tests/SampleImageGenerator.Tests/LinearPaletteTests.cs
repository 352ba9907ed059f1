/*
 * Checks LinearPalette: colour points are spread over the range given to SetRange in proportion to
 * their positions, colours between points are blended linearly per channel, and no points means
 * greyscale.
 */
using System.Drawing;
using SampleImageGenerator.Rendering;
using Xunit;

namespace SampleImageGenerator.Tests
{
    public class LinearPaletteTests
    {
        [Fact]
        public void PointsAreLaidProportionallyOverTheRangeAndInterpolated()
        {
            var palette = new LinearPalette {
                ColourPoints = new[] {
                    new LinearPalette.ColourPoint(0, Color.Black),
                    new LinearPalette.ColourPoint(1, Color.Red),
                    new LinearPalette.ColourPoint(4, Color.White)
                }
            };
            // Points 0, 1 and 4 are scaled onto 10..18 by a factor of 8 / 4 = 2, so black lies at
            // 10, red at 12 and white at 18.
            palette.SetRange(10, 18);

            Assert.Equal(Color.Black.ToArgb(), palette.GetColour(10).ToArgb());
            Assert.Equal(Color.White.ToArgb(), palette.GetColour(18).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), palette.GetColour(12).ToArgb());
            // 11 is halfway from black to red, giving 127.5 red, expected as 128. 15 is halfway
            // from 12 to 18, red to white, so green and blue become 128.
            Assert.Equal(Color.FromArgb(128, 0, 0).ToArgb(), palette.GetColour(11).ToArgb());
            Assert.Equal(Color.FromArgb(255, 128, 128).ToArgb(), palette.GetColour(15).ToArgb());
        }

        [Fact]
        public void WithoutPointsThePaletteIsGreyscale()
        {
            var palette = new LinearPalette();
            palette.SetRange(-1, 1);

            Assert.Equal(Color.Black.ToArgb(), palette.GetColour(-1).ToArgb());
            // 0 is the middle of -1..1, so mid grey 128 is expected.
            Assert.Equal(Color.FromArgb(128, 128, 128).ToArgb(), palette.GetColour(0).ToArgb());
            Assert.Equal(Color.White.ToArgb(), palette.GetColour(1).ToArgb());
        }
    }
}
