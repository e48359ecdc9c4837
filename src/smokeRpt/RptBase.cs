/*
 * Builds report bodies as raw WordprocessingML text. Values come from XML attributes or from the
 * text between <KEY> tags, template strings get their @KEY@ placeholders replaced, and the results
 * are appended in order to an open output stream as UTF-8 bytes. Table grid markup is made from a
 * page width or from per-column widths. The page-break markup and output path fields start empty
 * and are not assigned in this class. Static helpers delete and copy folders, open a finished file
 * and export a .docx to PDF through Word.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Office.Interop.Word;

namespace smokeRpt
{
    // 报表基类：模板读取、模板填充、写入document.xml
    class RptBase
    {
        protected XmlDocument Prjxml = new XmlDocument();   // 工程文件
        public ProgressForm m_ProgressForm = new ProgressForm();
        protected bool m_bPageRotate = false;               // 当前是否为横向页面
        protected string _NEW_PAGE = string.Empty;          // 分页
        protected string _NEW_PAGE_Z_H = string.Empty;      // 纵向转横向
        protected string _NEW_PAGE_Z_H_TAIL = string.Empty; // 以横向页结束
        protected string _NEW_PAGE_H_Z = string.Empty;      // 横向转纵向
        protected string _NEW_PAGE_H_Z_TAIL = string.Empty; // 以纵向页结束
        protected string _docxPath = string.Empty;          // 输出路径
        protected string _docxDir = string.Empty;           // 输出工作目录

        // <KEY>与</KEY>之间的内容
        protected string XMID(string text, string key)
        {
            // Only the first <KEY> counts. Example: for text "<W>1,2</W>" and key "W", start 0
            // becomes 3 and end is 6, so the result is "1,2". A missing opening or closing tag
            // gives an empty string.
            int start = text.IndexOf("<" + key + ">");
            if (start < 0)
                return string.Empty;
            start += key.Length + 2;
            int end = text.IndexOf("</" + key + ">", start);
            return end < 0 ? string.Empty : text.Substring(start, end - start);
        }

        // 逗号分隔的列宽
        protected void XCOLS(ref List<double> cols, string text, string key)
        {
            // A missing key gives one empty piece, so nothing is added. Blank pieces, as in "1,
            // ,2", are skipped, and any other non-number makes double.Parse throw. Values are only
            // appended, and the list is never cleared.
            foreach (string col in XMID(text, key).Split(','))
            {
                if (col.Trim() != string.Empty)
                    cols.Add(double.Parse(col));
            }
        }

        protected string GetTemplate(string template, Dictionary<string, string> map)
        {
            // Each key is wrapped in '@' before replacing, so {"NAME":"A"} turns "x@NAME@y" into
            // "xAy". Keys are applied in dictionary order, so a value that holds another @KEY@
            // marker is replaced only if that key comes later.
            foreach (KeyValuePair<string, string> kv in map)
                template = template.Replace("@" + kv.Key + "@", kv.Value);
            return template;
        }

        protected string GetTemplate(string template, string value, string key)
        {
            // The key is matched as given, with no '@' added, so callers pass the full marker,
            // such as "@VALUE@".
            return template.Replace(key, value);
        }

        protected string GetTemplate(string template, string value1, string key1, string value2, string key2)
        {
            // key1 is replaced first, and key2 is then replaced in that result.
            return GetTemplate(GetTemplate(template, value1, key1), value2, key2);
        }

        protected void AppendString(FileStream stream, string text)
        {
            // Encoding.UTF8.GetBytes emits no byte order mark, so pieces can be written one after
            // another at the stream's current position.
            byte[] buf = System.Text.Encoding.UTF8.GetBytes(text);
            stream.Write(buf, 0, buf.Length);
        }

        protected void AppendString(FileStream stream, string template, Dictionary<string, string> map)
        {
            AppendString(stream, GetTemplate(template, map));
        }

        protected void AppendXML(FileStream stream, string file)
        {
            AppendString(stream, File.ReadAllText(file));
        }

        protected void AppendXML(FileStream stream, string file, Dictionary<string, string> map)
        {
            AppendString(stream, File.ReadAllText(file), map);
        }

        protected void PrintToWordString(FileStream stream, string text, string styleTemplate)
        {
            AppendString(stream, GetTemplate(styleTemplate, text, "@VALUE@"));
        }

        /// <summary>
        /// The node argument is not read, and while _NEW_PAGE is empty nothing is written.
        /// </summary>
        protected void AppendNewPage(XmlNode node, FileStream stream)
        {
            AppendString(stream, _NEW_PAGE);
        }

        // nCol列等宽
        protected string ApptblGrid(int pageWidth, int nCol, ref int cellWidth)
        {
            // Integer division drops the remainder: pageWidth 8690 and nCol 4 give 2172 per
            // column. With nCol 0 the grid has no columns and cellWidth is the whole pageWidth.
            cellWidth = nCol > 0 ? pageWidth / nCol : pageWidth;
            string grid = "<w:tblGrid>";
            for (int i = 0; i < nCol; i++)
                grid += string.Format("<w:gridCol w:w=\"{0}\"/>", cellWidth);
            return grid + "</w:tblGrid>";
        }

        // 按列号顺序的列宽
        protected string ApptblGrid(Dictionary<int, int> colWidth)
        {
            string grid = "<w:tblGrid>";
            // Columns come out in column-number order, not insertion order: {3:500, 1:900} gives
            // 900 and then 500. Missing numbers leave no gap column.
            foreach (int col in colWidth.Keys.OrderBy(c => c))
                grid += string.Format("<w:gridCol w:w=\"{0}\"/>", colWidth[col]);
            return grid + "</w:tblGrid>";
        }

        protected string GetAttribute(XmlNode node, string szAttr, string szDefaultValue = "")
        {
            try
            {
                // A node with no attribute collection, such as a text node, throws here and also
                // yields the default.
                XmlAttribute att = node.Attributes[szAttr];
                if (att == null)
                {
                    return szDefaultValue;
                }
                else if (att.Value == null)
                {
                    return szDefaultValue;
                }
                else
                {
                    return att.Value;
                }
            }
            catch (Exception)
            {
                return szDefaultValue;
            }
        }
        protected int GetAttributeI(XmlNode node, string szAttr, int nDefaultVlaue)
        {
            try
            {
                // A missing attribute becomes "" and fails to parse, as does text like "1.5", so
                // both give the default.
                return int.Parse(GetAttribute(node, szAttr));
            }
            catch (Exception)
            {
                return nDefaultVlaue;
            }
        }
        protected double GetAttributeD(XmlNode node, string szAttr, double dDefaultVlaue)
        {
            try
            {
                // double.Parse uses the current culture, so the accepted decimal separator follows
                // the machine's settings.
                return double.Parse(GetAttribute(node, szAttr));
            }
            catch (Exception)
            {
                return dDefaultVlaue;
            }
        }

        // 删除目录及其中所有内容
        public static void DeleteFolder(string dir)
        {
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        // 复制目录树
        public static void CopyDir(string srcPath, string aimPath)
        {
            // Files in aimPath with the same name are overwritten, and other files already there
            // are kept.
            Directory.CreateDirectory(aimPath);
            foreach (string file in Directory.GetFiles(srcPath))
                File.Copy(file, Path.Combine(aimPath, Path.GetFileName(file)), true);
            foreach (string dir in Directory.GetDirectories(srcPath))
                CopyDir(dir, Path.Combine(aimPath, Path.GetFileName(dir)));
        }

        // 用默认程序打开报表
        public static void OpenDocx(string file)
        {
            // The file opens in whatever program the shell associates with its extension.
            Process.Start(file);
        }

        // 用Word将docx另存为pdf
        public static bool WordToPDF(string docx, string pdf)
        {
            // Each call starts its own Word instance. On failure the message is shown in a dialog
            // and false is returned.
            Microsoft.Office.Interop.Word.Application word = null;
            Document doc = null;
            try
            {
                word = new Microsoft.Office.Interop.Word.Application();
                object file = docx;
                doc = word.Documents.Open(ref file);
                doc.ExportAsFixedFormat(pdf, WdExportFormat.wdExportFormatPDF);
                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return false;
            }
            finally
            {
                // 出错时也关闭文档并退出Word
                if (doc != null)
                    doc.Close();
                if (word != null)
                    word.Quit();
            }
        }
    }
}
