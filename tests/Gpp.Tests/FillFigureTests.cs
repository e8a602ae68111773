/*
 * Loads a fill-figure holding a rectangle and a triangle, draws it into a pixel bitmap, and checks
 * both the fill and the hit-testing. Points inside either shape must be red and must hit "box". A
 * point between the shapes must be white and hit nothing.
 */
using System.Drawing;
using System.IO;
using System.Xml;
using Gpp;
using Xunit;

namespace Gpp.Tests
{
    public class FillFigureTests
    {
        const string PartsXml =
            "<parts>" +
            "<figure name=\"top\">" +
            "<fill-figure name=\"box\" brush-color-value=\"Red\">" +
            "<rectangle rect=\"10,10,20,20\"/>" +
            "<polygon point=\"40,10,60,10,50,30\"/>" +
            "</fill-figure>" +
            "</figure>" +
            "</parts>";

        /// <summary>
        /// Uses the XmlReader overload of InputXml. Its result is not checked here; a load failure
        /// shows up later as a null part.
        /// </summary>
        static GppParts Load(string xmlText)
        {
            GppParts parts = new GppParts(new GppRoot("ROOT"));
            using(XmlReader xml = XmlReader.Create(new StringReader(xmlText))) {
                parts.InputXml(xml);
            }
            return parts;
        }

        [Fact]
        public void FillFigure_IsDrawnFilledAndHit()
        {
            // Load returns the root parts; adding "top" steps down to the named child.
            GppParts parts = Load(PartsXml) + "top";
            Assert.Equal(GppObjectType.FillFigure, (parts + "box").Type);

            GppView view = new GppView(parts);
            Bitmap bitmap = new Bitmap(80, 50);
            view.SetBitmapDevice(bitmap, GraphicsUnit.Pixel);
            view.Draw(null);
            Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(20, 20).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(50, 15).ToArgb());
            // (35,20) is right of the rectangle, whose values stay below x=35, and left of the
            // triangle, whose vertices start at x=40. Unpainted pixels are expected to read white.
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(35, 20).ToArgb());

            // FillFigure mode hit-tests the filled area; (20,20) lies inside the rectangle.
            GppPartsList hit = view.GetPartsOnPointer(null, GppSelectedObject.FillFigure, new Point(20, 20));
            Assert.Equal(1, hit.Count);
            Assert.Equal("box", hit[0].Name);
            Assert.Equal(0, view.GetPartsOnPointer(null, GppSelectedObject.FillFigure, new Point(35, 20)).Count);
        }
    }
}
