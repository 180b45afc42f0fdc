/*
 * Converts an uploaded file to a requested image or PDF format through a static page web method.
 * The method picks a random output name from the type code and maps the input and output into the
 * uploads and output folders. It then sets optional fixed text and image overlays, PDF metadata
 * and PDF options on one converter object and runs a single conversion, with or without a resize.
 * The caller gets back either the new file name or a fixed failure message.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Services;

namespace WebApplication1
{
    public partial class Default : System.Web.UI.Page
    {
        [System.Web.Services.WebMethod()]
        public static string ConvertImageFile(string strInputFile, string strOutputType, 
            bool bHasOverlayText,
            bool bHasOverlayImage,
            int iResizeWidth, int iResizeHeight,
            double iPDFScale,
            int iPDFStartPage, int iPDFEndPage)
        {
            string strOutputFile = "";
            // Type codes are matched by exact, case-sensitive equality, and a new Guid gives each
            // call its own name, so PNG yields a Guid followed by .png; any other code leaves the
            // name empty.
            if (strOutputType == "PDF")
                strOutputFile = string.Format("{0}.pdf", Guid.NewGuid());
            else if (strOutputType == "JPG")
                strOutputFile = string.Format("{0}.jpg", Guid.NewGuid());
            else if (strOutputType == "BMP")
                strOutputFile = string.Format("{0}.bmp", Guid.NewGuid());
            else if (strOutputType == "TIF")
                strOutputFile = string.Format("{0}.tif", Guid.NewGuid());
            else if (strOutputType == "PNG")
                strOutputFile = string.Format("{0}.png", Guid.NewGuid());
            else if (strOutputType == "TGA")
                strOutputFile = string.Format("{0}.tga", Guid.NewGuid());
            else if (strOutputType == "GIF")
                strOutputFile = string.Format("{0}.gif", Guid.NewGuid());
            else if (strOutputType == "ICO")
                strOutputFile = string.Format("{0}.ico", Guid.NewGuid());
            else if (strOutputType == "WBMP")
                strOutputFile = string.Format("{0}.wbmp", Guid.NewGuid());
            else if (strOutputType == "RAS")
                strOutputFile = string.Format("{0}.ras", Guid.NewGuid());
            else if (strOutputType == "PNM")
                strOutputFile = string.Format("{0}.pnm", Guid.NewGuid());
            else
                strOutputFile = "";

                //We need to use image converter wrapper due to special character path 
                ImageConverterVsWrapper.ImageConverterVs objImageConverter = new ImageConverterVsWrapper.ImageConverterVs();
                string strServerPOutputFile = HttpContext.Current.Server.MapPath("~/output/" + strOutputFile);
                // GetFileName keeps only the last path segment of the client value, so
                // a/b/photo.jpg becomes uploads/photo.jpg, the folder the upload handler saves
                // into.
                string strServerPInputFile = HttpContext.Current.Server.MapPath("~/uploads/" + System.IO.Path.GetFileName(strInputFile));
                // Both overlay images are fixed files expected in the uploads folder, whatever the
                // input file is.
                string strOverlayImage1 = HttpContext.Current.Server.MapPath("~/uploads/sample1.png");
                string strOverlayImage2 = HttpContext.Current.Server.MapPath("~/uploads/sample2.png");

                if (bHasOverlayText == true) //Add overlay to the image
                {
                    // Five fixed sample captions are queued, using several overloads of AddText
                    // with different argument counts.
                    objImageConverter.AddText("This is sample text 1", 100, 100, "Arial", 22, 255, 0, 0, 255, 0, 0, false, 0, 0);
                    objImageConverter.AddText("This is sample text 2", 100, 150, "Times New Roman", 28, 0, 100, 0, 255, 0, 0, true, 0.50, 50);
                    objImageConverter.AddText("This is sample text 3", 100, 200, "Arial", 28, 255, 255, 255, 0, 0, 255, true, 0, 20);
                    objImageConverter.AddText("This is sample text 4", 100, 250, "Arial", 22, 255, 255, 0, 255, 0, 255);
                    objImageConverter.AddText("This is sample text 5", 100, 300, "Arial", 22, 0, 128, 0, 181, 230, 29, true, 0, 0, true, true, true);
                }

                if (bHasOverlayImage == true) //Add image overlay
                {

                    objImageConverter.AddImage(strOverlayImage1, 200, 300);
                    objImageConverter.AddImage(strOverlayImage2, 300, 100, 150, 150);
                }

                // Document properties are set only for PDF output.
                if (strOutputType == "PDF")
                {
                    //Add the pdf properties if output file is pdf
                    objImageConverter.PDFAuthor = "My author";
                    objImageConverter.PDFCreator = "My Creator";
                    objImageConverter.PDFKeywords = "My keywords";
                    objImageConverter.PDFProducer = "My Producer";
                    objImageConverter.PDFSubject = "My Subject";
                    objImageConverter.PDFTitle = "My Title";
                }

                bool bRet = true;
                // The PDF scale and page range are handed to the converter for every output type,
                // not only PDF.
                objImageConverter.PDFScale = iPDFScale;
                objImageConverter.PDFStartPage = iPDFStartPage;
                objImageConverter.PDFEndPage = iPDFEndPage;

                // A width of zero selects the overload without sizing, so the height is then
                // ignored; width 0 with height 300 gives no resize.
                if (iResizeWidth == 0)
                    bRet = objImageConverter.ConvertToImage(strServerPInputFile, strServerPOutputFile);
                else
                    bRet = objImageConverter.ConvertToImage(strServerPInputFile, strServerPOutputFile, iResizeWidth, iResizeHeight);
                // The converter is disposed before the result is examined, since only the boolean
                // is needed afterwards.
                objImageConverter.Dispose();

                // On success the name is relative to the output folder, and callers must tell it
                // apart from the literal failure text.
                if (bRet == true)
                    return strOutputFile;
                else
                    return "Convert Image Failed";
        } // End Public Static String ConvertImageFile

        /// <summary>
        /// Nothing runs on page load, because conversions are reached through the static web method
        /// instead.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

        }

    }
}
