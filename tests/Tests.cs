/*
 * These are integration tests that run the real command-line tools. ImageConverterVsTests drives
 * the converter object on pictures it makes in a fresh temp folder. It builds inputs with
 * ImageMagick's convert through Picture, then checks the results with identify or Pixel. SiteTests
 * posts to a locally running site and reads the files that site leaves in its uploads and output
 * folders. xUnit makes a new class instance for each test, so each ImageConverterVsTests test gets
 * its own folder.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using ImageConverterVsWrapper;
using Xunit;

namespace Tests
{
    public class ImageConverterVsTests
    {
        // A space and a non-ASCII letter in every path.
        private readonly string _strDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "tëst " + Guid.NewGuid())).FullName + "/";

        private readonly ImageConverterVs _converter = new ImageConverterVs();

        /// <summary>
        /// Makes a solid picture of strSize in strColour. The 72 ppi density makes img2pdf give a
        /// page whose size in points matches the pixels, and the PDF test's sums rely on that.
        /// </summary>
        public static string Picture(string strFile, string strSize, string strColour)
        {
            Module1.Run("convert", "-size", strSize, "-units", "PixelsPerInch", "-density", "72", "xc:" + strColour, strFile);
            return strFile;
        }

        /// <summary>
        /// Gives the colour of one pixel as ImageMagick prints it, such as srgb(255,255,255). Alpha
        /// is turned off so the answer has no alpha part even when the image has one.
        /// </summary>
        public static string Pixel(string strFile, int x, int y)
        {
            return Module1.Run("convert", strFile, "-alpha", "off", "-format", "%[pixel:p{" + x + "," + y + "}]", "info:");
        }

        [Fact]
        public void ConvertsToEveryTypeWithResize()
        {
            string strInput = Picture(_strDir + "in.png", "50x40", "red");
            foreach (string strType in "JPEG.jpg BMP.bmp TIFF.tif PNG.png TGA.tga GIF.gif WBMP.wbmp SUN.ras PPM.pnm ICO.ico".Split(' '))
            {
                // ICO holds at most 256 px a side.
                Assert.True(_converter.ConvertToImage(strInput, _strDir + strType, 400, 300));
                // The expected text is built from the token. "JPEG.jpg" becomes "JPEG 400 300
                // jpg". For ICO, Convert's 256x256> resize keeps the aspect ratio, so 400x300
                // shrinks to 256x192.
                Assert.Equal(strType.Replace(".", " 400 300 ").Replace("400 300 ico", "256 192 ico"), Module1.Run("identify", "-format", "%m %w %h %e", _strDir + strType));
            }
        }

        [Fact]
        public void DrawsTextWithBackgroundAtItsPlace()
        {
            _converter.AddText("Sample", 100, 50, "Arial", 28, 255, 0, 0, 0, 0, 255, true, 0, 0);
            Assert.True(_converter.ConvertToImage(Picture(_strDir + "in.png", "300x200", "white"), _strDir + "out.tif"));
            // The blue background is expected just inside the text's corner at 100,50, and the
            // white page two pixels to its left.
            Assert.Equal("srgb(0,0,255)", Pixel(_strDir + "out.tif", 101, 51));
            Assert.Equal("srgb(255,255,255)", Pixel(_strDir + "out.tif", 98, 51));
        }

        [Fact]
        public void ReadsPdfPagesAtScaleStacked()
        {
            Module1.Run("img2pdf", Picture(_strDir + "1.png", "100x50", "red"), Picture(_strDir + "2.png", "100x50", "lime"), Picture(_strDir + "3.png", "100x50", "blue"), "-o", _strDir + "in.pdf");
            Assert.Equal(3, _converter.GetPDFTotalPages(_strDir + "in.pdf"));
            _converter.PDFStartPage = 2;
            _converter.PDFEndPage = 3;
            _converter.PDFScale = 2;
            Assert.True(_converter.ConvertToImage(_strDir + "in.pdf", _strDir + "out.png"));
            // A 100x50 pt page at scale 2 renders at 144 dpi, giving 200x100 pixels. Pages 2 and 3
            // stacked give 200x200. Row 99 is the last row of the lime page and row 100 the first
            // row of the blue one.
            Assert.Equal("200 200 srgb(0,255,0) srgb(0,0,255)", Module1.Run("convert", _strDir + "out.png", "-format", "%w %h %[pixel:p{0,99}] %[pixel:p{0,100}]", "info:"));
        }
    }

    // Against the site that "./start.sh test" serves.
    public class SiteTests
    {
        private const string strSite = "http://127.0.0.1:8080/";

        /// <summary>
        /// The path is relative to the test binary's folder, four levels up to the site's sources.
        /// </summary>
        private static readonly string _strSiteDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../src/WebApplication1/");

        private static string Post(string strPath, string strContentType, string strBody)
        {
            var client = new WebClient();
            client.Headers[HttpRequestHeader.ContentType] = strContentType;
            return Encoding.UTF8.GetString(client.UploadData(strSite + strPath, Encoding.UTF8.GetBytes(strBody)));
        }

        private static string ConvertImageFile(string strInputFile, string strOutputType)
        {
            // The request turns on both overlays and a 500x400 resize; a PDF scale of 1 and page
            // bounds of 0 select all pages.
            return Post("Default.aspx/ConvertImageFile", "application/json; charset=utf-8", "{\"strInputFile\":\"" + strInputFile + "\",\"strOutputType\":\"" + strOutputType
                + "\",\"bHasOverlayText\":true,\"bHasOverlayImage\":true,\"iResizeWidth\":500,\"iResizeHeight\":400,\"iPDFScale\":1,\"iPDFStartPage\":0,\"iPDFEndPage\":0}");
        }

        // Converts a new upload and gives the output's path.
        private static string Output(string strOutputType)
        {
            string strName = Guid.NewGuid() + ".png";
            string strResult = ConvertImageFile(Path.GetFileName(ImageConverterVsTests.Picture(_strSiteDir + "uploads/" + strName, "300x200", "white")), strOutputType);
            Assert.EndsWith("." + strOutputType.ToLowerInvariant() + "\"}", strResult);
            // The reply looks like {"d":"name.png"}. The six characters {"d":" and the two closing
            // characters "} are cut off to leave the output file name.
            return _strSiteDir + "output/" + strResult.Substring(6, strResult.Length - 8);
        }

        [Fact]
        public void UploadsTwoFilesInOneRequest()
        {
            string[] astrNames = { "up é " + Guid.NewGuid(), Guid.NewGuid().ToString() };
            string strBody = "";
            foreach (string strName in astrNames)
                strBody += "--b\r\nContent-Disposition: form-data; name=\"" + strName + "\"; filename=\"" + strName + "\"\r\n\r\n" + strName + "\r\n";
            Assert.Equal("File Uploaded Successfully!", Post("UploadFiles.ashx", "multipart/form-data; boundary=b", strBody + "--b--\r\n"));
            foreach (string strName in astrNames)
                Assert.Equal(strName, File.ReadAllText(_strSiteDir + "uploads/" + strName));
            // The uploads folder is expected not to be served back, so the download must fail.
            Assert.Throws<WebException>(() => new WebClient().DownloadString(strSite + "uploads/" + astrNames[1]));
        }

        [Fact]
        public void ConvertsWithOverlaysAndResize()
        {
            string strOutput = Output("PNG");
            Assert.Equal("500 400", Module1.Run("identify", "-format", "%w %h", strOutput));
            // The white upload has no grey of its own, so this pixel shows that an overlay was
            // drawn.
            Assert.Equal("srgb(128,128,128)", ImageConverterVsTests.Pixel(strOutput, 440, 240));
        }

        [Fact]
        public void WritesPdfWithProperties()
        {
            string strPdf = File.ReadAllText(Output("PDF"));
            Assert.Contains("/Title (My Title)", strPdf);
            Assert.Contains("/Producer (My Producer)", strPdf);
        }

        [Fact]
        public void FailsOnMissingInputOrUnknownType()
        {
            // A name leading out of uploads to a file that exists in output must still fail. So
            // must a type outside the list that Convert accepts.
            Assert.Equal("{\"d\":\"Convert Image Failed\"}", ConvertImageFile("../output/" + Path.GetFileName(Output("PNG")), "PNG"));
            Assert.Equal("{\"d\":\"Convert Image Failed\"}", ConvertImageFile("sample1.png", "XYZ"));
        }

        [Fact]
        public void ServesItsForm()
        {
            Assert.Contains("<head id=\"Head1\">", new WebClient().DownloadString(strSite + "Default.aspx"));
        }
    }
}
