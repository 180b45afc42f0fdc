// Stand-in for the outside PDFWrapper library, which can't be had here: it counts a PDF's pages with Ghostscript.
namespace PDFWrapper
{
	public class DocumentWrapper
	{
		public int PageCount { get; private set; }

		public void open(string strFileName)
		{
			PageCount = int.Parse(Module1.Run("gs", "-q", "-dNODISPLAY", "-dNOSAFER", "-sFile=" + strFileName, "-c", "File (r) file runpdfbegin pdfpagecount = quit"));
		}

		public void close()
		{
			PageCount = 0;
		}
	}
}
