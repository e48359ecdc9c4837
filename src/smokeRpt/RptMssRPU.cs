/*
 * Builds a Word .docx report from a project XML file by unpacking a base document folder,
 * streaming XML fragments into word/document.xml and zipping the folder back into one file.
 * MakeDocx drives the run: InitValue loads fragments and lookup tables from template.xml, ReadPrj
 * loads the children of the MSS root, and each child is sent by element name to the text, table,
 * copy-table, page-break or picture writer, which all append to one shared FileStream. Pictures
 * are copied into word/media as they are met and recorded in _Pictures, and AppendRelationship
 * later writes those records into document.xml.rels. Picture handling therefore needs _docxDir set
 * first and must finish before the relationships are written. Most failures are shown in a message
 * box and turned into a false return rather than propagated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.IO.Compression;

namespace smokeRpt
{
    class RptMssRPU:RptBase
    {
        /// <summary>
        /// Template root; it ends in a backslash, so relative names such as _template\document.xml
        /// are appended to it directly.
        /// </summary>
        public string path = Application.StartupPath+"\\Template\\";
        public MSS_TYPE Type = MSS_TYPE.VERSION_FCU;
        /// <summary>
        /// Child elements of the MSS root, set by ReadPrj; MakeDocx walks them in document order,
        /// so their order is the order of content in the report.
        /// </summary>
        public XmlNodeList Items = null;
        /// <summary>
        /// Pictures copied for the current report, in order of appearance; the count at insertion
        /// time sets each picture's rId and index, and AppendRelationship writes one relationship
        /// per entry. InitValue clears it so numbering restarts for each report.
        /// </summary>
        List<XPicture> _Pictures = new List<XPicture>();
        /// <summary>
        /// Maps the integer align attribute to a Word justification value; only 0, 1 and 2 exist,
        /// so any other value throws KeyNotFoundException where it is looked up.
        /// </summary>
        Dictionary<int, string> aligns = new Dictionary<int, string>();
        /// <summary>
        /// Values are paragraph fragments from template.xml, so several keys can share one fragment
        /// (TEXT and TABLE TITLE1 both use the text fragment); the empty key selects the main title
        /// fragment.
        /// </summary>
        Dictionary<string, string> m_FontStyleMap = new Dictionary<string, string>();// Dictionary<szStyle, docxStyle>.
        /// <summary>
        /// Bounding box per picture type; AppendPicRelationship scales each image to fit inside it
        /// while keeping its aspect ratio.
        /// </summary>
        Dictionary<PIC_TYPE, XPicSize> _PicSizes = new Dictionary<PIC_TYPE, XPicSize>();
        /// <summary>
        /// Total width shared out among table columns; in fixed layout the results are written as
        /// dxa widths. The 8690 here is replaced by PAGE_WIDTH when InitValue runs.
        /// </summary>
        double _PageWidth = 8690;
        #region Template文件.
        /// <summary>
        /// Raw XML fragments cut from template.xml by InitValue; they stay empty until it has run,
        /// and most are later passed to GetTemplate together with key/value pairs.
        /// </summary>
        string _MAIN_TITLE = string.Empty;
        string _TITLE1 = string.Empty;
        string _TITLE2 = string.Empty;
        string _TITLE3 = string.Empty;
        string _TEXT = string.Empty;
        string _FOOT = string.Empty;
        string _TC = string.Empty;
        string _TR = string.Empty;
        string _tblPr = string.Empty;
        string _COPY_TABLE_HEAD = string.Empty;
        string _COPY_TABLE_CELL_4 = string.Empty;
        string _COPY_TABLE_CELL_4_Background = string.Empty;
        string _PROJECT_SCHEDULE_1 = string.Empty;
        string _PROJECT_SCHEDULE_2 = string.Empty;
        string _Pic_Relationship = string.Empty;
        string _CELL_PIC = string.Empty;
        string _picture = string.Empty;
        #endregion
        //Init values from template.
        private bool InitValue()
        {
            // Rebuilds every template-derived value from scratch; the four collections are cleared
            // first because Add throws on a key already present, which would otherwise happen on a
            // second MakeDocx call on the same instance. Returns false after a message when
            // template.xml is missing or any read or parse fails.
            try
            {
                _Pictures.Clear();
                aligns.Clear();
                m_FontStyleMap.Clear();
                _PicSizes.Clear();
                string szXMLTemplate = path + "\\_template\\template.xml";
                if (!File.Exists(szXMLTemplate))
                {
                    MessageBox.Show("缺少文件：" + szXMLTemplate);
                    return false;
                }
                string szAll = File.ReadAllText(szXMLTemplate);
                // PAGE_WIDTH must parse as a number; a value that does not parse throws
                // FormatException and makes InitValue fail.
                _PageWidth = double.Parse(XMID(szAll, "PAGE_WIDTH"));
                _MAIN_TITLE = XMID(szAll, "MAIN_TITLE");
                _TITLE1 = XMID(szAll, "TITLE1");
                _TITLE2 = XMID(szAll, "TITLE2");
                _TITLE3 = XMID(szAll, "TITLE3");
                _TEXT = XMID(szAll, "TEXT");
                _FOOT = XMID(szAll, "FOOT");
                _TC = XMID(szAll, "tc");
                _TR = XMID(szAll, "tr");
                _tblPr = XMID(szAll, "tblPr");
                _NEW_PAGE = XMID(szAll, "NEW_PAGE");

                _COPY_TABLE_HEAD = XMID(szAll, "COPY_TABLE_HEAD");
                _COPY_TABLE_CELL_4 = XMID(szAll, "COPY_TABLE_CELL_4");
                _COPY_TABLE_CELL_4_Background = XMID(szAll, "COPY_TABLE_CELL_4_Background");
                _PROJECT_SCHEDULE_1 = XMID(szAll, "PROJECT_SCHEDULE_1");
                _PROJECT_SCHEDULE_2 = XMID(szAll, "PROJECT_SCHEDULE_2");
                _Pic_Relationship = XMID(szAll, "Pic_Relationship");
                _CELL_PIC = XMID(szAll, "CELL_PIC");
                _picture = XMID(szAll, "picture");

                aligns.Add(0, "left");
                aligns.Add(1, "center");
                aligns.Add(2, "right");

                // Keys are the exact szStyle strings used in the project XML, including the comma
                // and the space; a style string not listed here is rejected by PrintToWordString
                // and breaks table cell parsing.
                m_FontStyleMap.Add("正文,TEXT", _TEXT);
                m_FontStyleMap.Add("标题 1,TITLE 1", _TITLE1);
                m_FontStyleMap.Add("标题 2,TITLE 2", _TITLE2);
                m_FontStyleMap.Add("标题 3,TITLE 3", _TITLE3);
                m_FontStyleMap.Add("TABLE TITLE1", _TEXT);
                m_FontStyleMap.Add("", _MAIN_TITLE);

                // Box sizes are in the same units as the cx and cy values written into the picture
                // fragments.
                _PicSizes.Add(PIC_TYPE.CTL_PIC, new XPicSize(628650,495300));
                _PicSizes.Add(PIC_TYPE.DIMENSIONS_PIC, new XPicSize(5057825, 3852700));
                _PicSizes.Add(PIC_TYPE.WIRING_PIC, new XPicSize(6953840, 4592939));
                _PicSizes.Add(PIC_TYPE.STAITC_PIC, new XPicSize(4000000, 2200000));
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Loads the project file into Prjxml and keeps the children of its MSS root; a file
        /// without that root makes SelectSingleNode return null, the ChildNodes access throws, and
        /// the method reports it and returns false.
        /// </summary>
        private bool ReadPrj(string prjpath)
        {
            try
            {
                Prjxml.Load(prjpath);
                Items = Prjxml.SelectSingleNode("/MSS").ChildNodes;
                
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Writes the whole report and returns true on success; an empty rptPath puts it at
        /// _rpt.docx under the template root. Any existing report at rptPath is deleted before the
        /// templates load, so a failed run leaves no old report behind.
        /// </summary>
        public bool MakeDocx(string prjpath,string rptPath="")
        {
            if(File.Exists(rptPath))
                File.Delete(rptPath);
            // Short-circuit order matters: ReadPrj runs only if InitValue succeeded, and the
            // progress form is not shown on either failure.
            if (!InitValue() || !ReadPrj(prjpath))
            {
                return false;
            }
            m_ProgressForm.Show();
            try
            {
                _docxPath = rptPath;
                if (rptPath == string.Empty)
                {
                    _docxPath = path + "\\_rpt.docx";
                }
                //word解压缩后存放的文件夹，document.xml等资源皆在此
                _docxDir = Path.GetDirectoryName(_docxPath) + "\\" + Path.GetFileNameWithoutExtension(_docxPath);
                // The working folder sits next to the output and takes its base name, for example
                // C:\out\a.docx unpacks to C:\out\a; a leftover folder from an earlier run is
                // removed so stale parts are not zipped in.
                if (Directory.Exists(_docxDir))
                    DeleteFolder(_docxDir);//删除当前目录以及子目录
                CopyDir(path + "\\_rpt_base", _docxDir);//复制Word文件夹

                string szDocPath = _docxDir + "\\word\\document.xml";//document.xml为Word的主体
                // Overwrites the base document.xml with the template's opening part; body
                // fragments and the closing tail are appended below, so this template must stop
                // where body content begins.
                File.Copy(path + "_template\\document.xml", szDocPath, true);

                m_ProgressForm.AddOneSteep("Collecting data");
                // File.OpenWrite does not truncate, and the position is moved to the end, so every
                // write appends after the copied template head.
                using (FileStream stream = File.OpenWrite(szDocPath))
                {
                    stream.Position = stream.Length;
                    // One progress step per element, including elements whose names match no case
                    // and are skipped.
                    m_ProgressForm.InitMaxValue(Items.Count);
                    foreach (XmlNode node in Items)
                    {
                        // The element name selects the writer; AddTable and AddTable2 share one
                        // path, and unlisted names produce no output.
                        switch (node.Name)
                        {
                            case "PrintToWordString":
                                PrintToWordString(node, stream);
                                break;
                            case "AddTable":
                            case "AddTable2":
                                AddTable(node, stream);
                                break;
                            case "InsertBreakPage":
                                AppendNewPage(node, stream);
                                break;
                            case "CopyTable":
                                CopyTable(node, stream);
                                break;
                            case "PrintPic":
                                PrintPic(node, stream);
                                break;
                        }
                        m_ProgressForm.AddOneSteep("");
                    }

                    // The closing tail is chosen by m_bPageRotate as it stands after all elements
                    // have been written.
                    if (!m_bPageRotate)
                    {
                        AppendString(stream, _NEW_PAGE_H_Z_TAIL);
                    }
                    else
                    {
                        AppendString(stream, _NEW_PAGE_Z_H_TAIL);
                    }
                    AppendString(stream, _FOOT);
                    m_ProgressForm.AddOneSteep("");
                    stream.Flush();
                    // The stream is closed before AppendRelationship and zipping so document.xml
                    // is complete on disk; the later dispose from the using block then does
                    // nothing.
                    stream.Dispose();
                    AppendRelationship();//加载_template/document.xml.rels
                }
                m_ProgressForm.AddOneSteep("Synthetic report");
                // Packs the working folder into the .docx and then deletes the folder, so only the
                // zipped report remains on success.
                FileAsssit.ZipFile(_docxDir, _docxPath);
                m_ProgressForm.AddOneSteep("");
                if (Directory.Exists(_docxDir))
                    DeleteFolder(_docxDir);
                m_ProgressForm.Finish();
                return true;
            }
            catch (Exception ex)
            {
                // On failure the working folder is left in place, and the progress form is closed
                // before the message appears.
                m_ProgressForm.Finish();
                MessageBox.Show(ex.Message);
                return false;
            }
        }
        private void AppendRelationship()
        {
            try
            {
                // The relationships part is replaced only when pictures were added; otherwise the
                // base folder's document.xml.rels stays as copied.
                if (_Pictures.Count > 0)
                {
                    string szRFile = _docxDir + "\\word\\_rels\\document.xml.rels";
                    // The template copy is appended to and then closed with </Relationships> after
                    // the picture entries, so it must end just before that closing tag.
                    File.Copy(path + "_template\\document.xml.rels", szRFile, true);
                    using (FileStream stream = File.OpenWrite(szRFile))
                    {
                        stream.Position = stream.Length;
                        foreach (var pic in _Pictures)
                        {
                            Dictionary<string, string> kw = new Dictionary<string, string>();
                            // PIC_ID must equal the rId written into the picture fragment, and
                            // PIC_NAME is the file name given in word/media, for example
                            // image2.png for the first picture.
                            kw.Add("PIC_ID", pic.rId);
                            kw.Add("PIC_NAME",Path.GetFileName(pic.imagePath));  // rId22.png
                            AppendString(stream, GetTemplate(_Pic_Relationship, kw));
                        }
                        AppendString(stream, "</Relationships>");
                        stream.Flush();
                        stream.Dispose();
                    }
                }
            }
            catch (Exception)
            {
                // 关系写不全时document.xml引用的图片无效，由MakeDocx报告失败
                throw;
            }
        }

        //打印文本内容，数据源于<PrintToWordString>节点.
        bool PrintToWordString(XmlNode node,FileStream stream)
        {
            try
            {
                // Defaults to normal text when szStyle is absent; the lookup below needs the exact
                // key string.
                string style = GetAttribute(node, "szStyle", "正文,TEXT");//"标题 1,TITLE 1"
                // Line feeds are stripped rather than turned into breaks, so multi-line text is
                // joined into a single line.
                string szText = GetAttribute(node, "szText", "").Replace("\n",string.Empty);
                if (!m_FontStyleMap.ContainsKey(style))
                {
                    MessageBox.Show("no font style:" + style);
                    return false;
                }
                PrintToWordString(stream, szText, m_FontStyleMap[style]);//把<PrintToWordString>节点的数据转为f文件流
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Builds the cell grid and column widths for a table element. cells is keyed by 1-based
        /// row, then column; widths come from SetTabColumnWidth children in proportion to their
        /// sum, or from an even split when there are none. Any exception ends the method with a
        /// message, leaving cells and colWidth filled only as far as it got.
        /// </summary>
        void GetTableCells(XmlNode tableNode, int nCol, int nRow, ref Dictionary<int, Dictionary<int, XCell>> cells,out Dictionary<int,int> colWidth)
        {
            colWidth = new Dictionary<int, int>();
            try
            {
                double totalWidth = 0;
                Dictionary<int, double> list = new Dictionary<int, double>();
                XmlNodeList nodes = tableNode.ChildNodes;
                foreach (XmlNode node in nodes)
                {
                    // Widths are relative weights, not absolute sizes; their total scales them to
                    // _PageWidth below. A repeated nCol throws on Add.
                    if(node.Name == "SetTabColumnWidth")
                    {
                        double nWidth = GetAttributeD(node, "width", 0);
                        int nIdx = GetAttributeI(node, "nCol", 0);
                        totalWidth += nWidth;
                        list.Add(nIdx, nWidth);
                    }
                    // The first element for a given row and column wins; a later duplicate only
                    // produces a message.
                    if (node.Name == "PrintToTableText"||node.Name == "PrintToTablePic")
                    {
                        int r = GetAttributeI(node, "nRow", 0);
                        int c = GetAttributeI(node, "nCol", 0);
                        Dictionary<int, XCell> _r = null;
                        if (!cells.ContainsKey(r))
                        {
                            _r = new Dictionary<int, XCell>();
                            cells.Add(r, _r);
                        }
                        _r = cells[r];

                        if (!_r.ContainsKey(c))
                        {
                            XCell _c = new XCell(r, c);
                            int nAlign = GetAttributeI(node, "align", 0);
                            // An align outside 0..2 throws here and aborts the whole table parse
                            // through the catch below.
                            _c.align = aligns[nAlign];

                            if(node.Name == "PrintToTableText")
                            {
                                _c.bold = GetAttributeI(node, "Bold", 0) == 1;
                                _c.text = GetAttribute(node, "strText", "");
                                // An szStyle missing from m_FontStyleMap throws
                                // KeyNotFoundException and ends the parse the same way.
                                _c.fontstyle = m_FontStyleMap[GetAttribute(node, "szStyle", "正文,TEXT")];
                            }
                            else
                            {
                                // Picture cells copy the image now; a missing file gives null, and
                                // the cell is then rendered as an empty text cell.
                                _c.pic = AppendPicRelationship(node);
                            }
                            _r.Add(c, _c);
                        }
                        else
                            MessageBox.Show(string.Format("表格设置信息重复 row={0} col={1}", r, c));
                    }
                }

                // Fills every position in 1..nRow by 1..nCol that had no content with an empty
                // normal-text cell, so AddTable can index each row. With nRow or nCol zero, as
                // CopyTable passes, nothing is added and only explicitly given cells exist.
                for (int r = 1; r <= nRow; r++)
                {
                    Dictionary<int, XCell> _r = null;
                    if (!cells.ContainsKey(r))
                    {
                        _r = new Dictionary<int, XCell>();
                        cells.Add(r, _r);
                    }
                    _r = cells[r];
                    for (int c = 1; c <= nCol; c++)
                    {
                        if (!_r.ContainsKey(c))
                        {
                            XCell _c = new XCell(r, c);
                            _c.fontstyle = _TEXT;
                            _r.Add(c, _c);
                        }
                    }
                }

                // Merges run after the grid is complete so they can reach empty cells. Each row in
                // the range gets a vertical merge mark on its first column, restart on the top row
                // and continue below, and a horizontal span removes the following cells of that
                // row. Example: nCol1=2, nCol2=3, nRow1=1, nRow2=2 marks (1,2) restart and (2,2)
                // continue, each spanning 2 columns, and removes (1,3) and (2,3).
                foreach (XmlNode node in nodes)
                {
                    if (node.Name == "MergeCell")
                    {
                        int nCol1 = GetAttributeI(node, "nCol1", 0);
                        int nCol2 = GetAttributeI(node, "nCol2", 0);
                        int nRow1 = GetAttributeI(node, "nRow1", 0);
                        int nRow2 = GetAttributeI(node, "nRow2", 0);
                        // A one-cell range is not a merge and is ignored.
                        if (nCol2 == nCol1 && nRow2 == nRow1)
                            continue;
                        for (int r = nRow1; r <= nRow2; r++)
                        {
                            int c = nCol1;
                            cells[r][c].merge = r == nRow1 ? "<w:vMerge w:val=\"restart\"/>" : "<w:vMerge/>";
                            if (nCol2 > nCol1)
                            {
                                cells[r][c].spanCols = nCol2 - nCol1+1;
                                for (c = nCol1+1; c <= nCol2; c++)
                                    cells[r].Remove(c);
                            }
                        }
                    }
                }
                // Example with _PageWidth 8690 and weights 1, 2 and 2: the total of 5 gives 1738,
                // 3476 and 3476, each truncated to an integer.
                if (list.Count()>0)
                {
                    foreach (int n in list.Keys)
                    {
                        double wth = list[n];
                        int w = (int)(_PageWidth * (wth / totalWidth));
                        colWidth.Add(n, w);
                    }

                }
                else
                {
                    // The even split truncates, for example 8690 over 3 columns gives 2896 each,
                    // so the sum can fall a few units short of the page width.
                    for (int n = 1; n <= nCol; n++)
                    {
                        colWidth.Add(n, (int)(_PageWidth / nCol));
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }
        }
        /// <summary>
        /// Renders a table element into one w:tbl string and appends it in a single write, so a
        /// failure while building leaves no partial table in document.xml.
        /// </summary>
        bool AddTable(XmlNode tableNode, FileStream stream)
        {
            try
            {
                string szTable = "";
                string tableName = GetAttribute(tableNode, "tableName", "");
                int nCol = GetAttributeI(tableNode, "nCol", 0);
                int nRow = GetAttributeI(tableNode, "nRow", 0);

                // An AutoFit child switches cell widths to auto and drops the fixed layout tag;
                // otherwise widths are fixed dxa values from colWidth.
                XmlNode autofix = tableNode.SelectSingleNode("AutoFit");
                string w = autofix != null ? "auto" : "dxa";
                string autofixtag = autofix == null ? "<w:tblLayout w:type=\"fixed\"/>" : "";

                Dictionary<int, Dictionary<int, XCell>> cells = new Dictionary<int, Dictionary<int, XCell>>();

                Dictionary<int, int> colWidth = null;
                GetTableCells(tableNode, nCol, nRow, ref cells, out colWidth);//取到colWidth得知道每一列的宽度content

                string lines = string.Empty;

                // These two table names get a full grid of borders; every other table gets only
                // top and bottom rules.
                if (tableName == "SCHEDULE OF PACKAGED 1" || tableName == "SCHEDULE OF PACKAGED 2")
                {
                    lines += "<w:top w:val=\"single\" w:sz=\"4\" w:space=\"0\" w:color=\"auto\"/>";
                    lines += "<w:left w:val=\"single\" w:sz=\"4\" w:space=\"0\" w:color=\"auto\"/>";
                    lines += "<w:bottom w:val=\"single\" w:sz=\"4\" w:space=\"0\" w:color=\"auto\"/>";
                    lines += "<w:right w:val=\"single\" w:sz=\"4\" w:space=\"0\" w:color=\"auto\"/>";
                    lines += "<w:insideH w:val=\"single\" w:sz=\"4\" w:space=\"0\" w:color=\"auto\"/>";
                    lines += "<w:insideV w:val=\"single\" w:sz=\"4\" w:space=\"0\" w:color=\"auto\"/>";
                }
                else
                {
                    lines += "<w:top w:val=\"single\" w:sz=\"4\" w:space=\"0\" w:color=\"auto\"/>";
                    lines += "<w:bottom w:val=\"single\" w:sz=\"4\" w:space=\"0\" w:color=\"auto\"/>";
                }

                Dictionary<string, string> kw = new Dictionary<string, string>();
                kw.Add("autofix", autofixtag);
                kw.Add("lines", lines);
                szTable = "<w:tbl>" + GetTemplate(_tblPr, kw);
                szTable += ApptblGrid(colWidth);

                // Rows and columns are walked from 1; cells removed by a horizontal merge are
                // skipped, and colWidth must hold an entry for every remaining column or the
                // lookup throws and the table is dropped.
                for (int i = 1; i <= nRow; i++)
                {
                    szTable += _TR;

                    Dictionary<int, XCell> _r = cells[i];
                    for (int j = 1; j <= nCol; j++)
                    {
                        if (_r.ContainsKey(j))
                        {
                            XCell _c = _r[j];
                            string szCell = string.Empty;

                            SetCellValue(ref szCell, _c, colWidth[j], w);

                            szTable += szCell;
                        }
                    }
                    szTable += "</w:tr>";
                }
                szTable += "</w:tbl>";
                AppendString(stream, szTable);
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Produces one w:tc fragment: text cells use the tc template with width, alignment, bold,
        /// merge and span values, while picture cells use the picture-cell template and ignore the
        /// column width and merge marks.
        /// </summary>
        private void SetCellValue(ref string szCell,XCell cell,int width,string autofix)
        {
            if(cell.pic==null)
            {
                string szBold = cell.bold ? "<w:b/>" : string.Empty;

                Dictionary<string, string> kw = new Dictionary<string, string>();
                kw.Add("w", width.ToString());
                kw.Add("align", cell.align);
                kw.Add("blod", szBold);
                kw.Add("text", cell.text);
                kw.Add("autofix", autofix);
                kw.Add("merge", cell.merge);
                kw.Add("gridSpan", cell.gridSpan);
                szCell = GetTemplate(_TC, kw);
            }
            else
            {
                Dictionary<string, string> kw = new Dictionary<string, string>();
                kw.Add("id", cell.pic.idx.ToString());
                kw.Add("name", cell.pic.name);// "Picture 1"
                kw.Add("descr", cell.pic.descr);
                kw.Add("cx", cell.pic.cx.ToString());
                kw.Add("cy", cell.pic.cy.ToString());
                kw.Add("rId", cell.pic.rId);
                kw.Add("align", cell.pic.align);
                szCell = GetTemplate(_CELL_PIC, kw);
            }
        }
        /// <summary>
        /// A row or column that does not exist yields an empty string instead of throwing, so
        /// copy-table templates tolerate sparse cells.
        /// </summary>
        private string GetCellValue(Dictionary<int, Dictionary<int, XCell>> cells,int r,int c)
        {
            try
            {
                return cells[r][c].text;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Fills C1 to C4 of a row template from the current row and advances row through ref, so
        /// successive calls walk down the table. The background template receives only C1. If
        /// filling fails, an empty string is returned and row is not advanced.
        /// </summary>
        private string GetCopyTableRowTemplate(Dictionary<int, Dictionary<int, XCell>> cells,ref int row, string template)
        {
            try
            {
                string szRet = template;
                Dictionary<string, string> kw = new Dictionary<string, string>();

                kw.Add(string.Format("C{0}", 1), GetCellValue(cells, row, 1));
                if (_COPY_TABLE_CELL_4_Background != template)
                {
                    kw.Add(string.Format("C{0}", 2), GetCellValue(cells, row, 2));
                    kw.Add(string.Format("C{0}", 3), GetCellValue(cells, row, 3));
                    kw.Add(string.Format("C{0}", 4), GetCellValue(cells, row, 4));
                }
                szRet = GetTemplate(template, kw);
                row++;
                return szRet;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Writes a fixed-shape table selected by nTableIndex, taking content from the element's
        /// cells. Indexes 1, 21, 3, 4, 5 and 6 build rows from the copy-table fragments; 7 and 10
        /// fill whole XML files through AppendXML; any other index writes nothing.
        /// </summary>
        void CopyTable(XmlNode tableNode, FileStream stream)
        {
            try
            {
                int nTableIndex = GetAttributeI(tableNode, "nTableIndex", 0);

                string szTable = string.Empty;

                Dictionary<string, string> kw = new Dictionary<string, string>();

                Dictionary<int, Dictionary<int, XCell>> cells = new Dictionary<int, Dictionary<int, XCell>>();
                Dictionary<int, int> colWidth = null;
                // Zero sizes mean only explicitly given cells are returned, with no padding and,
                // unless widths are given, no column widths.
                GetTableCells(tableNode, 0, 0, ref cells, out colWidth);

                kw.Clear(); 
                // kw maps each cell's key to its text and is used only by the AppendXML cases; two
                // cells with the same key make Add throw, and the table is skipped with a message.
                foreach (Dictionary<int, XCell> row in cells .Values)
                {
                    foreach (XCell cell in row .Values)
                    {
                        kw.Add(cell.key, cell.text);
                    }
                }
                
                // Row counts per index: 1 has three, 21 two, 3 five, 4 four, 5 seven, and 6
                // fifteen with background rows at 1, 4, 8 and 12. Each case starts from the head
                // fragment and closes the table itself.
                switch (nTableIndex)
                {
                    case 1:
                        szTable = _COPY_TABLE_HEAD;
                        int row = 1;
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4);
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4);
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4);
                        szTable += "</w:tbl>";
                        break;
                    case 21:
                        szTable = _COPY_TABLE_HEAD;
                        row = 1;
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4);
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4);
                        szTable += "</w:tbl>";
                        break;
                    case 3:
                        szTable = _COPY_TABLE_HEAD;
                        row = 1;
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4);
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4);
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4);
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4);
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4);
                        szTable += "</w:tbl>";
                        break;
                    case 4:
                        szTable = _COPY_TABLE_HEAD;
                        row = 1;
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4);
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4);
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4);
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4);
                        szTable += "</w:tbl>";
                        break;
                    case 5:
                        szTable = _COPY_TABLE_HEAD;
                        row = 1;
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4);
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4);
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4);
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4);
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4);
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4);
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4);
                        szTable += "</w:tbl>";
                        break;
                    case 6:
                        szTable = _COPY_TABLE_HEAD;
                        row = 1;
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4_Background);
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4);
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4);
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4_Background);
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4);
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4);
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4);
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4_Background);
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4);
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4);
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4);
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4_Background);
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4);
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4);
                        szTable += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_4);
                        szTable += "</w:tbl>";
                        break;
                    case 7:
                        // AppendXML writes straight to the stream, so szTable stays empty and the
                        // append after the switch adds nothing.
                        AppendXML(stream, path + "_template\\Electrical Data.xml", kw);
                        break;
                    case 10:
                        AppendXML(stream, path + "_template\\Electrical Data2.xml", kw);
                        break;
                }
                AppendString(stream, szTable);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Copies the image named by szFile into word/media, records it in _Pictures and returns
        /// its placement data, or null when the file is missing or reading fails. _docxDir must
        /// already be set and its word\media folder must exist, since File.Copy does not create
        /// folders.
        /// </summary>
        XPicture AppendPicRelationship(XmlNode node)
        {
            try
            {
                PIC_TYPE picType = (PIC_TYPE)GetAttributeI(node, "type", 0);
                string szFile = GetAttribute(node, "szFile", "");
                if (File.Exists(szFile))
                {
                    Bitmap bmp = new Bitmap(szFile);
                    float w = bmp.Width;
                    float h = bmp.Height;
                    bmp.Dispose();
                    // A type value with no entry in _PicSizes throws here, and the catch returns
                    // null.
                    int cx = _PicSizes[picType].cx;
                    int cy = _PicSizes[picType].cy;
                    int dispCX = cx, dispCY = cy;
                    // Fits the image in the box: scale to the box width, and if the height then
                    // overflows, scale to the box height instead; a zero width or height keeps the
                    // box size on that side. Example: an 800x600 image in the 5057825x3852700 box
                    // scales by 6322.28 to a height of 3793368, which fits, giving
                    // 5057825x3793368; a 400x400 image would overflow and becomes 3852700x3852700.
                    double zoomrate = 1f;
                    if (w > 0)
                        zoomrate = cx / w;
                    if (h > 0)
                    {
                        if (h * zoomrate > cy)
                        {
                            zoomrate = cy / h;
                            dispCX = (int)(w * zoomrate);
                        }
                        else
                            dispCY = (int)(h* zoomrate);
                    }
                    XPicture xp = new XPicture();
                    // Numbering comes from the count before this picture is added: the first gets
                    // rId30, index 2 and image2.png, the next rId31, index 3 and image3.png.
                    xp.rId = string.Format("rId{0}", (30+_Pictures.Count));
                    xp.idx = _Pictures.Count() + 2;
                    xp.filepath = szFile;
                    xp.imagePath = _docxDir + "\\word\\media\\image" + xp.idx.ToString()+".png";
                    // The copy gets a .png name whatever the source format, and overwrites any
                    // file already there.
                    File.Copy(szFile, xp.imagePath, true);
                    xp.name = "Picture "+xp.idx.ToString();
                    xp.descr = Path.GetFileNameWithoutExtension(szFile);
                    xp.cx =  dispCX;
                    xp.cy =  dispCY;
                    xp.align = aligns[GetAttributeI(node,"align",0)];
                    _Pictures.Add(xp);
                    return xp;
                }
                return null;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Appends a standalone picture paragraph; when the file is missing, nothing is written and
        /// no relationship is added.
        /// </summary>
        void PrintPic(XmlNode node, FileStream stream)
        {
            try
            {
                XPicture xp = AppendPicRelationship(node);
                if (xp != null)
                {
                    Dictionary<string, string> kw = new Dictionary<string, string>();
                    kw.Add("id", xp.idx.ToString());
                    kw.Add("name", xp.name);
                    kw.Add("descr", xp.descr);
                    kw.Add("cx", xp.cx.ToString());
                    kw.Add("cy", xp.cy.ToString());
                    kw.Add("rId", xp.rId);
                    kw.Add("align", xp.align);
                    AppendString(stream, _picture, kw);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
    /// <summary>  
    /// 参数类型，用于键值对  
    /// </summary>  
    class HParamerTable
    {
        /// <summary>  
        /// 参数ID  
        /// </summary>  
        public String idx = String.Empty;

        /// <summary>  
        /// 参数名  
        /// </summary>  
        public String key = String.Empty;

        /// <summary>  
        /// 参数内容  
        /// </summary>  
        public String value = String.Empty;

        /// <summary>  
        /// 参数值构造方法  
        /// </summary>  
        public HParamerTable()
        {

        }

        /// <summary>  
        /// 参数值构造方法  
        /// </summary>  
        /// <param name="i">编号</param>  
        /// <param name="k">键</param>  
        /// <param name="v">值</param>  
        public HParamerTable(String i, String k, String v)
        {
            // Stores the three strings as given; the parameterless constructor leaves all of them
            // empty.
            idx = i;
            key = k;
            value = v;
        }
    }
}
