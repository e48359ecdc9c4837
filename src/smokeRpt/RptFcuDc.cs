/*
 * Builds a Word .docx report from a project XML file by unpacking a base package into a temporary
 * folder, appending generated WordprocessingML to word\document.xml, and zipping the folder back
 * into the report file. InitValue first loads XML fragment templates, style and alignment maps and
 * default picture boxes from template.xml. ReadPrj then loads the project. MakeDocx walks the
 * children of the project's root element and sends each one to the paragraph, table, copy-table,
 * page-break or picture writer, all of which append to one shared FileStream. Pictures are
 * collected in _Pictures as they are written, so AppendRelationship must run after every node has
 * been handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using System.IO;
using System.Xml.Serialization;

namespace smokeRpt
{
    /// <summary>
    /// Report writer for the FCU variant; its state is reset by InitValue at the start of each
    /// MakeDocx call, so one instance can produce several reports in sequence.
    /// </summary>
    class RptFcudc: RptBase
    {
        /// <summary>
        /// Usable table width that AddTable and AddTable2 divide among columns; InitValue replaces
        /// this default with the PAGE_WIDTH value from template.xml.
        /// </summary>
        private double _PageWidth = 8690;
        /// <summary>
        /// Template root; it already ends with a backslash, so later paths built as path +
        /// "_template\\..." need no separator.
        /// </summary>
        public string path = Application.StartupPath + "\\Template\\";
        public MSS_TYPE Type = MSS_TYPE.VERSION_FCU;
        public XmlNodeList Projects = null;    // XML表头
        public XmlNodeList Items = null;    // xml内容
        /// <summary>
        /// Pictures written so far, in order; their position in this list sets each picture's rId,
        /// drawing id and media file name, and AppendRelationship emits one relationship per entry.
        /// </summary>
        private List<XPicture> _Pictures = new List<XPicture>();

        /// <summary>
        /// Maps the numeric "align" attribute (0, 1, 2) to the alignment word placed in cell and
        /// picture templates; any other number raises KeyNotFoundException at lookup.
        /// </summary>
        private Dictionary<int, string> aligns = new Dictionary<int, string>();

        /// <summary>
        /// Maps the szStyle attribute values used in the project XML to paragraph templates; the
        /// empty-string key selects the main title template.
        /// </summary>
        private Dictionary<string, string> m_FontStyleMap = new Dictionary<string, string>();


        /// <summary>
        /// Default bounding box per picture type; AppendPicRelationship scales each image to fit
        /// inside the box for its type.
        /// </summary>
        private Dictionary<PIC_TYPE, XPicSize> _PicSizes = new Dictionary<PIC_TYPE, XPicSize>();
        private string _MAIN_TITLE = string.Empty;  // 首页标题
        private string _TITLE1 = string.Empty;      // 标题1结构
        private string _TITLE2 = string.Empty;      // 标题2结构
        private string _TITLE3 = string.Empty;      // 标题3结构
        private string _TITLE4 = string.Empty;      // 标题4结构
        private string _TITLE5 = string.Empty;      // 标题5结构
        private string _TEXT = string.Empty;        // 正文
        private string _SIZE4 = string.Empty;       // 小4
        private string _SIZE5 = string.Empty;       // 小5
        private string _DISCLAIMER = string.Empty;  // 注释
        private string _TABLE_TITLE1 = string.Empty;// 表格标题
        private string _FOOT = string.Empty;        // 文档尾
        private string _TC = string.Empty;          // 表格单元格
        private string _TR = string.Empty;          // 表格行
        private string _tblPr = string.Empty;       // 表格属性
        private string _COPY_TABLE_HEAD = string.Empty;     // 复制表头部分
        private string _COPY_TABLE_CELL_6_1_B = string.Empty;     // 复制表模板1 加粗 横向啊合并
        private string _COPY_TABLE_CELL_6_2_B = string.Empty;     // 复制表模板1 加粗  
        private string _COPY_TABLE_CELL_6_1 = string.Empty;       // 复制表模板1 
        private string _COPY_TABLE_CELL_6_4 = string.Empty;     // 复制表模板2 
        private string _COPY_TABLE_CELL_6_6 = string.Empty;     // 复制表模板3
        private string _COPY_TABLE_CELL_6_3_1 = string.Empty;     // 复制表模板3 横向合并4列            
        private string _COPY_TABLE_CELL_6_2_3 = string.Empty;     // 复制表模板3 横向合并3列
        private string _COPY_TABLE_CELL_6_3 = string.Empty;       // 复制表模板3 普通6列

        private string _Pic_Relationship = string.Empty;    // 图片的关系
        private string _Wiring_diagram_pic = string.Empty;    // 图片模板


        private string _CELL_PIC = string.Empty;              // 嵌套图片

        // 设置初始值
        private bool InitValue()
        {
            // Any failure here, including a PAGE_WIDTH that double.Parse rejects, shows the
            // message and returns false, which makes MakeDocx stop before it touches the output.
            try
            {
                // The collections are cleared first because the Add calls below throw on duplicate
                // keys, so a second MakeDocx call on the same instance would otherwise fail.
                _Pictures.Clear();
                aligns.Clear();
                m_FontStyleMap.Clear();
                _PicSizes.Clear();

                // 读取文档结构体
                // path + templateXmlpath 文档结构模板XML
                String templatepath = path + "\\_template\\template.xml";
                // A missing template file ends the run with a message and no report; MakeDocx
                // checks this result before it reads the project.
                if (!File.Exists(templatepath))
                {
                    MessageBox.Show("缺少文件：" + templatepath);
                    return false;
                }
                // Each XMID call takes the fragment stored under one tag name; the fragments are
                // kept as raw strings and later filled through GetTemplate or appended unchanged.
                String xml = File.ReadAllText(templatepath);
                // 开始解析
                _PageWidth = double.Parse(XMID(xml, "PAGE_WIDTH"));
                _MAIN_TITLE = XMID(xml, "MAIN_TITLE");
                _TITLE1 = XMID(xml, "TITLE1");
                _TITLE2 = XMID(xml, "TITLE2");
                _TITLE3 = XMID(xml, "TITLE3");
                _TITLE4 = XMID(xml, "TITLE4");
                _TITLE5 = XMID(xml, "TITLE5");
                _TEXT = XMID(xml, "TEXT");
                _SIZE4 = XMID(xml, "SIZE4");
                _SIZE5 = XMID(xml, "SIZE5");
                _DISCLAIMER = XMID(xml, "DISCLAIMER");
                _TABLE_TITLE1 = XMID(xml, "TABLE_TITLE1");
                _FOOT = XMID(xml, "FOOT");
                _TC = XMID(xml, "tc");
                _TR = XMID(xml, "tr");
                _tblPr = XMID(xml, "tblPr");

                _NEW_PAGE = XMID(xml, "NEW_PAGE");
                _NEW_PAGE_Z_H = XMID(xml, "NEW_PAGE_Z_H");
                _NEW_PAGE_Z_H_TAIL = XMID(xml, "NEW_PAGE_Z_H_TAIL");
                _NEW_PAGE_H_Z = XMID(xml, "NEW_PAGE_H_Z");
                _NEW_PAGE_H_Z_TAIL = XMID(xml, "NEW_PAGE_H_Z_TAIL");

                _COPY_TABLE_HEAD = XMID(xml, "COPY_TABLE_HEAD");
                _COPY_TABLE_CELL_6_1_B = XMID(xml, "COPY_TABLE_CELL_6_1_B");
                _COPY_TABLE_CELL_6_2_B = XMID(xml, "COPY_TABLE_CELL_6_2_B");
                _COPY_TABLE_CELL_6_1 = XMID(xml, "COPY_TABLE_CELL_6_1");
                _COPY_TABLE_CELL_6_4 = XMID(xml, "COPY_TABLE_CELL_6_4");
                _COPY_TABLE_CELL_6_6 = XMID(xml, "COPY_TABLE_CELL_6_6");

                _COPY_TABLE_CELL_6_3_1 = XMID(xml, "COPY_TABLE_CELL_6_3_1");
                _COPY_TABLE_CELL_6_3 = XMID(xml, "COPY_TABLE_CELL_6_3");
                _COPY_TABLE_CELL_6_2_3 = XMID(xml, "COPY_TABLE_CELL_6_2_3");

                _Pic_Relationship = XMID(xml, "Pic_Relationship");
                _Wiring_diagram_pic = XMID(xml, "Wiring_diagram_pic");

                _CELL_PIC = XMID(xml, "CELL_PIC");
                

                // Index order matters: the project XML stores alignment as 0, 1 or 2 and relies on
                // this mapping.
                aligns.Add(0, "left");
                aligns.Add(1, "center");
                aligns.Add(2, "right");

                // The keys are the exact szStyle strings that PrintToWordString and GetTableCells
                // look up; a style string not listed here is rejected with a "no font style"
                // message.
                m_FontStyleMap.Add("正文,TEXT", _TEXT);
                m_FontStyleMap.Add("标题 1,TITLE 1", _TITLE1);
                m_FontStyleMap.Add("标题 2,TITLE 2", _TITLE2);
                m_FontStyleMap.Add("标题 3,TITLE 3", _TITLE3);
                m_FontStyleMap.Add("Size4", _SIZE4);
                m_FontStyleMap.Add("TABLE TITLE1", _TABLE_TITLE1);
                m_FontStyleMap.Add("小五,Size 5", _SIZE5);
                m_FontStyleMap.Add("Disclaimer", _DISCLAIMER);
                m_FontStyleMap.Add("", _MAIN_TITLE);

                // 图片大小设置（ 参照图片类型的缺省大小 ）
                _PicSizes.Add(PIC_TYPE.CTL_PIC, new XPicSize(628650, 495300));
                _PicSizes.Add(PIC_TYPE.APPEARANCE_PIC, new XPicSize(2914650, 1552625));
                _PicSizes.Add(PIC_TYPE.DIMENSIONS_PIC, new XPicSize(5457825, 4552700));
                _PicSizes.Add(PIC_TYPE.WIRING_PIC, new XPicSize(6953840, 4592939));
                _PicSizes.Add(PIC_TYPE.STAITC_PIC, new XPicSize(4000000, 2200000));


                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Loads the project file into Prjxml; the node lists taken here stay valid only while
        /// Prjxml holds this document.
        /// </summary>
        private bool ReadPrj(string prjpath)
        {
            try
            {
                // Projects is cleared first so that a failed load does not leave the previous
                // project's header nodes in place.
                Projects = null;
                Prjxml.Load(prjpath);
                Projects = Prjxml.SelectNodes("/MSS/Project");

                // Items holds every child of the root, Project nodes included; MakeDocx's switch
                // has no case for them, so they only advance the progress bar. A file without an
                // /MSS root makes SelectSingleNode return null, and the resulting exception
                // returns false.
                Items = Prjxml.SelectSingleNode("/MSS").ChildNodes;
                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Produces the report at rptPath, or at path\_rpt.docx when rptPath is empty, and returns
        /// false after showing a message on any failure. The steps run in a fixed order: load
        /// templates, load the project, unpack the base package, append body XML, write
        /// relationships, zip, then delete the temporary folder.
        /// </summary>
        public bool MakeDocx(string prjpath, string rptPath = "")
        {
            // 删除已存在的报告
            if (File.Exists(rptPath))
                File.Delete(rptPath);

            // 读取头
            if (!InitValue())
                return false;

            // 读取工程文件
            if (!ReadPrj(prjpath))
                return false;


            // 显示进度界面
            m_ProgressForm.Show();

            // From here on every failure closes the progress form before it shows the message, so
            // the form is never left open.
            try
            {
                _docxPath = rptPath;
                if (rptPath == string.Empty)
                {
                    _docxPath = path + "\\_rpt.docx";
                }
                // The working folder sits next to the report and carries its base name, for
                // example C:\out\rep.docx unpacks into C:\out\rep. A leftover folder of that name
                // is removed first so that no stale parts get zipped into the new file.
                _docxDir = Path.GetDirectoryName(_docxPath) + "\\" + Path.GetFileNameWithoutExtension(_docxPath);
                if (Directory.Exists(_docxDir))
                    RptBase.DeleteFolder(_docxDir);

                // 解压缩docx
                if (File.Exists(path + "\\_rpt.docx"))
                    FileAsssit.UnZipFile(path + "\\_rpt.docx", _docxDir);
                else
                    RptBase.CopyDir(path + "\\_rpt_base", _docxDir);

                // document.xml 路径
                String documentxmlpath = _docxDir + "\\word\\document.xml";

                // 拷贝一个document 模板过去
                File.Copy(path + "_template\\document.xml", documentxmlpath, true);

                // The template document.xml has just replaced the one from the base package, so
                // every node written below lands after that template's opening markup.
                m_ProgressForm.AddOneSteep("Collecting data");


                // 写入到同名文件中
                FileStream stream = System.IO.File.OpenWrite(documentxmlpath);
                try
                {
                    // Writing starts at the end of the copied template; OpenWrite does not
                    // truncate, and without this seek the generated XML would overwrite the
                    // template from its first byte.
                    stream.Position = stream.Length;

                    // One progress step per item keeps the bar in line with the loop below,
                    // whatever the node type.
                    m_ProgressForm.InitMaxValue(Items.Count);

                    foreach (XmlNode node in Items)
                    {
                        // Node names are matched exactly; unknown names write nothing. Each writer
                        // catches its own exceptions, so one bad node shows a message and the loop
                        // continues with the next.
                        switch (node.Name)
                        {
                            // 打印字符串
                            case "PrintToWordString":
                                PrintToWordString(node, stream);
                                break;
                            // 创建表格
                            case "AddTable":
                                AddTable(node, stream);
                                break;
                            // 创建表格2
                            case "AddTable2":
                                AddTable2(node, stream);
                                break;
                            // 插入分页符
                            case "InsertBreakPage":
                                AppendNewPage(node, stream);
                                break;
                            // 复制表格
                            case "CopyTable":
                                CopyTable(node, stream);
                                break;
                            // 插入图片
                            case "PrintPic":
                                PrintPic(node, stream);
                                break;
                        }

                        m_ProgressForm.AddOneSteep(string.Empty);
                    }

                    // 添加结束语
                    if (!m_bPageRotate)
                        AppendString(stream, _NEW_PAGE_H_Z_TAIL);
                    else
                        AppendString(stream, _NEW_PAGE_Z_H_TAIL);

                    // The footer fragment comes last and is meant to close the body and document
                    // elements that the template document.xml opened.
                    AppendString(stream, _FOOT);

                    m_ProgressForm.AddOneSteep(string.Empty);
                    stream.Flush();
                    stream.Dispose();

                    // Relationships are written only after document.xml is closed, because the
                    // picture list is complete only once every node, including table cells holding
                    // pictures, has been processed.
                    AppendRelationship();

                }
                finally
                {
                    if (stream != null)
                        stream.Dispose();
                }


                // The document stream is closed by now, so the zip step reads a finished
                // document.xml.
                m_ProgressForm.AddOneSteep("Synthetic report");

                // 压缩生成的docx 替代原始的docx
                FileAsssit.ZipFile(_docxDir, _docxPath);

                m_ProgressForm.AddOneSteep(string.Empty);

                // 删除临时文件
                if (Directory.Exists(_docxDir))
                    RptBase.DeleteFolder(_docxDir);

                m_ProgressForm.Finish();
                return true;
            }
            catch (Exception e)
            {
                m_ProgressForm.Finish();
                MessageBox.Show(e.Message);
                return false;
            }
        }


        /// <summary>
        /// Writes word\_rels\document.xml.rels from its template plus one relationship per
        /// collected picture, appending after the copied template text in the same way MakeDocx
        /// does. With no pictures the base package's relationship file is left unchanged.
        /// </summary>
        private void AppendRelationship()
        {
            try
            {
                if (_Pictures.Count > 0)
                {
                    String relationPath = _docxDir + "\\word\\_rels\\document.xml.rels";
                    // 拷贝一个关系模板过去
                    File.Copy(path + "_template\\document.xml.rels", relationPath, true);


                    // 写入到同名文件中
                    FileStream stream = System.IO.File.OpenWrite(relationPath);
                    try
                    {
                        // The relationship template is expected to stop just before its closing
                        // tag, which is added after the loop.
                        stream.Position = stream.Length;

                        foreach (XPicture pic in _Pictures)
                        {
                            // A fresh map per picture pairs the rId used in document.xml with the
                            // media file name, for example rId30 with image2.png for the first
                            // picture.
                            Dictionary<String, String> map = new Dictionary<String, String>();
                            map.Add("PIC_ID", pic.rId);
                            map.Add("PIC_NAME", Path.GetFileName(pic.imagePath));

                            // 使用模板
                            AppendString(stream, GetTemplate(_Pic_Relationship, map));

                        }

                        AppendString(stream, "</Relationships>");

                        stream.Flush();
                        stream.Dispose();
                    }
                    finally
                    {
                        if (stream != null)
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


        // 插入一串字符串
        private bool PrintToWordString(XmlNode node, FileStream stream)
        {
            // Writes one paragraph; returns false on an unknown style or an exception, but
            // MakeDocx ignores the result and continues with the next node.
            try
            {
                bool bNewLine = GetAttributeI(node, "newline", 0) == 1;

                // A node without szStyle uses the body text style, whose key is the literal
                // "正文,TEXT" string registered in InitValue.
                String szStyle = GetAttribute(node, "szStyle", "正文,TEXT");
                String szText = GetAttribute(node, "szText", string.Empty);

                // 因为需要直接向段落中插入文字，段落标签是和文字在一起的，
                // 因此需要去掉端文字中的换行符
                szText = szText.Replace("\n", String.Empty);

                if (!m_FontStyleMap.ContainsKey(szStyle))
                {
                    MessageBox.Show("no font style:" + szStyle);
                    return false;
                }

                // Calls the stream-writing overload, which receives the paragraph template chosen
                // for this style.
                PrintToWordString(stream, szText, m_FontStyleMap[szStyle]);

                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return false;
            }
        }


        /// <summary>
        /// Fills cells with one XCell per PrintToTableText or PrintToTablePic child, keyed first by
        /// 1-based row and then by column, and then pads rows 1..nRow and columns 1..nCol with
        /// blank body-text cells. Children placed outside that range are kept but ignored by
        /// AddTable and AddTable2. Passing zero for both sizes, as CopyTable does, skips the
        /// padding.
        /// </summary>
        private void GetTableCells(XmlNode tableNode, int nCol, int nRow, ref Dictionary<int, Dictionary<int, XCell>> cells)
        {
            try
            {
                XmlNodeList xlist = tableNode.ChildNodes;
                foreach (XmlNode xNode in xlist)
                {
                    if (xNode.Name == "PrintToTableText" || xNode.Name == "PrintToTablePic")
                    {
                        // A missing nRow or nCol attribute reads as 0, which puts the cell in row
                        // or column 0, outside the range the table writers loop over.
                        int nr = GetAttributeI(xNode, "nRow", 0);
                        int nc = GetAttributeI(xNode, "nCol", 0);

                        Dictionary<int, XCell> rowDic = null;

                        // The row dictionary is created on first use and then always read back
                        // from cells, so both paths continue with the same object.
                        if (!cells.ContainsKey(nr))
                        {
                            rowDic = new Dictionary<int, XCell>();
                            cells.Add(nr, rowDic);
                        }
                        rowDic = cells[nr];
                        // The first definition of a row and column wins; a later duplicate shows a
                        // message and is dropped rather than replacing the cell.
                        if (!rowDic.ContainsKey(nc))
                        {
                            XCell cell = new XCell(nr, nc);
                            cell.align = aligns[GetAttributeI(xNode, "align", 0)];
                            if (xNode.Name == "PrintToTableText")
                            {
                                cell.bold = GetAttributeI(xNode, "Bold", 0) == 1;
                                cell.text = GetAttribute(xNode, "strText", string.Empty);
                                // An szStyle that is not in m_FontStyleMap throws here; the catch
                                // below shows the message and leaves cells only partly filled, so
                                // the table writer may then fail looking up a missing row.
                                cell.fontstyle = m_FontStyleMap[GetAttribute(xNode, "szStyle", "正文,TEXT")];
                            }
                            else
                            {
                                // A picture cell copies the image into the package and registers
                                // its relationship now, so the relationship exists even though the
                                // cell XML is built later; a missing image file yields null and
                                // the cell is rendered as text.
                                cell.pic = AppendPicRelationship(xNode);
                            }

                            rowDic.Add(nc, cell);
                        }
                        else
                        {
                            MessageBox.Show(String.Format("表格设置信息重复 row={0} col={1}", nr, nc));
                        }
                    }
                }

                // 补充空单元格
                for (int nr = 1; nr <= nRow; nr++)
                {
                    Dictionary<int, XCell> rowDic = null;

                    if (!cells.ContainsKey(nr))
                    {
                        rowDic = new Dictionary<int, XCell>();
                        cells.Add(nr, rowDic);
                    }
                    rowDic = cells[nr];

                    // 补充一行
                    for (int nc = 1; nc <= nCol; nc++)
                    {
                        if (!rowDic.ContainsKey(nc))
                        {
                            XCell cell = new XCell(nr, nc);
                            // Padding cells carry only the body style and no text, so they render
                            // as empty bordered cells.
                            cell.fontstyle = _TEXT;

                            rowDic.Add(nc, cell);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Writes a table of nRow by nCol cells with equal column widths across the page width,
        /// building the whole w:tbl string in memory and appending it in a single write.
        /// </summary>
        private bool AddTable(XmlNode tableNode, FileStream stream)
        {
            try
            {
                bool bBoldTitle = GetAttributeI(tableNode, "bBoldTitle", 0) == 1;

                // 表格的列数
                int nCol = GetAttributeI(tableNode, "nCol", 0);
                // 表格的行数
                int nRow = GetAttributeI(tableNode, "nRow", 0);

                XmlNode autoFitNode = tableNode.SelectSingleNode("AutoFit");

                // With an AutoFit child the cells take "auto" width and the fixed-layout element
                // is left out; without one, cells use explicit widths and the table is given a
                // fixed layout.
                string autofix = autoFitNode != null ? "auto" : "dxa";
                string autofixtag = autoFitNode != null ? "" : "<w:tblLayout w:type=\"fixed\"/>";


                String xml = "<w:tbl>" + GetTemplate(_tblPr, autofixtag, "@autofix@", string.Empty, "@lines@");

                // 单元格宽度
                int cellWidth = 0;

                // ApptblGrid returns the grid markup and sets cellWidth through the ref argument;
                // every cell in this table uses that one width.
                xml += ApptblGrid((int)_PageWidth, nCol, ref cellWidth);


                Dictionary<int, Dictionary<int, XCell>> cells = new Dictionary<int, Dictionary<int, XCell>>();
                GetTableCells(tableNode, nCol, nRow, ref cells);

                // Rows and columns are walked 1-based to match the keys GetTableCells produced;
                // padding guarantees each lookup here succeeds when GetTableCells finished
                // normally.
                for (int nR = 1; nR <= nRow; nR++)
                {
                    xml += _TR;

                    Dictionary<int, XCell> rowDic = cells[nR];
                    for (int nC = 1; nC <= nCol; nC++)
                    {
                        XCell cell = rowDic[nC];
                        String szCell = string.Empty;
                        SetCellValue(ref szCell, cell, cellWidth, autofix);

                        xml += szCell;

                    }
                    xml += "</w:tr>";
                }
                xml += "</w:tbl>";
                AppendString(stream, xml);

                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return false;
            }
        }

        // add Table for PrintObject
        private bool AddTable2(XmlNode tableNode, FileStream stream)
        {
            try
            {
                bool bBoldTitle = GetAttributeI(tableNode, "bBoldTitle", 0) == 1;

                // 表格的列数
                int nCol = GetAttributeI(tableNode, "nCol", 0);
                // 表格的行数
                int nRow = GetAttributeI(tableNode, "nRow", 0);

                XmlNode autoFitNode = tableNode.SelectSingleNode("AutoFit");
                String tlbAlign = GetAttribute(tableNode, "align", string.Empty);


                // Width is a percentage; 0 or a missing value means the full page width. For
                // example a width of 50 with the default 8690 page gives 4345.
                double tblWidth = GetAttributeD(tableNode, "width", 0);

                double tableWidth = _PageWidth;
                if (tblWidth > 0)
                    tableWidth = _PageWidth * tblWidth * 0.01;

                string autofix = autoFitNode != null ? "auto" : "dxa";
                string autofixtag = autoFitNode != null ? "" : "<w:tblLayout w:type=\"fixed\"/>";

                Dictionary<int, double> colsize = new Dictionary<int, double>();

                double totalColSize = 0;
                // Scans colsize0, colsize1, ... until one reads as 0, so the numbering must be
                // contiguous from 0; a gap ends the column list early.
                for (int i = 0; ; i++)
                {
                    String key = string.Format("colsize{0}", i);

                    double colWidth = GetAttributeD(tableNode, key, 0);

                    if (colWidth == 0)
                        break;
                    totalColSize += colWidth;
                    colsize.Add(i, colWidth);
                }

                // 使用实际列数，而不是用表格传入列数
                nCol = colsize.Count;

                Dictionary<int, int> finalcolsize = new Dictionary<int, int>();
                
                
                // 按照比率，从新计算每一列宽
                foreach (int c in colsize.Keys)
                {
                    double newWidth = colsize[c];

                    int width = (int)(tableWidth * (newWidth / totalColSize));
                    finalcolsize[c] = width;
                }

                String xml = "<w:tbl>" + GetTemplate(_tblPr, autofixtag, "@autofix@", string.Empty, "@lines@");

                // 更表格宽度
                xml += ApptblGrid(finalcolsize);

                Dictionary<int, Dictionary<int, XCell>> cells = new Dictionary<int, Dictionary<int, XCell>>();
                GetTableCells(tableNode, nCol, nRow, ref cells);

                for (int nR = 1; nR <= nRow; nR++)
                {
                    xml += _TR;

                    Dictionary<int, XCell> rowDic = cells[nR];
                    for (int nC = 1; nC <= nCol; nC++)
                    {
                        XCell cell = rowDic[nC];
                        String szCell = string.Empty;
                        // colsize keys start at 0 while cell columns start at 1, hence nC - 1.
                        SetCellValue(ref szCell, cell, finalcolsize[nC - 1], autofix);

                        xml += szCell;

                    }
                    xml += "</w:tr>";
                }
                xml += "</w:tbl>";
                AppendString(stream, xml);

                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Renders one cell into szCell by filling the cell template for text cells or the
        /// picture-cell template when the cell holds a picture; width is used only by the text
        /// template.
        /// </summary>
        void SetCellValue(ref string szCell, XCell cell, int width, string autofix)
        {
            if (cell.pic == null)
            {
                // w:fontstyle
                String fontstyle = cell.bold ? "<w:b/>" : string.Empty;

                Dictionary<String, String> map = new Dictionary<String, String>();
                // These keys must match the placeholder names in the tc template; "blod" is the
                // name the template is filled under.
                map.Add("w", width.ToString());
                map.Add("align", cell.align);
                map.Add("blod", fontstyle);
                map.Add("text", cell.text);
                map.Add("autofix", autofix);
                map.Add("merge", cell.merge);
                map.Add("gridSpan", cell.gridSpan);

                szCell = GetTemplate(_TC, map);
            }
            else
            {
                Dictionary<String, String> map = new Dictionary<String, String>();
                // The same drawing id, size, rId and alignment that PrintPic uses, so a picture
                // looks the same inside a cell and standalone.
                map.Add("id", cell.pic.idx.ToString());
                map.Add("name", cell.pic.name);
                map.Add("descr", cell.pic.descr);
                map.Add("cx", cell.pic.cx.ToString());
                map.Add("cy", cell.pic.cy.ToString());
                map.Add("rId", cell.pic.rId);
                map.Add("align", cell.pic.align);


                szCell = GetTemplate(_CELL_PIC, map);
            }

        }

        /// <summary>
        /// Returns the text of the cell at row r and column c, or an empty string when that cell
        /// was never defined, so copy tables tolerate gaps in the project data.
        /// </summary>
        string GetCellValue(Dictionary<int, Dictionary<int, XCell>> cells, int r, int c)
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
        /// Fills one row template with cell texts from the current row and advances row by one, so
        /// consecutive calls consume consecutive project rows. The template is matched by string
        /// value against the known row templates, and each one takes a fixed set of columns as C1,
        /// C2, and so on.
        /// </summary>
        string GetCopyTableRowTemplate(Dictionary<int, Dictionary<int, XCell>> cells, ref int row, String template)
        {
            try
            {
                string result = template;

                Dictionary<string, string> map = new Dictionary<string, string>();
                // Templates are compared by content; if two templates in template.xml had
                // identical text, the first matching branch here would decide which columns are
                // read.
                if (template == _COPY_TABLE_CELL_6_4)
                {
                    map.Add(String.Format("C{0}", 1), GetCellValue(cells, row, 1));
                    map.Add(String.Format("C{0}", 3), GetCellValue(cells, row, 3));
                    map.Add(String.Format("C{0}", 4), GetCellValue(cells, row, 4));
                    map.Add(String.Format("C{0}", 6), GetCellValue(cells, row, 6));
                }
                else if (template == _COPY_TABLE_CELL_6_2_3)
                {
                    map.Add(String.Format("C{0}", 1), GetCellValue(cells, row, 1));
                    map.Add(String.Format("C{0}", 2), GetCellValue(cells, row, 2));
                    map.Add(String.Format("C{0}", 3), GetCellValue(cells, row, 3));
                    map.Add(String.Format("C{0}", 4), GetCellValue(cells, row, 4));
                    map.Add(String.Format("C{0}", 5), GetCellValue(cells, row, 5));
                    map.Add(String.Format("C{0}", 6), GetCellValue(cells, row, 6));
                }
                else if (template == _COPY_TABLE_CELL_6_6)
                {
                    map.Add(String.Format("C{0}", 1), GetCellValue(cells, row, 1));
                    map.Add(String.Format("C{0}", 2), GetCellValue(cells, row, 2));
                    map.Add(String.Format("C{0}", 3), GetCellValue(cells, row, 3));
                    map.Add(String.Format("C{0}", 4), GetCellValue(cells, row, 4));
                    map.Add(String.Format("C{0}", 5), GetCellValue(cells, row, 5));
                    map.Add(String.Format("C{0}", 6), GetCellValue(cells, row, 6));
                }
                else if (template == _COPY_TABLE_CELL_6_3_1)
                {
                    map.Add(String.Format("C{0}", 1), GetCellValue(cells, row, 1));
                    map.Add(String.Format("C{0}", 2), GetCellValue(cells, row, 2));
                    map.Add(String.Format("C{0}", 3), GetCellValue(cells, row, 3));
                    map.Add(String.Format("C{0}", 4), GetCellValue(cells, row, 4));
                }
                else if (template == _COPY_TABLE_CELL_6_3)
                {
                    map.Add(String.Format("C{0}", 1), GetCellValue(cells, row, 1));
                    map.Add(String.Format("C{0}", 2), GetCellValue(cells, row, 2));
                    map.Add(String.Format("C{0}", 3), GetCellValue(cells, row, 3));
                }
                else if (template == _COPY_TABLE_CELL_6_1_B)
                {
                    map.Add(String.Format("C{0}", 1), GetCellValue(cells, row, 1));
                }
                else if (template == _COPY_TABLE_CELL_6_2_B)
                {
                    map.Add(String.Format("C{0}", 1), GetCellValue(cells, row, 1));
                    // This template's second slot is taken from column 4, not column 2.
                    map.Add(String.Format("C{0}", 2), GetCellValue(cells, row, 4));
                }
                else if (template == _COPY_TABLE_CELL_6_1)
                {
                    map.Add(String.Format("C{0}", 1), GetCellValue(cells, row, 1));
                }
                else
                {
                    // An unknown template still gets filled with an empty map below and still
                    // consumes a row.
                    MessageBox.Show("no template :" + template);
                }
                result = GetTemplate(template, map);

                row++;

                return result;
            }
            catch (Exception)
            {
                // On an exception the row counter is not advanced and the row contributes nothing
                // to the table.
                return string.Empty;
            }
        }

        /// <summary>
        /// Emits one of several fixed-layout tables selected by nTableIndex, reading the cell texts
        /// from the node's children. The row template sequence below is fixed per index, so the
        /// project XML must list its rows in exactly this order.
        /// </summary>
        private void CopyTable(XmlNode tableNode, FileStream stream)
        {
            try
            {
                int nTableIndex = GetAttributeI(tableNode, "nTableIndex", 0);
                String result = string.Empty;

                Dictionary<String, String> keys = new Dictionary<string, string>();

                Dictionary<int, Dictionary<int, XCell>> cells = new Dictionary<int, Dictionary<int, XCell>>();
                // Zero sizes skip padding, so cells contains only what the project XML defines;
                // undefined positions read as empty through GetCellValue.
                GetTableCells(tableNode, 0, 0, ref cells);

                switch (nTableIndex)
                {
                    // 固件信息
                    case 2:
                    case 21:
                        {
                            keys.Clear();
                            // Every defined cell contributes its key and text; Dictionary.Add
                            // throws on a repeated key, and that exception lands in the catch
                            // below, so the table is then not written.
                            foreach (Dictionary<int, XCell> rowdic in cells.Values)
                            {
                                foreach (XCell cell in rowdic.Values)
                                {
                                    keys.Add(cell.key, cell.text);
                                }
                            }
                            if (nTableIndex == 2)
                                AppendXML(stream, path + "_template\\2 Input Information.xml", keys);
                            if (nTableIndex == 21)
                                AppendXML(stream, path + "_template\\2 Input Information1.xml", keys);
                        }
                        break;
                    // ATS(6列)
                    case 3:
                    case 6:
                    case 7:
                        {
                            result = _COPY_TABLE_HEAD;

                            int row = 1;

                            // 和模板表格相同
                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_1_B);
                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_1);
                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_1_B);
                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_4);
                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_2_3);
                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_2_3);
                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_6);

                            // Index 6 gets the first optional group, index 7 the second, and index
                            // 3 both, in that order.
                            if (nTableIndex == 3 || nTableIndex == 6)
                            {
                                result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_1_B);
                                result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_6);
                                result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_6);
                                result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_6);
                                result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_6);
                            }

                            if (nTableIndex == 7 || nTableIndex == 3)
                            {
                                result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_1_B);
                                result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_6);
                                result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_6);
                                result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_6);
                                result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_3_1);
                            }

                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_2_B);
                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_6);

                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_6);
                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_6);

                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_2_B);
                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_6);
                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_6);
                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_6);
                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_6);

                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_2_B);
                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_6);

                            // _COPY_TABLE_HEAD opens the table, so the closing tag is added here
                            // after the last row.
                            result += "</w:tbl>";
                        }
                        break;
                    // FCU(6列)
                    case 4:
                    case 8:
                    case 9:
                        {
                            result = _COPY_TABLE_HEAD;

                            int row = 1;

                            // 和模板表格相同
                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_1_B);
                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_1);
                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_1_B);
                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_4);
                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_2_3);
                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_2_3);
                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_6);

                            if (nTableIndex == 8 || nTableIndex == 4)
                            {
                                result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_1_B);
                                result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_6);
                                result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_6);
                                result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_6);
                                result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_6);
                            }

                            if (nTableIndex == 9 || nTableIndex == 4)
                            {
                                result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_1_B);
                                result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_6);
                                result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_6);
                                result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_6);
                                result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_3_1);
                            }

                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_1_B);
                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_6);
                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_3_1);
                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_2_B);
                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_6);


                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_6);
                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_6);
                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_6);
                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_2_B);
                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_6);
                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_6);
                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_3);
                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_2_B);
                            result += GetCopyTableRowTemplate(cells, ref row, _COPY_TABLE_CELL_6_6);




                            result += "</w:tbl>";
                        }
                        break;
                    // Index 5, and any index not listed, leaves result empty, so the write below
                    // adds nothing.
                    case 5:
                        break;
                }

                AppendString(stream, result);

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Copies the image named by szFile into word\media, computes its display size and
        /// registers it in _Pictures, returning the new XPicture or null when the file is missing
        /// or anything fails. Each successful call adds exactly one relationship, so callers must
        /// not call it twice for one picture.
        /// </summary>
        private XPicture AppendPicRelationship(XmlNode node)
        {
            try
            {
                // 图片类型
                PIC_TYPE picType = (PIC_TYPE)GetAttributeI(node, "type", 0);

                double h = GetAttributeD(node, "nHeight", 0) * 0.01;
                double w = GetAttributeD(node, "nWidth", 0) * 0.01;
                // 图片路径
                String srcPath = GetAttribute(node, "szFile", string.Empty);

                // A missing file is skipped quietly, without a message, unlike other failures
                // here.
                if (!File.Exists(srcPath))
                {
                    return null;
                }
                // The bitmap is opened only to read its pixel size and is disposed at once so the
                // source file is not held open during the copy below.
                Bitmap _image = new Bitmap(srcPath);
                float xSize = _image.Width;
                float ySize = _image.Height;
                _image.Dispose();

                // 获取定制的大小
                int totalX = _PicSizes[picType].cx;
                int totalY = _PicSizes[picType].cy;


                // 设置图片大小
                int finalX = totalX;
                int finalY = totalY;

                // 按照宽度比例缩放
                double rate = 1;
                if (xSize > 0)
                    rate = totalX / xSize;

                // 在按照比例缩放 之后 如果y 还是大于整体大小， 按照整体大小缩放
                if (ySize > 0)
                {
                    // A tall image is refitted to the box height instead: 100x200 first gives
                    // 1257300 in height, over 495300, so rate becomes 2476.5 and the result is
                    // 247650x495300.
                    if (ySize * rate > totalY)
                    {
                        rate = totalY / ySize;
                        finalX = (int)(xSize * rate);
                    }
                    else
                    {
                        finalY = (int)(ySize * rate);
                    }
                }

                XPicture pic = new XPicture();
                // Numbering is derived from the list size: the first picture gets rId30 and id 2,
                // the next rId31 and id 3, and so on.
                pic.rId = string.Format("rId{0}", _Pictures.Count + 30);
                pic.idx = _Pictures.Count() + 2;
                pic.filepath = srcPath;
                // 压缩后图片打包时找不到自动修改的名字，因此图片改个不会被修改的名字
                pic.imagePath = _docxDir + "\\word\\media\\image" + pic.idx.ToString() + ".png";
                File.Copy(srcPath, pic.imagePath, true);

                pic.name = "Picture " + pic.idx.ToString();
                pic.descr = Path.GetFileNameWithoutExtension(srcPath);

                pic.cx = finalX;
                pic.cy = finalY;

                pic.align = aligns[GetAttributeI(node, "align", 0)];
                _Pictures.Add(pic);

                return pic;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return null;
            }
        }

        // 插入图片
        private void PrintPic(XmlNode node, FileStream stream)
        {
            try
            {

                XPicture pic = AppendPicRelationship(node);
                if (pic != null)
                {
                    Dictionary<String, String> map = new Dictionary<String, String>();
                    map.Add("id", pic.idx.ToString());
                    map.Add("name", pic.name);
                    map.Add("descr", pic.descr);
                    map.Add("cx", pic.cx.ToString());
                    map.Add("cy", pic.cy.ToString());
                    map.Add("rId", pic.rId);
                    // The keys here must match the placeholders of the picture template, the same
                    // names SetCellValue uses for picture cells.
                    map.Add("align", pic.align);


                    // 模板方式
                    AppendString(stream, _Wiring_diagram_pic, map);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }
    }
}
