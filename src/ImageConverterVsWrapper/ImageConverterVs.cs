/*
 * Holds PDF conversion settings in fields and passes them, together with one `e` instance kept for
 * the object's lifetime, to Module1 calls. The settings are only stored by their properties until
 * `ConvertToImage` hands them all over in a single call. `AddText`, `AddImage`, `ClearAllText` and
 * `ClearAllImage` pass that same `_image` instance that `ConvertToImage` uses. `GetPDFTotalPages`
 * stands apart: it opens its own `DocumentWrapper` and uses none of the stored settings. `Dispose`
 * releases `_image`.
 */
using System;
using PDFWrapper;


namespace ImageConverterVsWrapper
{
	public class ImageConverterVs : IDisposable
	{
		/// <summary>
		/// The PDF fields below are never validated here; left unset they stay false, 0, 0.0 or
		/// null and are passed on that way.
		/// </summary>
		private bool _bPDFEnableZipCompression;

		private double _dPDFScale;

		private int _iPDFStartPage;

		private int _iPDFEndPage;

		private string _strPDFPassword;

		private string _strPDFCreator;

		private string _strPDFProducer;

		private string _strPDFAuthor;

		private string _strPDFTitle;

		private string _strPDFSubject;

		private string _strPDFKeywords;

		/// <summary>
		/// Created once in the constructor and readonly, so every call on this object shares one
		/// instance until Dispose.
		/// </summary>
		private readonly e _image;

		public ImageConverterVs()
		{
			_image = new e();
		}

		/// <summary>
		/// No backing field: both accessors go straight to Module1 with `_image`, so the value is
		/// kept there rather than in this object.
		/// </summary>
		public unsafe int LicenseKey
		{
			get
			{
				return Module1.ig(_image.op_MemberSelection());
			}
			set
			{
				Module1.ie(_image.op_MemberSelection(), value);
			}
		}

		public int PDFStartPage
		{
			get
			{
				return _iPDFStartPage;
			}
			set
			{
				_iPDFStartPage = value;
			}
		}

		public int PDFEndPage
		{
			get
			{
				return _iPDFEndPage;
			}
			set
			{
				_iPDFEndPage = value;
			}
		}

		public double PDFScale
		{
			get
			{
				return _dPDFScale;
			}
			set
			{
				_dPDFScale = value;
			}
		}

		public string PDFPassword
		{
			get
			{
				return _strPDFPassword;
			}
			set
			{
				_strPDFPassword = value;
			}
		}

		public string PDFKeywords
		{
			get
			{
				return _strPDFKeywords;
			}
			set
			{
				_strPDFKeywords = value;
			}
		}

		public string PDFSubject
		{
			get
			{
				return _strPDFSubject;
			}
			set
			{
				_strPDFSubject = value;
			}
		}

		public string PDFTitle
		{
			get
			{
				return _strPDFTitle;
			}
			set
			{
				_strPDFTitle = value;
			}
		}

		public string PDFAuthor
		{
			get
			{
				return _strPDFAuthor;
			}
			set
			{
				_strPDFAuthor = value;
			}
		}

		public string PDFProducer
		{
			get
			{
				return _strPDFProducer;
			}
			set
			{
				_strPDFProducer = value;
			}
		}

		public string PDFCreator
		{
			get
			{
				return _strPDFCreator;
			}
			set
			{
				_strPDFCreator = value;
			}
		}

		public bool PDFEnableZipCompression
		{
			get
			{
				return _bPDFEnableZipCompression;
			}
			set
			{
				_bPDFEnableZipCompression = value;
			}
		}

		/// <summary>
		/// Ignores `PDFPassword` and every other stored setting, and uses a new `DocumentWrapper`
		/// on each call.
		/// </summary>
		public int GetPDFTotalPages(string strPDFfileName)
		{
			DocumentWrapper documentWrapper = new DocumentWrapper();
			int pageCount;
			// `close` runs in the finally block even when `open` or `PageCount` throws, and the
			// exception still propagates afterwards.
			try
			{
				documentWrapper.open(strPDFfileName);
				pageCount = documentWrapper.PageCount;
			}
			finally
			{
				documentWrapper.close();
			}
			return pageCount;
		}

		// The shorter forms mean no background, upright and regular.
		public void AddText(string strText, int x, int y, string strFontName, int iFontSize, int iRed, int iGreen, int iBlue, int iBackRed, int iBackGreen, int iBackBlue, bool bBackground = false, double dTransparency = 0, double dAngle = 0, bool bBold = false, bool bItalic = false, bool bUnderline = false)
		{
			Module1.AddText(_image, strText, x, y, strFontName, iFontSize, iRed, iGreen, iBlue, iBackRed, iBackGreen, iBackBlue, bBackground, dTransparency, dAngle, bBold, bItalic, bUnderline);
		}

		public void AddImage(string strImageFile, int x, int y, int iWidth = 0, int iHeight = 0)
		{
			Module1.AddImage(_image, strImageFile, x, y, iWidth, iHeight);
		}

		public bool ConvertToImage(string strInputFile, string strOutputFile, int iWidth = 0, int iHeight = 0)
		{
			// Metadata goes as flag/value pairs in fixed order, always 12 entries; unset values
			// stay null, e.g. only `PDFTitle` = "A" gives {"--title","A","--author",null,…}.
			return Module1.Convert(_image, strInputFile, strOutputFile, iWidth, iHeight, _dPDFScale, _iPDFStartPage, _iPDFEndPage, _strPDFPassword, _bPDFEnableZipCompression,
				new[] { "--title", _strPDFTitle, "--author", _strPDFAuthor, "--subject", _strPDFSubject, "--keywords", _strPDFKeywords, "--creator", _strPDFCreator, "--producer", _strPDFProducer });
		}

		public void ClearAllText()
		{
			Module1.ij(_image);
		}

		public void ClearAllImage()
		{
			Module1.ii(_image);
		}

		public void jh()
		{
		}

		/// <summary>
		/// Only the `disposing` path releases `_image`; the false path frees nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				_image.Dispose();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
