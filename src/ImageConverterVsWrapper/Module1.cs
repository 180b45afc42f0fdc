using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;

// The handle to the converter object: the licence key and the overlays drawn at the next conversion.
internal class e : IDisposable
{
	public int iLicenseKey;

	public List<string> lstText = new List<string>();

	public List<string> lstImage = new List<string>();

	public e op_MemberSelection()
	{
		return this;
	}

	public void Dispose()
	{
		lstText = lstImage = null;
	}
}

// The converter's functions: ImageMagick's convert does the work, Ghostscript reads PDF and img2pdf writes it.
internal static class Module1
{
	public static int ig(e image)
	{
		return image.iLicenseKey;
	}

	public static void ie(e image, int iKey)
	{
		image.iLicenseKey = iKey;
	}

	public static void ij(e image)
	{
		image.lstText.Clear();
	}

	public static void ii(e image)
	{
		image.lstImage.Clear();
	}

	public static void AddText(e image, string strText, int x, int y, string strFontName, int iFontSize, int iRed, int iGreen, int iBlue, int iBackRed, int iBackGreen, int iBackBlue, bool bBackground, double dTransparency, double dAngle, bool bBold, bool bItalic, bool bUnderline)
	{
		// fontconfig gives the face that the name and style stand for.
		string strFontFile = Run("fc-match", "-f", "%{file}", strFontName + (bBold ? ":bold" : "") + (bItalic ? ":italic" : ""));
		string strBack = bBackground ? string.Format(CultureInfo.InvariantCulture, "rgba({0},{1},{2},{3})", iBackRed, iBackGreen, iBackBlue, 1 - dTransparency) : "none";
		image.lstText.Add(string.Format(CultureInfo.InvariantCulture, "gravity NorthWest font {0} font-size {1} fill rgb({2},{3},{4}) text-undercolor {5} decorate {6} translate {7},{8} rotate {9} text 0,0 {10}",
			Quote(strFontFile), iFontSize, iRed, iGreen, iBlue, strBack, bUnderline ? "underline" : "none", x, y, dAngle, Quote(strText)));
	}

	public static void AddImage(e image, string strImageFile, int x, int y, int iWidth, int iHeight)
	{
		// A size of 0,0 draws the image at its own size.
		image.lstImage.Add(string.Format("image over {0},{1} {2},{3} {4}", x, y, iWidth, iHeight, Quote(strImageFile)));
	}

	public static bool Convert(e image, string strInputFile, string strOutputFile, int iWidth, int iHeight, double dPDFScale, int iPDFStartPage, int iPDFEndPage, string strPDFPassword, bool bPDFEnableZipCompression, string[] astrPDFProperties)
	{
		string strType = Path.GetExtension(strOutputFile).TrimStart('.').ToLowerInvariant();
		string strTempDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		try
		{
			if (!File.Exists(strInputFile) || !" pdf jpg bmp tif png tga gif ico wbmp ras pnm ".Contains(" " + strType + " "))
				return false;
			Directory.CreateDirectory(strTempDir);
			var lstArgs = new List<string> { strInputFile };
			if (Path.GetExtension(strInputFile).Equals(".pdf", StringComparison.OrdinalIgnoreCase))
			{
				// Pages start at 1; 0 stands for the first or the last page.
				Run("gs", "-q", "-dNOPAUSE", "-dBATCH", "-dSAFER", "-sDEVICE=png16m", "-r" + (72 * (dPDFScale == 0 ? 1 : dPDFScale)).ToString(CultureInfo.InvariantCulture), "-dFirstPage=" + Math.Max(iPDFStartPage, 1),
					"-dLastPage=" + (iPDFEndPage > 0 ? iPDFEndPage : int.MaxValue), "-sPDFPassword=" + strPDFPassword, "-sOutputFile=" + Path.Combine(strTempDir, "p%04d.png"), strInputFile);
				lstArgs = Directory.GetFiles(strTempDir).OrderBy(s => s).ToList();
			}
			// Colour overlays stay in colour on a grey picture.
			lstArgs.AddRange(new[] { "-type", "TrueColorAlpha" });
			if (iWidth > 0)
				lstArgs.AddRange(new[] { "-resize", iWidth + "x" + iHeight + "!" });
			foreach (string strDraw in image.lstText.Concat(image.lstImage))
				lstArgs.AddRange(new[] { "-draw", strDraw });
			if (strType == "pdf")
			{
				// One picture per page, Flate (png) or JPEG (jpg) as img2pdf stores it, then the pages into the PDF.
				string strPageType = bPDFEnableZipCompression ? "png" : "jpg";
				lstArgs.AddRange(new[] { "-background", "white", "-alpha", "remove", "-alpha", "off", "+adjoin", Path.Combine(strTempDir, "o%04d." + strPageType) });
				Run("convert", lstArgs.ToArray());
				var lstPdf = Directory.GetFiles(strTempDir, "o*." + strPageType).OrderBy(s => s).ToList();
				lstPdf.AddRange(new[] { "-o", strOutputFile });
				for (int i = 0; i < astrPDFProperties.Length; i += 2)
					if (!string.IsNullOrEmpty(astrPDFProperties[i + 1]))
						lstPdf.AddRange(new[] { astrPDFProperties[i], astrPDFProperties[i + 1] });
				Run("img2pdf", lstPdf.ToArray());
			}
			else
			{
				// Only tif and gif hold several pictures: the pages of the others are stacked into one.
				if (strType != "tif" && strType != "gif")
					lstArgs.Add("-append");
				if (strType == "ico")
					lstArgs.AddRange(new[] { "-resize", "256x256>" });
				lstArgs.Add(strOutputFile);
				Run("convert", lstArgs.ToArray());
			}
			return File.Exists(strOutputFile);
		}
		catch (Exception)
		{
			return false;
		}
		finally
		{
			if (Directory.Exists(strTempDir))
				Directory.Delete(strTempDir, true);
		}
	}

	// Quotes a text or a file name for ImageMagick's drawing language.
	private static string Quote(string strText)
	{
		return "'" + strText.Replace("\\", "\\\\").Replace("'", "\\'") + "'";
	}

	// Runs a program and gives what it printed; throws when it fails.
	internal static string Run(string strProgram, params string[] astrArgs)
	{
		var info = new ProcessStartInfo(strProgram, string.Join(" ", astrArgs.Select(s => "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"")));
		info.UseShellExecute = false;
		info.RedirectStandardOutput = true;
		using (Process process = Process.Start(info))
		{
			string strOut = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			if (process.ExitCode != 0)
				throw new InvalidOperationException(strProgram + " failed");
			return strOut;
		}
	}
}
