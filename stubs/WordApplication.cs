// Stand-in for Microsoft Word's application object (on Windows the COM class
// 000209FF-0000-0000-C000-000000000046), which this machine can't have.
// It opens a .docx by name and exports it to PDF with LibreOffice
// (soffice --headless --convert-to pdf), the way Word's ExportAsFixedFormat does.
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;

namespace Microsoft.Office.Interop.Word
{
    public class ApplicationClass : Application
    {
        private WordDocuments m_Documents = new WordDocuments();

        public Documents Documents
        {
            get { return m_Documents; }
        }

        /// <summary>
        /// Empty here, whereas Word's Quit shuts down the Word application.
        /// </summary>
        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
        }
    }

    class WordDocuments : Documents
    {
        private ArrayList m_Opened = new ArrayList();

        /// <summary>
        /// Only FileName is used; ReadOnly, Visible, the passwords and the other options that Word
        /// honours are ignored, and a missing file raises FileNotFoundException rather than Word's
        /// COM error.
        /// </summary>
        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
                             ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
                             ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible,
                             ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
        {
            // Word takes Windows paths: \ is a separator
            string file = Path.GetFullPath(FileName.ToString().Replace('\\', '/'));
            if (!File.Exists(file))
                throw new FileNotFoundException("Word could not open the file.", file);
            WordDocument doc = new WordDocument(file);
            m_Opened.Add(doc);
            return doc;
        }

        public IEnumerator GetEnumerator()
        {
            return m_Opened.GetEnumerator();
        }
    }

    class WordDocument : Document
    {
        private string m_File;

        public WordDocument(string file)
        {
            m_File = file;
        }

        /// <summary>
        /// Empty, unlike Word, which closes the document.
        /// </summary>
        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
        }

        public void ExportAsFixedFormat(string OutputFileName, WdExportFormat ExportFormat, bool OpenAfterExport, WdExportOptimizeFor OptimizeFor,
                                        WdExportRange Range, int From, int To, WdExportItem Item, bool IncludeDocProps, bool KeepIRM,
                                        WdExportCreateBookmarks CreateBookmarks, bool DocStructureTags, bool BitmapMissingFonts,
                                        bool UseISO19005_1, ref object FixedFormatExtClassPtr)
        {
            // Word can also export XPS, but this stub accepts only PDF and ignores the range, page
            // and bookmark options.
            if (ExportFormat != WdExportFormat.wdExportFormatPDF)
                throw new NotSupportedException("Only PDF export is available.");
            string outDir = Path.Combine(Path.GetTempPath(), "wordpdf" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(outDir);
            try
            {
                ProcessStartInfo start = new ProcessStartInfo("soffice",
                    string.Format("-env:UserInstallation=file://{0}/profile --headless --convert-to pdf --outdir \"{0}\" \"{1}\"", outDir, m_File));
                start.UseShellExecute = false;
                start.RedirectStandardOutput = true;
                start.RedirectStandardError = true;
                using (Process soffice = Process.Start(start))
                {
                    string log = soffice.StandardOutput.ReadToEnd() + soffice.StandardError.ReadToEnd();
                    soffice.WaitForExit();
                    string pdf = Path.Combine(outDir, Path.GetFileNameWithoutExtension(m_File) + ".pdf");
                    if (!File.Exists(pdf))
                        throw new IOException("Export to PDF failed: " + log);
                    File.Copy(pdf, OutputFileName, true);
                }
            }
            finally
            {
                Directory.Delete(outDir, true);
            }
        }
    }
}
