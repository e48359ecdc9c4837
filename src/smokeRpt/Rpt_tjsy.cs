/*
 * Builds a Word report of smoke-control calculations for pressurization systems and smoke-exhaust
 * systems from a project XML file. MakeDocx first loads template fragments through InitValue and
 * the project through ReadPrj. It then copies an unpacked docx folder, appends WordprocessingML
 * fragments to its word/document.xml through one FileStream, and zips the folder into the output
 * file. The fields hold template text and the selected project nodes, while values and paramerlist
 * are scratch state that each writer clears before it fills them. Each section is switched on or
 * off by an attribute of the RPT_TJ node, read through IsOutput.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
namespace smokeRpt
{
    class Rpt_tjsy : RptBase
    {
        // path为模板存放路径
        public string path = Application.StartupPath + "\\Rpt\\tj\\";
        /// <summary>
        /// ReadPrj sets these four from the root HDY-SMOKE element. ProjectReMark feeds part one,
        /// Data_FY holds the pressurization systems (FY_Item), Data_PY holds the exhaust systems
        /// (PY_Item), and RPT_TJ carries the per-section output flags.
        /// </summary>
        public XmlNode ProjectReMark = null;
        public XmlNode RPT_TJ = null;
        /// <summary>
        /// SelectNodes returns an empty list rather than null when nothing matches, so after a
        /// successful ReadPrj every loop over these lists runs zero times for a project with no
        /// systems of that kind.
        /// </summary>
        public XmlNodeList Data_PY = null;
        public XmlNodeList Data_FY = null;
        /// <summary>
        /// Scratch list of numbered parameter rows for one known-conditions table. AppendParameter
        /// fills it and AppendParameterToStream writes it. Each table clears it first, so rows
        /// never carry over from the previous system or partition.
        /// </summary>
        private List<HParamerTable> paramerlist = new List<HParamerTable>();
        // 多行文字替换
        private string _H1 = string.Empty,
                       _H2 = string.Empty,
                       _H3 = string.Empty,
                       _H4 = string.Empty,
                       _H5 = string.Empty;
        /// <summary>
        /// Each of these holds the fragment that InitValue reads from template.xml under the tag of
        /// the same name. The outputCriterion fields have no initializer, so they stay null until
        /// InitValue runs. MakeDocx always calls InitValue before anything reads them.
        /// </summary>
        private string _ReadP = string.Empty,
                       _FOOT = string.Empty,
                       _PAGE_BREAKS = string.Empty,
                       _ANTEROOM = string.Empty,
                       _STAIRCASE = string.Empty,
                       _REFUGEFLOOW = string.Empty,
                       _REFUGEFLOOW_ANTERROOM = string.Empty,
                       _YYL_FORMAL_ZDC = string.Empty,
                       _YYL_FORMAL_ZDC_Z_MAX = string.Empty,
                       _YYL_FORMAL_ZDC_Z1_MAX = string.Empty,
                       _YYL_FORMAL_YTX = string.Empty,
                       _YYL_FORMAL_CK = string.Empty,
                       _YYL_FORMAL_2 = string.Empty,
                       _FYFQ_FORMAL_3 = string.Empty,
                       _FYFQ_FORMAL_4 = string.Empty,
                       _PART3_CELL_NEW_LINE_CENTER = string.Empty,
                       _FORMAL = string.Empty,
                       _PARTER_TABLE_HEAD1 = string.Empty,     // 系统说明表头
                       _PARTER_TABLE_VALUE1 = string.Empty,     // 系统说明内容	
                       _PARTER_TABLE_HEAD2 = string.Empty,     // 计算输出参数表头
                       _PARTER_TABLE_VALUE2 = string.Empty,     // 计算输出参数内容
                       outputCriterion_fpy,         // 【计算依据】排烟系统
                       outputCriterion_qck,         // 【计算依据】汽车库
                       outputCriterion_fh;          // 【计算依据】辅助设施

        /// <summary>
        /// Placeholder map shared by every writer and passed to AppendString or AppendXML.
        /// Dictionary.Add throws ArgumentException on a duplicate key, so each writer calls Clear
        /// before adding a new set. Without that Clear, the second row of a table would throw, and
        /// the method's catch would silently end the table.
        /// </summary>
        private Dictionary<string, string> values = new Dictionary<string, string>();

        /// <summary>
        /// Indexed by the Type attribute of an FY_Item, 0 to 4. The order must match the case
        /// numbers in formula_fy and AppendFYSystemMsg: 0 anteroom, 1 staircase, 2 refuge floor, 3
        /// refuge floor corridor, 4 refuge corridor anteroom.
        /// </summary>
        private String[] fyTypes = { "前室", "楼梯间", "避难层（间）", "避难层（间）走道", "避难层走道前室" };
        /// <summary>
        /// Reads template.xml once per report and splits it into the named fragments the writers
        /// use. On a missing file or any read error it shows a message box and returns false, and
        /// MakeDocx then stops before it touches the output folder.
        /// </summary>
        private bool InitValue()
        {
            try
            {
                string templateFilepath = path + "\\_template\\template.xml";
                if (!File.Exists(templateFilepath))
                {
                    MessageBox.Show("缺少文件：" + templateFilepath);
                    return false;
                }
                // All fragments come from this one string, so a tag that XMID does not find
                // affects only the field for that tag, not the others.
                String fileText1 = File.ReadAllText(templateFilepath);
                _H1 = XMID(fileText1, "H1");
                _H2 = XMID(fileText1, "H2");
                _H3 = XMID(fileText1, "H3");
                _H4 = XMID(fileText1, "H4");
                _H5 = XMID(fileText1, "H5");
                _ReadP = XMID(fileText1, "ReadP");

                // MakeDocx picks among these break fragments and their _TAIL partners according to
                // which parts of the report were written.
                _NEW_PAGE = XMID(fileText1, "NEW_PAGE");
                _NEW_PAGE_Z_H = XMID(fileText1, "NEW_PAGE_Z_H");
                _NEW_PAGE_Z_H_TAIL = XMID(fileText1, "NEW_PAGE_Z_H_TAIL");
                _NEW_PAGE_H_Z = XMID(fileText1, "NEW_PAGE_H_Z");
                _NEW_PAGE_H_Z_TAIL = XMID(fileText1, "NEW_PAGE_H_Z_TAIL");
                _FOOT = XMID(fileText1, "FOOT");
                _PART3_CELL_NEW_LINE_CENTER = XMID(fileText1, "PART3_CELL_NEW_LINE_CENTER");
                _FORMAL = XMID(fileText1, "FORMAL");
                _ANTEROOM = XMID(fileText1, "ANTEROOM");
                _STAIRCASE = XMID(fileText1, "STAIRCASE");
                _REFUGEFLOOW = XMID(fileText1, "REFUGEFLOOW");
                _REFUGEFLOOW_ANTERROOM = XMID(fileText1, "REFUGEFLOOW_ANTERROOM");
                _YYL_FORMAL_ZDC = XMID(fileText1, "YYL_FORMAL_ZDC");
                _YYL_FORMAL_ZDC_Z_MAX = XMID(fileText1, "YYL_FORMAL_ZDC_Z_MAX");
                _YYL_FORMAL_ZDC_Z1_MAX = XMID(fileText1, "YYL_FORMAL_ZDC_Z1_MAX");
                _YYL_FORMAL_YTX = XMID(fileText1, "YYL_FORMAL_YTX");
                _YYL_FORMAL_CK = XMID(fileText1, "YYL_FORMAL_CK");
                _YYL_FORMAL_2 = XMID(fileText1, "YYL_FORMAL_2");
                _FYFQ_FORMAL_3 = XMID(fileText1, "FYFQ_FORMAL_3");
                _FYFQ_FORMAL_4 = XMID(fileText1, "FYFQ_FORMAL_4");
                _PARTER_TABLE_HEAD1 = XMID(fileText1, "PARTER_TABLE_HEAD1");
                _PARTER_TABLE_VALUE1 = XMID(fileText1, "PARTER_TABLE_VALUE1");
                _PARTER_TABLE_HEAD2 = XMID(fileText1, "PARTER_TABLE_HEAD2");
                _PARTER_TABLE_VALUE2 = XMID(fileText1, "PARTER_TABLE_VALUE2");
                // The three criterion fragments are written verbatim under the calculation-basis
                // heading. Each has its own output flag.
                outputCriterion_fpy = XMID(fileText1, "outputCriterion_fpy");
                outputCriterion_qck = XMID(fileText1, "outputCriterion_qck");
                outputCriterion_fh = XMID(fileText1, "outputCriterion_fh");
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Loads the project file into the shared Prjxml document and picks out the nodes the
        /// report reads. The three data fields are cleared first, so a Load that throws leaves them
        /// null instead of still pointing at an earlier project. A parse or IO error shows its
        /// message and returns false.
        /// </summary>
        public bool ReadPrj(String prjpath)
        {
            try
            {
                Data_PY = null;
                Data_FY = null;
                ProjectReMark = null;
                Prjxml.Load(prjpath);
                ProjectReMark = Prjxml.SelectSingleNode("/HDY-SMOKE/ProjectReMark");
                Data_PY = Prjxml.SelectNodes("/HDY-SMOKE/PY_Item");
                Data_FY = Prjxml.SelectNodes("/HDY-SMOKE/FY_Item");
                RPT_TJ = Prjxml.SelectSingleNode("/HDY-SMOKE/RPT_TJ");
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Decides whether a report section is written. When there is no RPT_TJ node, every section
        /// is on. Otherwise the attribute must read as 1, and 1 is passed as the fallback. Any
        /// exception also gives true, so a failed lookup keeps the section. Example: RPT_TJ with
        /// outputPrjInfo="0" gives false, and a project without RPT_TJ gives true.
        /// </summary>
        private bool IsOutput(String key)
        {
            try
            {
                if (RPT_TJ != null)
                {
                    return GetAttributeI(RPT_TJ, key, 1) == 1;
                }
                return true;
            }
            catch (Exception)
            {
                return true;
            }
        }
        /// <summary>
        /// Report entry point. An empty rptPath writes to _rpt.docx in the template folder. The
        /// body is built in fixed order: H1 title, part one (project info and basis), part two
        /// (summaries), part three (pressurization details), part four (exhaust details), closing
        /// break and foot. The method returns true only after the zip is written.
        /// </summary>
        public bool MakeDocx(String prjpath, String rptPath = "")
        {
            if (!InitValue() || !ReadPrj(prjpath))
                return false;
            // Starts true so that an exception thrown before deleteDir is read still removes the
            // unpacked folder and the project file in the catch.
            bool bDelete = true;
            m_ProgressForm.Show();
            try
            {
                _docxPath = rptPath;
                if (rptPath == string.Empty)
                {
                    _docxPath = path + "\\_rpt.docx";
                }
                // Unpacked folder next to the output, named after the output file without its
                // extension. For example, C:\out\a.docx gives C:\out\a. An existing folder of that
                // name is deleted first, so leftover parts from an earlier run are not zipped.
                _docxDir = Path.GetDirectoryName(_docxPath) + "\\" + Path.GetFileNameWithoutExtension(_docxPath);
                if (Directory.Exists(_docxDir))
                    DeleteFolder(_docxDir);
                // The base folder supplies every docx part. The document part is then overwritten
                // with the template document.xml, whose end the report body is appended to.
                CopyDir(path + "\\_rpt_base", _docxDir);

                String documentFile = _docxDir + "\\word\\document.xml";
                File.Copy(path + "_template\\document.xml", documentFile, true);
                m_ProgressForm.AddOneSteep("数据收集");
                // File.OpenWrite opens the copied file without truncating it. Moving Position to
                // Length makes every following write append. Without that move, the writes would
                // overwrite the template from its first byte.
                using (FileStream stream = File.OpenWrite(documentFile))
                {
                    // deleteDir on the root element controls cleanup. A value of 1 (also the
                    // fallback) removes the unpacked folder and the project file once the docx is
                    // zipped, and 0 keeps both.
                    bDelete = GetAttributeI(Prjxml.SelectSingleNode("/HDY-SMOKE"), "deleteDir", 1) == 1;
                    stream.Position = stream.Length;
                    // Passed by ref to ProjectInfo, which increments it after writing. Nothing
                    // later in this method reads it.
                    int idx = 1;
                    AppendH1(stream);
                    m_ProgressForm.AddOneSteep("");
                    // Records whether the part-one heading was written. The page-break choice
                    // before part three also uses it.
                    bool bH2_1 = IsOutput("outputPrjInfo") || IsOutput("outputCriterion");
                    if (bH2_1)
                        AppendH2(stream, "第一部分 项目概况及设计依据");
                    if (IsOutput("outputPrjInfo"))
                        ProjectInfo(stream, ref idx);
                    if (IsOutput("outputCriterion"))
                    {
                        AppendH3(stream, "【计算依据】");
                        // The calculation-basis heading is written whenever outputCriterion is on,
                        // even if all three sub-flags are off and no text follows it.
                        if (IsOutput("outputCriterion_fpy")) AppendString(stream, outputCriterion_fpy);
                        if (IsOutput("outputCriterion_qck")) AppendString(stream, outputCriterion_qck);
                        if (IsOutput("outputCriterion_fh")) AppendString(stream, outputCriterion_fh);
                    }
                    m_ProgressForm.AddOneSteep("");
                    bool bH2_2 = IsOutput("outputSystemList");
                    bool bIsFYXtJs = IsOutput("tj_fyxtxxjs");
                    bool bIsPYXtJs = IsOutput("tj_pyxtxxjs");
                    // The global flag alone is not enough. At least one FY_Item must also have
                    // tj_fyxtxxjs set to 1. The loop stops at the first match, so count is only
                    // ever 0 or 1 and serves as a yes/no.
                    if (bIsFYXtJs)
                    {
                        int count = 0;
                        foreach (XmlNode node in Data_FY)
                        {
                            if (GetAttributeI(node, "tj_fyxtxxjs", 0) == 1)
                            {
                                count++;
                                break;
                            }
                        }
                        bIsFYXtJs = count > 0;
                    }
                    // Same narrowing for exhaust systems, using tj_pyxtxxjs on the PY_Item nodes.
                    if (bIsPYXtJs)
                    {
                        int count = 0;
                        foreach (XmlNode node in Data_PY)
                        {
                            if (GetAttributeI(node, "tj_pyxtxxjs", 0) == 1)
                            {
                                count++;
                                break;
                            }
                        }
                        bIsPYXtJs = count > 0;
                    }
                    // Inside this block bH2_2 is already true, and each assignment below keeps it
                    // true. It therefore records that the part-two heading and note were written,
                    // whatever the individual summaries returned.
                    if (bH2_2)
                    {
                        AppendString(stream, _NEW_PAGE_Z_H);
                        AppendH2(stream, "第二部分 建筑防烟排烟系统计算汇总");
                        // Adds a note to the designer to fill in the positions marked in red,
                        // built from the ReadP fragment.
                        AppendString(stream, GetTemplate(_ReadP, "（涂红色位置需设计人自行填写）", "@VALUE@"));
                        // Each summary returns false and writes nothing when it finds no matching
                        // rows. An exception partway through a table also returns false, but the
                        // heading and rows already written stay in the stream.
                        if (IsOutput("sys_fyxijshz")) bH2_2 = SystemSummary_FYSystem(stream) ? true : bH2_2;
                        if (IsOutput("sys_bn")) bH2_2 = SystemSummary_RefugeSystem(stream) ? true : bH2_2;
                        if (IsOutput("sys_zyfkfljshz")) bH2_2 = SystemSummary_zyfkfl(stream) ? true : bH2_2;
                        if (IsOutput("sys_jxpyxtjshz")) bH2_2 = SystemSummary_jxpy(stream) ? true : bH2_2;
                        if (IsOutput("sys_dgpykpyljhhz")) bH2_2 = SystemSummary_dgpykpyljh(stream) ? true : bH2_2;
                        if (IsOutput("sys_zrpyxtjshz")) bH2_2 = SystemSummary_zrpy(stream) ? true : bH2_2;
                        if (IsOutput("sys_pybf")) bH2_2 = SystemSummary_pybf(stream) ? true : bH2_2;
                    }
                    m_ProgressForm.AddOneSteep("");
                    if (bIsFYXtJs)
                    {
                        // Break before part three: _NEW_PAGE_H_Z if part two was written,
                        // otherwise _NEW_PAGE if part one was written, otherwise nothing. Example:
                        // part one only gives _NEW_PAGE, and neither part gives an empty string,
                        // so part three follows the title directly.
                        AppendString(stream, bH2_2 ? _NEW_PAGE_H_Z : (bH2_1 ? _NEW_PAGE : ""));
                        formula_fy(stream);
                    }
                    m_ProgressForm.AddOneSteep("");
                    if (bIsPYXtJs)
                    {
                        // Break before part four: _NEW_PAGE_H_Z only when part two was written and
                        // part three was not, and _NEW_PAGE in every other case. Example: parts
                        // two and three both written gives _NEW_PAGE.
                        AppendString(stream, bH2_2 && !bIsFYXtJs ? _NEW_PAGE_H_Z : _NEW_PAGE);
                        formula_py(stream);
                    }

                    // The Z_H tail is used only when part two was the last body part. Every other
                    // combination takes the H_Z tail, including the case where no part was written
                    // at all.
                    if (bH2_2 && !bIsFYXtJs && !bIsPYXtJs)
                        AppendString(stream, _NEW_PAGE_Z_H_TAIL);
                    else
                        AppendString(stream, _NEW_PAGE_H_Z_TAIL);
                    AppendString(stream, _FOOT);
                    stream.Flush();
                    stream.Dispose();
                    m_ProgressForm.AddOneSteep("");
                }
                m_ProgressForm.AddOneSteep("报表合成");
                // 压缩为docx
                if (rptPath == string.Empty)
                {
                    // Zips the unpacked folder into the docx. An explicit target is deleted first,
                    // so the archive is written to a file that does not yet exist.
                    FileAsssit.ZipFile(_docxDir, path + "\\_rpt.docx");
                }
                else
                {
                    if (File.Exists(rptPath))
                        File.Delete(rptPath);
                    FileAsssit.ZipFile(_docxDir, rptPath);
                }
                // Cleanup removes both the unpacked folder and the input project file prjpath. It
                // runs only when deleteDir allowed it and the folder still exists.
                if (bDelete && Directory.Exists(_docxDir))
                {
                    DeleteFolder(_docxDir);
                    File.Delete(prjpath);
                }
                m_ProgressForm.Finish();
                return true;
            }
            catch (Exception ex)
            {
                // Same cleanup on failure. The File.Exists guard keeps this catch from throwing
                // when the project file has already been removed.
                if (bDelete && Directory.Exists(_docxDir))
                {
                    DeleteFolder(_docxDir);
                    if (File.Exists(prjpath))
                        File.Delete(prjpath);
                }
                m_ProgressForm.Finish();
                MessageBox.Show(ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Writes the title fragment as-is. Encoding.UTF8.GetBytes emits no byte-order mark, so
        /// appending in the middle of the file adds no stray bytes.
        /// </summary>
        private void AppendH1(FileStream stream)
        {
            byte[] buf = System.Text.Encoding.UTF8.GetBytes(_H1);
            stream.Write(buf, 0, buf.Length);
        }
        private void AppendH2(FileStream stream, String value)
        {
            string svalue = _H2;
            svalue = svalue.Replace("@VALUE@", value);
            byte[] buf = System.Text.Encoding.UTF8.GetBytes(svalue);
            stream.Write(buf, 0, buf.Length);
        }
        private void AppendH3(FileStream stream, String value)
        {
            string svalue = _H3;
            svalue = svalue.Replace("@VALUE@", value);
            byte[] buf = System.Text.Encoding.UTF8.GetBytes(svalue);
            stream.Write(buf, 0, buf.Length);
        }
        private void AppendH4(FileStream stream, String value)
        {
            string svalue = _H4;
            svalue = svalue.Replace("@VALUE@", value);
            byte[] buf = System.Text.Encoding.UTF8.GetBytes(svalue);
            stream.Write(buf, 0, buf.Length);
        }
        private void AppendH5(FileStream stream, String value)
        {
            string svalue = _H5;
            svalue = svalue.Replace("@VALUE@", value);
            byte[] buf = System.Text.Encoding.UTF8.GetBytes(svalue);
            stream.Write(buf, 0, buf.Length);
        }
        /// <summary>
        /// Splits one table template file into its HEAD, VALUE and FOOT pieces. The three outputs
        /// are reset first, so callers always get strings, empty on failure. The method returns
        /// true only when all three pieces are non-empty. Callers in this class ignore the result,
        /// so a missing file produces the heading with empty table text.
        /// </summary>
        private bool GetTableTemplate(String filepath, ref String headTemplate, ref String rowTemplate, ref String tailTemplate)
        {
            try
            {
                headTemplate = string.Empty;
                tailTemplate = string.Empty;
                rowTemplate = string.Empty;
                if (!File.Exists(filepath))
                {
                    return false;
                }
                String fileText = File.ReadAllText(filepath);
                headTemplate = XMID(fileText, "HEAD");
                rowTemplate = XMID(fileText, "VALUE");
                tailTemplate = XMID(fileText, "FOOT");
                return headTemplate != string.Empty && rowTemplate != string.Empty && tailTemplate != string.Empty;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Part one. Writes nothing when the project has no ProjectReMark node. Otherwise it maps
        /// six ProjectReMark attributes to placeholder keys and hands part1.xml to AppendXML. Any
        /// error is swallowed, and the section just stops.
        /// </summary>
        public void ProjectInfo(FileStream stream, ref int idx)
        {
            try
            {
                if (ProjectReMark == null)
                    return;
                String templateFilepath = path + "_template\\part1.xml";
                values.Clear();
                values.Add("gcmc", GetAttribute(ProjectReMark, "name", ""));
                values.Add("city", GetAttribute(ProjectReMark, "city", ""));
                values.Add("jzgd", GetAttribute(ProjectReMark, "jzgd", ""));
                values.Add("mj", GetAttribute(ProjectReMark, "mj", ""));
                values.Add("upcount", GetAttribute(ProjectReMark, "upcount", ""));
                values.Add("downcount", GetAttribute(ProjectReMark, "downcount", ""));
                AppendXML(stream, templateFilepath, values);
                idx++;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Pressurization summary table. The first pass counts systems that have a PART_2_1 child,
        /// to extend the progress bar and to return false without output when there are none. The
        /// second pass writes one row for every PART_2_1 child of every FY_Item.
        /// </summary>
        private bool SystemSummary_FYSystem(FileStream stream)
        {
            try
            {
                int count = 0;
                foreach (XmlNode sysnode in Data_FY)
                {
                    XmlNode node = sysnode.SelectSingleNode("PART_2_1");
                    if (node != null)
                    {
                        count++;
                    }
                }
                if (count == 0) return false;
                m_ProgressForm.AppendSteeps(count);
                AppendH3(stream, "【防烟系统计算汇总】");
                string headTemplate = string.Empty,
                       tailTemplate = string.Empty,
                       rowTemplate = string.Empty;
                GetTableTemplate(path + "_template\\part2_fy.xml", ref headTemplate, ref rowTemplate, ref tailTemplate);
                AppendString(stream, headTemplate);
                foreach (XmlNode sysnode in Data_FY)
                {
                    foreach (XmlNode xtnode in sysnode.SelectNodes("PART_2_1"))
                    {
                        if (xtnode != null)
                        {
                            m_ProgressForm.AddOneSteep();
                            // Type comes from the system node and indexes fyTypes. A value outside
                            // 0 to 4 throws, and the catch returns false after the header and any
                            // earlier rows are already written.
                            int type = GetAttributeI(sysnode, "Type", 0);
                            values.Clear();
                            values.Add("name", GetAttribute(xtnode, "xtname", ""));
                            values.Add("fwqy", fyTypes[type]);
                            values.Add("layer", GetAttribute(xtnode, "layer", ""));
                            values.Add("height", GetAttribute(xtnode, "height", ""));
                            values.Add("L1", GetAttribute(xtnode, "L1", ""));
                            values.Add("L2", GetAttribute(xtnode, "L2", ""));
                            values.Add("L3", GetAttribute(xtnode, "L3", ""));
                            values.Add("Lj", GetAttribute(xtnode, "Lj", ""));
                            values.Add("Ls", GetAttribute(xtnode, "Ls", ""));

                            // The numbered Lj/Ls pairs are always added, empty when absent, so the
                            // row template can show whichever subset it needs.
                            values.Add("Lj1", GetAttribute(xtnode, "Lj1", ""));
                            values.Add("Ls1", GetAttribute(xtnode, "Ls1", ""));
                            values.Add("Lj2", GetAttribute(xtnode, "Lj2", ""));
                            values.Add("Ls2", GetAttribute(xtnode, "Ls2", ""));
                            values.Add("Lj3", GetAttribute(xtnode, "Lj3", ""));
                            values.Add("Ls3", GetAttribute(xtnode, "Ls3", ""));
                            AppendString(stream, rowTemplate, values);
                        }
                    }
                }
                AppendString(stream, tailTemplate);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Refuge-area summary. Gives one row per FY_Item with a PART_2_2 child, using only the
        /// first such child. Unlike the pressurization table, the row name comes from the system
        /// node's xtname.
        /// </summary>
        private bool SystemSummary_RefugeSystem(FileStream stream)
        {
            try
            {
                int count = 0;
                foreach (XmlNode sysnode in Data_FY)
                {
                    XmlNode node = sysnode.SelectSingleNode("PART_2_2");
                    if (node != null)
                    {
                        count++;
                    }
                }
                if (count == 0) return false;
                m_ProgressForm.AppendSteeps(count);
                AppendH3(stream, "【避难层（间）、避难走道、避难走道前室加压送风计算汇总】");
                string headTemplate = string.Empty,
                       tailTemplate = string.Empty,
                       rowTemplate = string.Empty;
                GetTableTemplate(path + "_template\\part2_refuge.xml", ref headTemplate, ref rowTemplate, ref tailTemplate);
                AppendString(stream, headTemplate);
                values.Clear();
                foreach (XmlNode sysnode in Data_FY)
                {
                    XmlNode xtnode = sysnode.SelectSingleNode("PART_2_2");
                    if (xtnode != null)
                    {
                        m_ProgressForm.AddOneSteep();
                        values.Clear();
                        values.Add("name", GetAttribute(sysnode, "xtname", ""));
                        values.Add("mj", GetAttribute(xtnode, "mj", ""));
                        values.Add("jsfl", GetAttribute(xtnode, "jsfl", ""));
                        values.Add("sjfl", GetAttribute(xtnode, "sjfl", ""));
                        AppendString(stream, rowTemplate, values);
                    }
                }
                AppendString(stream, tailTemplate);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Table of pressurized air outlet flows. Gives one row per FY_Item with a PART_2_3 child.
        /// The layer column comes from the system's xtfdcs attribute, not from the PART_2_3 node.
        /// </summary>
        private bool SystemSummary_zyfkfl(FileStream stream)
        {
            try
            {
                int count = 0;
                foreach (XmlNode sysnode in Data_FY)
                {
                    XmlNode node = sysnode.SelectSingleNode("PART_2_3");
                    if (node != null)
                    {
                        count++;
                    }
                }
                if (count == 0) return false;
                m_ProgressForm.AppendSteeps(count);
                AppendH3(stream, "【正压风口风量计算汇总】");
                String headTemplate = string.Empty,
                       tailTemplate = string.Empty,
                       rowTemplate = string.Empty;
                GetTableTemplate(path + "_template\\part2_zyfkfl.xml", ref headTemplate, ref rowTemplate, ref tailTemplate);
                AppendString(stream, headTemplate);
                values.Clear();
                foreach (XmlNode sysnode in Data_FY)
                {
                    XmlNode fqnode = sysnode.SelectSingleNode("PART_2_3");
                    if (fqnode != null)
                    {
                        m_ProgressForm.AddOneSteep();
                        values.Clear();
                        values.Add("xtname", GetAttribute(sysnode, "xtname", ""));
                        values.Add("station", GetAttribute(fqnode, "station", ""));
                        values.Add("layer", GetAttribute(sysnode, "xtfdcs", ""));
                        values.Add("wz", GetAttribute(sysnode, "wz", string.Empty));
                        values.Add("count", GetAttribute(fqnode, "count", ""));
                        values.Add("fl", GetAttribute(fqnode, "single_airflow", ""));
                        // The size cell reads AxB only when both sides are present and not the
                        // string "0", and otherwise a dash. Example: size_A="800", size_B="400"
                        // gives "800x400", and size_A="0" gives "-".
                        string A = GetAttribute(fqnode, "size_A", string.Empty);
                        string B = GetAttribute(fqnode, "size_B", string.Empty);
                        if (A != string.Empty && B != string.Empty && A != "0" && B != "0")
                            values.Add("size", A + "x" + B);
                        else
                            values.Add("size", "-");
                        AppendString(stream, rowTemplate, values);
                    }
                }
                AppendString(stream, tailTemplate);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Mechanical exhaust summary, for systems whose sysType is 1. It reads its own template
        /// with seven tagged pieces. When that file is missing it returns false after the heading
        /// has been written.
        /// </summary>
        private bool SystemSummary_jxpy(FileStream stream)
        {
            try
            {
                int count = 0;
                foreach (XmlNode sysnode in Data_PY)
                {
                    if (GetAttributeI(sysnode, "sysType", 0) == 1)
                    {
                        count++;
                    }
                }
                if (count == 0) return false;
                m_ProgressForm.AppendSteeps(count);
                AppendH3(stream, "【机械排烟系统计算汇总】");
                string templateFilepath = path + "_template\\part2_jxpy.xml";
                string tableHead = string.Empty,
                       head = string.Empty,
                       value = string.Empty,
                       tail = string.Empty,
                       head2 = string.Empty,
                       value2 = string.Empty,
                       value3 = String.Empty;
                string fileText = string.Empty;
                if (!File.Exists(templateFilepath))
                {
                    return false;
                }
                fileText = File.ReadAllText(templateFilepath);
                tableHead = XMID(fileText, "TABLE_HEAD");
                head = XMID(fileText, "HEAD");
                value = XMID(fileText, "VALUE");
                tail = XMID(fileText, "FOOT");
                head2 = XMID(fileText, "HEAD2");
                value2 = XMID(fileText, "VALUE2");
                value3 = XMID(fileText, "VALUE3");
                String value4 = XMID(fileText, "VALUE4");

                // 表头
                AppendString(stream, tableHead);
                // 插入行
                foreach (XmlNode sysnode in Data_PY)
                {
                    if (GetAttributeI(sysnode, "sysType", 0) == 1)
                    {
                        m_ProgressForm.AddOneSteep();
                        XmlNodeList fqnodes = sysnode.SelectNodes("Item");
                        if (fqnodes.Count > 0)
                        {
                            values.Clear();
                            // A system uses the garage layout if any of its partitions has jzcs_s
                            // equal to "汽车库". Example: partitions of two types, one of them that
                            // garage type, put every row of that system in the garage layout.
                            bool bIsQiCheKu = false;
                            foreach (XmlNode fqNode in fqnodes)
                            {
                                String jzcs_str = GetAttribute(fqNode, "jzcs_s", "");
                                if (jzcs_str == "汽车库")
                                {
                                    bIsQiCheKu = true;
                                    break;
                                }
                            }

                            // The garage layout uses head. Its rows receive the VALUE4 piece, and
                            // it gets no system total rows. Other systems use head2, gridSpan
                            // rows, and the VALUE2 and VALUE3 totals.
                            values.Add("xtname", GetAttribute(sysnode, "xtname", ""));
                            if (bIsQiCheKu)
                            {
                                AppendString(stream, head, values);
                            }
                            else
                            {
                                AppendString(stream, head2, values);
                            }
                            // 防烟分区
                            foreach (XmlNode fqNode in fqnodes)
                            {
                                // 防烟分区数据填充
                                values.Clear();
                                values.Add("fqname", GetAttribute(fqNode, "fqname", ""));
                                values.Add("H", GetAttribute(fqNode, "kjjgd", ""));
                                values.Add("type", GetAttribute(fqNode, "jzcs_s", ""));
                                values.Add("mj", GetAttribute(fqNode, "pyfqArea", ""));
                                values.Add("Hq", GetAttribute(fqNode, "Hq", ""));
                                values.Add("sjHq", GetAttribute(fqNode, "sjHq", ""));
                                values.Add("cyc", GetAttribute(fqNode, "cychd", ""));
                                values.Add("mincyc", GetAttribute(fqNode, "minCYC", ""));
                                values.Add("jspyl", GetAttribute(fqNode, "fqPyl", ""));
                                values.Add("gfpyl", GetAttribute(fqNode, "jx_xdpyl", ""));
                                values.Add("value4", bIsQiCheKu ? value4 : string.Empty);
                                // When no value4 cell text is given, this WordprocessingML cell
                                // property makes the cell span two grid columns instead.
                                values.Add("gridSpan", bIsQiCheKu ? string.Empty : "<w:gridSpan w:val=\"2\"/>");
                                AppendString(stream, value, values);
                            }
                            // System totals. xtjspyl and xisjpyl come from the system's jx_xtjspyl
                            // and jx_xtsjpyl attributes and are written only for the non-garage
                            // layout.
                            values.Clear();
                            values.Add("xtjspyl", GetAttribute(sysnode, "jx_xtjspyl", ""));
                            values.Add("xisjpyl", GetAttribute(sysnode, "jx_xtsjpyl", ""));
                            if (!bIsQiCheKu)
                            {
                                AppendString(stream, value2, values);
                                AppendString(stream, value3, values);
                            }
                        }
                    }
                }
                AppendString(stream, tail);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Table of single exhaust outlet checks, covering every partition of every mechanical
        /// (sysType 1) system. The counting loop stops at the first match, so AppendSteeps adds at
        /// most one step here.
        /// </summary>
        private bool SystemSummary_dgpykpyljh(FileStream stream)
        {
            try
            {
                int count = 0;
                foreach (XmlNode sysnode in Data_PY)
                {
                    if (GetAttributeI(sysnode, "sysType", 0) == 1)
                    {
                        count++;
                        break;
                    }
                }
                if (count == 0) return false;
                m_ProgressForm.AppendSteeps(count);
                AppendH3(stream, "【单个排烟口排烟量校核汇总】");
                string templateFilepath = path + "_template\\part2_dgpykpyljh.xml";
                string head = string.Empty,
                       tail = string.Empty,
                       value = string.Empty,
                       head2 = string.Empty;
                string fileText = string.Empty;
                if (!File.Exists(templateFilepath))
                {
                    return false;
                }
                fileText = File.ReadAllText(templateFilepath);
                head = XMID(fileText, "HEAD");
                value = XMID(fileText, "VALUE");
                tail = XMID(fileText, "FOOT");
                head2 = XMID(fileText, "HEAD2");
                // Counts systems that actually produced rows. The first such system gets the head
                // piece, and later ones get head2. Systems with no Item child are skipped and do
                // not advance the count.
                int count_sys = 0;
                foreach (XmlNode sysnode in Data_PY)
                {
                    if (GetAttributeI(sysnode, "sysType", 0) == 1)
                    {
                        XmlNodeList sysnodes = sysnode.SelectNodes("Item");
                        if (sysnodes.Count > 0)
                        {
                            values.Clear();
                            values.Add("xtname", GetAttribute(sysnode, "xtname", ""));
                            if (count_sys == 0)
                            {
                                AppendString(stream, head, values);
                            }
                            else
                            {
                                AppendString(stream, head2, values);
                            }
                            foreach (XmlNode fqNode in sysnodes)
                            {
                                XmlNode cnode = fqNode.SelectSingleNode("CCriticalSmoke");
                                values.Clear();
                                // The check state tags the partition name: -1 adds the not-checked
                                // suffix, 1 the passed suffix, and 0 the failed suffix. Any other
                                // value adds no fqname entry at all.
                                switch (GetAttributeI(cnode, "station", 0))
                                {
                                    case -1:
                                        values.Add("fqname", GetAttribute(fqNode, "fqname", "") + "（未校核）");
                                        break;
                                    case 1:
                                        values.Add("fqname", GetAttribute(fqNode, "fqname", "") + "（通过）");
                                        break;
                                    case 0:
                                        values.Add("fqname", GetAttribute(fqNode, "fqname", "") + "（未通过）");
                                        break;
                                }
                                String A = GetAttribute(cnode, "a", string.Empty);
                                String B = GetAttribute(cnode, "b1", string.Empty);
                                if (A != string.Empty && B != string.Empty && A != "0" && B != "0")
                                    values.Add("size", A + "x" + B);
                                else
                                    values.Add("size", "-");
                                // pylType 0 takes the partition's fqPyl exhaust rate. Any other
                                // value takes fqPyl_sj.
                                int pylType = GetAttributeI(cnode, "pylType", 0);
                                if (pylType == 0)
                                    values.Add("pyl", GetAttribute(fqNode, "fqPyl", ""));
                                else
                                    values.Add("pyl", GetAttribute(fqNode, "fqPyl_sj", ""));
                                values.Add("count", GetAttribute(cnode, "Count", ""));
                                values.Add("r", GetAttribute(cnode, "r", ""));
                                values.Add("db", GetAttribute(cnode, "Db", ""));
                                values.Add("t", GetAttribute(cnode, "DT", ""));
                                values.Add("t0", GetAttribute(cnode, "T0", ""));
                                values.Add("vmax", GetAttribute(cnode, "V", ""));
                                values.Add("gfpyl", GetAttribute(fqNode, "vmax_pyl", ""));
                                AppendString(stream, value, values);
                            }
                            count_sys++;
                        }
                    }
                }
                AppendString(stream, tail);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        // 自然排烟系统计算汇总
        private bool SystemSummary_zrpy(FileStream stream)
        {
            // Natural exhaust summary, for systems whose sysType is 0. It writes exactly one row
            // per system, taken from the first Item partition only. The minimum area column reads
            // the partition's xt_yxpymj attribute.
            try
            {
                int count = 0;
                foreach (XmlNode sysnode in Data_PY)
                {
                    if (GetAttributeI(sysnode, "sysType", 0) == 0)
                    {
                        count++;
                    }
                }
                if (count == 0) return false;
                m_ProgressForm.AppendSteeps(count);
                AppendH3(stream, "【自然排烟系统计算汇总】");
                string headTemplate = string.Empty,
                       tailTemplate = string.Empty,
                       rowTemplate = string.Empty;
                GetTableTemplate(path + "_template\\part2_zrpy.xml", ref headTemplate, ref rowTemplate, ref tailTemplate);
                AppendString(stream, headTemplate);
                foreach (XmlNode sysnode in Data_PY)
                {
                    if (GetAttributeI(sysnode, "sysType", 0) == 0)
                    {
                        m_ProgressForm.AddOneSteep();
                        XmlNode fqnode = sysnode.SelectSingleNode("Item");
                        values.Clear();
                        values.Add("xtname", GetAttribute(sysnode, "xtname", ""));
                        values.Add("fqname", GetAttribute(fqnode, "fqname", ""));
                        values.Add("type", GetAttribute(fqnode, "jzcs_s", ""));
                        values.Add("mj", GetAttribute(fqnode, "pyfqArea", ""));
                        values.Add("H", GetAttribute(fqnode, "kjjgd", ""));
                        values.Add("hq", GetAttribute(fqnode, "Hq", ""));
                        values.Add("cyc", GetAttribute(fqnode, "cychd", ""));
                        values.Add("min_area", GetAttribute(fqnode, "xt_yxpymj", ""));
                        AppendString(stream, rowTemplate, values);
                    }
                }
                AppendString(stream, tailTemplate);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        // 排烟补风系统计算汇总
        private bool SystemSummary_pybf(FileStream stream)
        {
            // Summary of exhaust make-up air. It counts and writes every partition with a BFSysJX
            // child across all exhaust systems, whatever their sysType, so one system can give
            // several rows.
            try
            {
                int count = 0;
                foreach (XmlNode sysnode in Data_PY)
                {
                    XmlNodeList fqnodes = sysnode.SelectNodes("Item");
                    foreach (XmlNode fqnode in fqnodes)
                    {
                        XmlNode node = fqnode.SelectSingleNode("BFSysJX");
                        if (node != null)
                        {
                            count++;
                        }
                    }
                }
                if (count == 0) return false;
                m_ProgressForm.AppendSteeps(count);
                AppendH3(stream, "【排烟补风系统计算汇总】");
                string headTemplate = string.Empty,
                       tailTemplate = string.Empty,
                       rowTemplate = string.Empty;
                GetTableTemplate(path + "_template\\part2_pybf.xml", ref headTemplate, ref rowTemplate, ref tailTemplate);
                AppendString(stream, headTemplate);

                foreach (XmlNode sysnode in Data_PY)
                {
                    XmlNodeList fqnodes = sysnode.SelectNodes("Item");
                    foreach (XmlNode fqnode in fqnodes)
                    {
                        // Cleared for every partition, including those without BFSysJX, so a
                        // skipped partition leaves no keys behind.
                        values.Clear();
                        XmlNode node = fqnode.SelectSingleNode("BFSysJX");
                        if (node != null)
                        {
                            m_ProgressForm.AddOneSteep();
                            values.Add("xtname", GetAttribute(sysnode, "xtname", ""));
                            values.Add("fqname", GetAttribute(fqnode, "fqname", ""));
                            values.Add("type", GetAttribute(fqnode, "jzcs_s", ""));
                            values.Add("sjpyl", GetAttribute(fqnode, "fqPyl", ""));
                            values.Add("sjbfl", GetAttribute(node, "airflow", ""));
                            String A = GetAttribute(node, "size_A", string.Empty);
                            String B = GetAttribute(node, "size_B", string.Empty);
                            if (A != string.Empty && B != string.Empty && A != "0" && B != "0")
                                values.Add("size", A + "x" + B);
                            else
                                values.Add("size", "-");
                            values.Add("count", GetAttribute(node, "count", ""));
                            AppendString(stream, rowTemplate, values);
                        }
                    }
                }
                AppendString(stream, tailTemplate);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Stores the running number as text so it can go straight into the row placeholders.
        /// </summary>
        private void AppendParameter(int i, String k, String v)
        {
            paramerlist.Add(new HParamerTable(i.ToString(), k, v));
        }
        /// <summary>
        /// Writes the collected parameters two per table row, and i advances by two each pass. With
        /// an odd count, the last row's second half is filled from a new HParamerTable(). Example:
        /// five parameters give rows (1,2), (3,4) and (5, blank).
        /// </summary>
        private void AppendParameterToStream(FileStream stream)
        {
            for (int i = 0; i < paramerlist.Count;)
            {
                HParamerTable param1 = paramerlist[i];
                HParamerTable param2 = new HParamerTable();
                i++;
                if (i < paramerlist.Count)
                    param2 = paramerlist[i];
                i++;
                String svalue = _PARTER_TABLE_VALUE2;
                svalue = svalue.Replace("@num1@", param1.idx);
                svalue = svalue.Replace("@property1@", param1.key);
                svalue = svalue.Replace("@value1@", param1.value);
                svalue = svalue.Replace("@num2@", param2.idx);
                svalue = svalue.Replace("@property2@", param2.key);
                svalue = svalue.Replace("@value2@", param2.value);
                AppendString(stream, svalue);
            }
        }
        private void AppendOneRowXTSM(FileStream stream, int num, string name, string value)
        {
            string svalue = _PARTER_TABLE_VALUE1;
            svalue = svalue.Replace("@num@", num.ToString());
            svalue = svalue.Replace("@property@", name);
            svalue = svalue.Replace("@value@", value);
            byte[] buf = System.Text.Encoding.UTF8.GetBytes(svalue);
            stream.Write(buf, 0, buf.Length);
        }
        /// <summary>
        /// Writes up to three blocks for one pressurization area: the description table, the
        /// known-conditions table and the calculation process. Each block has its own output flag.
        /// The head fragments leave w:tbl open, so every table written here must be closed with the
        /// literal "&lt;/w:tbl&gt;". Errors are swallowed, and blocks already written stay.
        /// </summary>
        private void AppendFYSystemMsg(FileStream stream, int type, XmlNode sysNode, XmlNode atNode, string dic)
        {
            try
            {
                if (IsOutput("fy_sys_description"))
                {
                    AppendH3(stream, "【系统说明】");
                    AppendString(stream, _PARTER_TABLE_HEAD1);
                    switch (type)
                    {
                        // Type 0 takes height and floor count from the system node. Type 1 takes
                        // them from atNode, because a staircase system may be described twice,
                        // once with upStaircase and once with subStaircase. Types 2 to 4 only name
                        // the area.
                        case 0:
                            AppendOneRowXTSM(stream, 1, "系统负担区域", dic);
                            AppendOneRowXTSM(stream, 2, "系统负担高度（m）", GetAttribute(sysNode, "h", ""));
                            AppendOneRowXTSM(stream, 3, "系统负担层数（层）", GetAttribute(sysNode, "xtfdcs", ""));
                            break;
                        case 1:
                            AppendOneRowXTSM(stream, 1, "系统负担区域", dic);
                            AppendOneRowXTSM(stream, 2, "系统负担高度（m）", GetAttribute(atNode, "h", ""));
                            AppendOneRowXTSM(stream, 3, "系统负担层数（层）", GetAttribute(atNode, "xtfdcs", ""));
                            break;
                        case 2:
                            AppendOneRowXTSM(stream, 1, "系统负担区域", dic);
                            break;
                        case 3:
                            AppendOneRowXTSM(stream, 1, "系统负担区域", dic);
                            break;
                        case 4:
                            AppendOneRowXTSM(stream, 1, "系统负担区域", dic);
                            break;
                    }
                    AppendString(stream, "</w:tbl>");
                }
                if (IsOutput("fy_sys_know_conditions") || IsOutput("fy_sys_calculation_process"))
                    AppendH3(stream, "【按公式计算】");
                if (IsOutput("fy_sys_know_conditions"))
                {
                    AppendH5(stream, "（一）已知条件");
                    AppendString(stream, _PARTER_TABLE_HEAD2);
                    // atNode is absent when the system has no node for this area. In that case the
                    // empty child list of a new XmlDocument makes the door loops run zero times.
                    XmlNodeList doorItems = atNode != null ? atNode.SelectNodes("DoorItem") : new XmlDocument().ChildNodes;   // 缺少该节点时没有门
                    paramerlist.Clear();
                    int param_idx = 1;
                    switch (type)
                    {
                        case 0:
                        case 1:
                            {
                                // Door numbers restart at 1 for each area, while param_idx runs
                                // through the whole table. Example: two doors fill parameters 1 to
                                // 6, and Ak becomes parameter 7.
                                int count = 1;
                                foreach (XmlNode node in doorItems)
                                {
                                    AppendParameter(param_idx++, string.Format("疏散门{0}的高度（m）", count), GetAttribute(node, "h", ""));
                                    AppendParameter(param_idx++, string.Format("疏散门{0}的宽度（m）", count), GetAttribute(node, "w", ""));
                                    AppendParameter(param_idx++, string.Format("门缝{0}宽度（m）", count), GetAttribute(node, "gap_w", ""));
                                    count++;
                                }
                                AppendParameter(param_idx++, "一层内开启门的截面面积Ak（㎡）", GetAttribute(atNode, "l1_Ak", ""));
                                AppendParameter(param_idx++, "门洞断面风速v（m/s）", GetAttribute(atNode, "l1_v", ""));
                                AppendParameter(param_idx++, "设计疏散门开启的楼层数量 N1（个）", GetAttribute(atNode, "l1_N1", ""));
                                // Type 0 lists valve leakage inputs (Af, N3). Type 1 lists door
                                // leakage inputs (A, ΔP, fixed exponent n=2, N2) instead.
                                if (type == 0)
                                {
                                    AppendParameter(param_idx++, "单个送风阀门的面积 Af（㎡）", GetAttribute(atNode, "l3_Af", ""));
                                    AppendParameter(param_idx++, "漏风阀门的数量 N3（个）", GetAttribute(atNode, "l3_N3", ""));
                                }
                                else
                                {
                                    AppendParameter(param_idx++, "每个疏散门的有效漏风面积A（㎡）", GetAttribute(atNode, "l2_A_floor", ""));
                                    AppendParameter(param_idx++, "计算漏风量的平均压力差△P（Pa）", GetAttribute(atNode, "l2_dP", ""));
                                    AppendParameter(param_idx++, "指数n", "2");
                                    AppendParameter(param_idx++, "漏风疏散门的数量N2（个）", GetAttribute(atNode, "l2_N2_floor", ""));
                                }
                            }
                            break;
                        case 2:
                        case 3:
                        case 4:
                            // Types 2 to 4 start with the area label. Net area is listed only for
                            // types 2 and 3, and door counts replace the gap widths used above.
                            AppendParameter(param_idx++, "加压送风设置位置", dic);
                            if (type == 2 || type == 3)
                                AppendParameter(param_idx++, "设置区域净面积（㎡）", GetAttribute(atNode, "bn_mj", ""));
                            int count_2 = 1;
                            foreach (XmlNode node in doorItems)
                            {
                                AppendParameter(param_idx++, string.Format("直接开向前室的疏散门{0}的高度（m）", count_2), GetAttribute(node, "h", ""));
                                AppendParameter(param_idx++, string.Format("直接开向前室的疏散门{0}的宽度（m）", count_2), GetAttribute(node, "w", ""));
                                AppendParameter(param_idx++, string.Format("直接开向前室的疏散门{0}的个数（个）", count_2), GetAttribute(node, "doorCount", ""));
                                count_2++;
                            }
                            break;
                    }
                    AppendParameterToStream(stream);
                    AppendString(stream, "</w:tbl>");
                }
                if (IsOutput("fy_sys_calculation_process"))
                {
                    values.Clear();
                    // Numbered "(二)" when the known-conditions block was also written, otherwise
                    // "(一)".
                    if (IsOutput("fy_sys_know_conditions"))
                        AppendH5(stream, "（二）计算过程");
                    else
                        AppendH5(stream, "（一）计算过程");
                    String formal = string.Empty;
                    switch (type)
                    {
                        case 0:
                            {
                                // Builds the formula text from the input attributes, while each
                                // result is read from the stored rl_* attribute, not computed
                                // here. Example: l1_Ak=1.6, l1_v=0.7, l1_N1=3 give the text
                                // "1.6*0.7*3". L3 = 0.083*Af*N3, and Ls is shown as L1+L3.
                                formal = GetAttribute(atNode, "l1_Ak", "") + "*" + GetAttribute(atNode, "l1_v", "") + "*" + GetAttribute(atNode, "l1_N1", "");
                                values.Add("L1_formal", formal);
                                values.Add("L1_value", GetAttribute(atNode, "rl_L1", ""));
                                formal = string.Format("0.083*{0}*{1}", GetAttribute(atNode, "l3_Af", ""), GetAttribute(atNode, "l3_N3", ""));
                                values.Add("L3_formal", formal);
                                values.Add("L3_value", GetAttribute(atNode, "rl_L3", ""));
                                formal = string.Format("{0}+{1}", GetAttribute(atNode, "rl_L1", ""), GetAttribute(atNode, "rl_L3", ""));
                                values.Add("Ls_formal", formal);
                                values.Add("Ls_value", GetAttribute(atNode, "rl_Ls", ""));
                                values.Add("Ls1", GetAttribute(atNode, "rl_gfxdz", "-"));
                                values.Add("Ls", GetAttribute(atNode, "rl_xtjsfl", ""));
                                values.Add("Lssj", GetAttribute(sysNode, "rl_xtsjfl", ""));
                            }
                            AppendString(stream, _ANTEROOM, values);
                            break;
                        case 1:
                            {
                                formal = GetAttribute(atNode, "l1_Ak", "") + "*" + GetAttribute(atNode, "l1_v", "") + "*" + GetAttribute(atNode, "l1_N1", "");
                                values.Add("L1_formal", formal);
                                values.Add("L1_value", GetAttribute(atNode, "rl_L1", ""));
                                values.Add("A", GetAttribute(atNode, "l2_A_floor", ""));
                                values.Add("n", "2");
                                values.Add("dP", GetAttribute(atNode, "l2_dP", ""));
                                values.Add("N2", GetAttribute(atNode, "l2_N2_floor", ""));
                                values.Add("L2", GetAttribute(atNode, "rl_L2", ""));
                                formal = string.Format("{0}+{1}", GetAttribute(atNode, "rl_L1", ""), GetAttribute(atNode, "rl_L2", ""));
                                values.Add("Lj_formal", formal);
                                values.Add("Lj_value", GetAttribute(atNode, "rl_Lj", ""));
                                // The displayed flow is the larger of the computed rl_Lj and the
                                // code-limit value rl_gfxdz (0 when missing). It is then
                                // multiplied by the system's rl_aqxs factor. Example: if xs2d
                                // reads 18000 and 25300, Lj is 25300, and a factor of 1.2 gives
                                // 30360. Both are printed with double.ToString().
                                double Lj = XAPI.xs2d(GetAttribute(atNode, "rl_Lj", ""));
                                double Lj1 = XAPI.xs2d(GetAttribute(atNode, "rl_gfxdz", "0"));
                                double Lj2 = Lj > Lj1 ? Lj : Lj1;
                                // The limit is shown as "-" when absent, although the comparison
                                // above uses 0 for the same case.
                                values.Add("Lj1", GetAttribute(atNode, "rl_gfxdz", "-"));
                                values.Add("Lj", Lj2.ToString());
                                double aq_double = XAPI.xs2d(GetAttribute(sysNode, "rl_aqxs", ""));
                                double aq_value = Lj2 * aq_double;
                                values.Add("Ljsj", aq_value.ToString());
                            }
                            AppendString(stream, _STAIRCASE, values);
                            break;
                        case 2:
                        case 3:
                            // Types 2 and 3 share the refuge-floor fragment. Type 4 uses its own
                            // fragment with door-area and door-speed keys.
                            values.Add("bn_mj", GetAttribute(atNode, "bn_mj", ""));
                            values.Add("bn_dwmjfl", GetAttribute(atNode, "bn_dwmjfl", ""));
                            values.Add("jsfl", GetAttribute(sysNode, "rl_xtjsfl", ""));
                            values.Add("sjfl", GetAttribute(sysNode, "rl_xtsjfl", ""));
                            AppendString(stream, _REFUGEFLOOW, values);
                            break;
                        case 4:
                            values.Add("bnzdqs_kxqsssmzdmj", GetAttribute(atNode, "bnzdqs_kxqsssmzdmj", ""));
                            values.Add("bnzdqs_mddmfs", GetAttribute(atNode, "bnzdqs_mddmfs", ""));
                            values.Add("jsfl", GetAttribute(sysNode, "rl_xtjsfl", ""));
                            values.Add("sjfl", GetAttribute(sysNode, "rl_xtsjfl", ""));
                            AppendString(stream, _REFUGEFLOOW_ANTERROOM, values);
                            break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Part three. It counts every flagged FY_Item to size the progress bar and returns without
        /// a heading when none is flagged. For each flagged system it writes the name and then
        /// sends the child node that holds that area's inputs to AppendFYSystemMsg.
        /// </summary>
        private void formula_fy(FileStream stream)
        {
            try
            {
                int count = 0;
                foreach (XmlNode node in Data_FY)
                {
                    if (GetAttributeI(node, "tj_fyxtxxjs", 0) == 1)
                    {
                        count++;
                    }
                }
                if (count == 0)
                {
                    return;
                }
                m_ProgressForm.AppendSteeps(count);
                AppendH2(stream, "第三部分 建筑防烟系统具体计算");
                foreach (XmlNode node in Data_FY)
                {
                    if (GetAttributeI(node, "tj_fyxtxxjs", 0) == 1)
                    {
                        m_ProgressForm.AddOneSteep();
                        AppendH4(stream, "系统名称：" + GetAttribute(node, "xtname", ""));
                        int type = GetAttributeI(node, "Type", 0);
                        switch (type)
                        {
                            case 0:
                                {
                                    XmlNode atNode = node.SelectSingleNode("anterRoom");
                                    AppendFYSystemMsg(stream, type, node, atNode, "前室");
                                }
                                break;
                            case 1:
                                {
                                    XmlNode atNode = node.SelectSingleNode("upStaircase");
                                    // staircaseType 1 writes two blocks, above ground from
                                    // upStaircase and below ground from subStaircase. Type 0
                                    // writes only the above-ground block, and any other value
                                    // writes the block under the below-ground label.
                                    if (GetAttributeI(node, "staircaseType", 0) == 1)
                                    {
                                        AppendFYSystemMsg(stream, type, node, atNode, "地上楼梯间");
                                        atNode = node.SelectSingleNode("subStaircase");
                                        AppendFYSystemMsg(stream, type, node, atNode, "地下楼梯间");
                                    }
                                    else
                                    {
                                        if (GetAttributeI(node, "staircaseType", 0) == 0)
                                        {
                                            AppendFYSystemMsg(stream, type, node, atNode, "地上楼梯间");
                                        }
                                        else
                                        {
                                            AppendFYSystemMsg(stream, type, node, atNode, "地下楼梯间");
                                        }
                                    }
                                }
                                break;
                            case 2:
                                {
                                    XmlNode atNode = node.SelectSingleNode("refugeFloor");
                                    AppendFYSystemMsg(stream, type, node, atNode, "避难层（间）");
                                }
                                break;
                            case 3:
                                {
                                    XmlNode atNode = node.SelectSingleNode("refugeFloor");
                                    AppendFYSystemMsg(stream, type, node, atNode, "避难层（间）走道");
                                }
                                break;
                            case 4:
                                {
                                    XmlNode atNode = node.SelectSingleNode("refugeFloorAnterRoom");
                                    AppendFYSystemMsg(stream, type, node, atNode, "避难层走道前室");
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// Writes the known conditions and calculation steps for one exhaust partition. yylNode
        /// holds the smoke-plume data, and its Mp attribute gates every plume row and step. Any
        /// error ends the output for this partition silently.
        /// </summary>
        private void formal_py_jx(FileStream stream, XmlNode sysNode, XmlNode fqNode)
        {
            try
            {
                paramerlist.Clear();
                XmlNode yylNode = fqNode.SelectSingleNode("CSmokeType");
                int param_idx = 1;
                if (IsOutput("py_sys_know_conditions") || IsOutput("py_sys_calculation_process"))
                    AppendH3(stream, "【按公式计算】" + GetAttribute(fqNode, "fqname", ""));
                if (IsOutput("py_sys_know_conditions"))
                {
                    AppendH5(stream, "（一）已知条件");
                    AppendString(stream, _PARTER_TABLE_HEAD2);
                    AppendParameter(param_idx++, "防烟分区面积（㎡）", GetAttribute(fqNode, "pyfqArea", ""));
                    AppendParameter(param_idx++, "建筑场所类型", GetAttribute(fqNode, "jzcs_s", ""));
                    AppendParameter(param_idx++, "空间净高度H（m）", GetAttribute(fqNode, "kjjgd", ""));
                    AppendParameter(param_idx++, "储烟仓厚度（m）", GetAttribute(fqNode, "cychd", ""));
                    AppendParameter(param_idx++, "最小储烟仓厚度（m）", GetAttribute(fqNode, "minCYC", ""));
                    AppendParameter(param_idx++, "设计清晰高度（m）", GetAttribute(fqNode, "sjHq", ""));
                    AppendParameter(param_idx++, "最小清晰高度Hq（m）", GetAttribute(fqNode, "Hq", ""));
                    // For mechanical systems the unit-area rate is fqPyl divided by pyfqArea,
                    // shown with two decimals. Example: 36000 over 500 gives "72.00". A zero or
                    // negative area leaves it at 0 and prints "0.00" instead of dividing.
                    if (GetAttributeI(sysNode, "sysType", 0) == 1)
                    {
                        double pyfqArea = XAPI.xs2d(GetAttribute(fqNode, "pyfqArea", ""));
                        double pyfqPyl = XAPI.xs2d(GetAttribute(fqNode, "fqPyl", ""));
                        double SingleFloorArea = 0;
                        if (pyfqArea > 0)
                            SingleFloorArea = pyfqPyl / pyfqArea;
                        AppendParameter(param_idx++, "单位面积排烟量（m^3/h㎡）", SingleFloorArea.ToString("0.00"));
                    }
                    // Heat-release rows appear only when the final value rsfslzzz is present. The
                    // growth time, growth coefficient and computed Q rows are added only when
                    // bUsejsz is 1.
                    XmlNode rsfslNode = fqNode.SelectSingleNode("CRsfslData");
                    if (rsfslNode != null && GetAttribute(rsfslNode, "rsfslzzz", "") != string.Empty)
                    {
                        if (GetAttributeI(rsfslNode, "bUsejsz", 0) == 1)
                        {
                            AppendParameter(param_idx++, "火灾增长时间t（s）", GetAttribute(rsfslNode, "rsfsltime", ""));
                            AppendParameter(param_idx++, "火灾增长系数α（kW/s2）", GetAttribute(rsfslNode, "cof", ""));
                            AppendParameter(param_idx++, "热释放速率Q（MW）计算值", GetAttribute(rsfslNode, "rsfsljsz", ""));
                        }
                        AppendParameter(param_idx++, "热释放速率Q（MW）表格规定值", GetAttribute(rsfslNode, "rsfslxdz", ""));
                        AppendParameter(param_idx++, "热释放速率Q（MW）最终取值", GetAttribute(rsfslNode, "rsfslzzz", ""));
                    }
                    if (GetAttributeI(sysNode, "sysType", 0) == 1)
                        AppendParameter(param_idx++, "规范限定最小排烟量（m³/h）", GetAttribute(fqNode, "jx_xdpyl", "-"));
                    if (yylNode != null && GetAttribute(yylNode, "Mp", "") != string.Empty)
                    {
                        AppendParameter(param_idx++, "烟羽流类型", GetAttribute(yylNode, "type_s", ""));
                        AppendParameter(param_idx++, "热释放速率的对流部分Qc（kW）", GetAttribute(yylNode, "Qc", ""));
                        // Plume type 0 lists the heights Z and Z1, type 1 the balcony geometry
                        // plus the spread width W = w + b (for example 3 + 1.5 gives 4.5), and
                        // type 2 the window opening.
                        switch (GetAttributeI(yylNode, "Type", 0))
                        {
                            case 0:
                                {
                                    AppendParameter(param_idx++, "燃料面到烟层底部的高度Z（m）", GetAttribute(yylNode, "zdc_z", ""));
                                    AppendParameter(param_idx++, "火焰极限高度Z1（m）", GetAttribute(yylNode, "zdc_Z1", ""));
                                }
                                break;
                            case 1:
                                {
                                    AppendParameter(param_idx++, "火源区域的开口宽度w（m）", GetAttribute(yylNode, "ytx_w", ""));
                                    AppendParameter(param_idx++, "从开口至阳台边沿的距离b（m）", GetAttribute(yylNode, "ytx_b", ""));
                                    AppendParameter(param_idx++, "从阳台下缘至烟层底部的高度Zb（m）", GetAttribute(yylNode, "ytx_Zb", ""));
                                    AppendParameter(param_idx++, "燃料面至阳台的高度H1（m）", GetAttribute(yylNode, "ytx_H1", ""));
                                    double W = XAPI.xs2d(GetAttribute(yylNode, "ytx_w", "")) + XAPI.xs2d(GetAttribute(yylNode, "ytx_b", ""));
                                    AppendParameter(param_idx++, "烟羽流扩散宽度W（m）", W.ToString());
                                }
                                break;
                            case 2:
                                {
                                    AppendParameter(param_idx++, "窗口开口的面积Aw（㎡）", GetAttribute(yylNode, "ck_Aw", ""));
                                    AppendParameter(param_idx++, "窗口开口的高度Hw（m）", GetAttribute(yylNode, "ck_Hw", ""));
                                    AppendParameter(param_idx++, "窗口开口的顶部到烟层底部的高度Zw（m）", GetAttribute(yylNode, "ck_Zw", ""));
                                    AppendParameter(param_idx++, "窗口型烟羽流的修正系数（m）", GetAttribute(yylNode, "ck_aw", ""));
                                }
                                break;
                        }
                    }
                    AppendParameterToStream(stream);
                    AppendString(stream, "</w:tbl>");
                }
                if (IsOutput("py_sys_calculation_process"))
                {
                    string formal = string.Empty;
                    if (IsOutput("py_sys_know_conditions"))
                        AppendH5(stream, "（二）计算过程");
                    else
                        AppendH5(stream, "（一）计算过程");
                    // Set whenever a plume formula of type 0 to 2 is written. While it stays
                    // false, a plain result block is written after the steps instead.
                    bool bNotYYL = false;
                    // Step counter. Each written block takes the next number, so the numbers stay
                    // consecutive. Example: with no Mp but a CCriticalSmoke node, the outlet check
                    // becomes step "1.".
                    int idx = 0;
                    // This inner catch stops the remaining steps on any error but still lets the
                    // result block below run.
                    try
                    {
                        if (yylNode != null && GetAttribute(yylNode, "Mp", "") != string.Empty)
                        {
                            idx++;
                            values.Clear();
                            values.Add("idx", idx.ToString() + ".");
                            switch (GetAttributeI(yylNode, "Type", 0))
                            {
                                case 0:
                                    {
                                        double Z = XAPI.xs2d(GetAttribute(yylNode, "zdc_z", ""));
                                        double Z1 = XAPI.xs2d(GetAttribute(yylNode, "zdc_Z1", ""));
                                        values.Add("Qc", GetAttribute(yylNode, "zdc_Qc", ""));
                                        values.Add("Z", GetAttribute(yylNode, "zdc_z", ""));
                                        values.Add("mp", GetAttribute(yylNode, "zdc_mp", ""));
                                        // idx is always 1 at this point, so the hard-coded "1."
                                        // matches the counter.
                                        AppendH5(stream, "1." + GetAttribute(yylNode, "type_s", ""));
                                        // Picks the fragment for the case where the
                                        // fuel-to-smoke-layer height Z exceeds the flame limit
                                        // height Z1, and the other fragment otherwise, including
                                        // when they are equal.
                                        if (Z > Z1)
                                        {
                                            AppendString(stream, _YYL_FORMAL_ZDC_Z_MAX, values);
                                        }
                                        else
                                        {
                                            AppendString(stream, _YYL_FORMAL_ZDC_Z1_MAX, values);
                                        }
                                        bNotYYL = true;
                                    }
                                    break;
                                case 1:
                                    {
                                        values.Add("w", GetAttribute(yylNode, "ytx_w", ""));
                                        values.Add("b", GetAttribute(yylNode, "ytx_b", ""));
                                        values.Add("W", GetAttribute(yylNode, "ytx_W", ""));
                                        values.Add("Q", GetAttribute(yylNode, "ytx_Q", ""));
                                        values.Add("Zb", GetAttribute(yylNode, "ytx_Zb", ""));
                                        values.Add("H1", GetAttribute(yylNode, "ytx_H1", ""));
                                        values.Add("mp", GetAttribute(yylNode, "ytx_mp", ""));
                                        AppendH5(stream, "1." + GetAttribute(yylNode, "type_s", ""));
                                        AppendString(stream, _YYL_FORMAL_YTX, values);
                                        bNotYYL = true;
                                    }
                                    break;
                                case 2:
                                    {
                                        values.Add("Aw", GetAttribute(yylNode, "ck_Aw", ""));
                                        values.Add("Hw", GetAttribute(yylNode, "ck_Hw", ""));
                                        values.Add("aw", GetAttribute(yylNode, "ck_aw", ""));
                                        values.Add("Zw", GetAttribute(yylNode, "ck_Zw", ""));
                                        values.Add("mp", GetAttribute(yylNode, "ck_mp", ""));
                                        AppendH5(stream, "1." + GetAttribute(yylNode, "type_s", ""));
                                        AppendString(stream, _YYL_FORMAL_CK, values);
                                        bNotYYL = true;
                                    }
                                    break;
                            }
                            idx++;
                            values.Clear();
                            values.Add("idx", idx.ToString() + ".");
                            values.Add("Qc", GetAttribute(yylNode, "Qc", ""));
                            values.Add("Mp", GetAttribute(yylNode, "Mp", ""));
                            values.Add("dt_value", GetAttribute(yylNode, "dt", ""));
                            AppendString(stream, _YYL_FORMAL_2, values);
                        }
                        if (GetAttribute(fqNode, "jx_gsjspyl", "") != string.Empty && GetAttribute(yylNode, "Mp", "") != string.Empty)
                        {
                            idx++;
                            values.Clear();
                            values.Add("idx", idx.ToString() + ".");
                            // Text only. T is shown as T0 + dt, and the volume as Mp*T/p0*T0. The
                            // results come from the stored T and jx_gsjspyl attributes, and the
                            // limit shows "-" when absent.
                            formal = string.Format("{0}+{1}", GetAttribute(yylNode, "T0", ""), GetAttribute(yylNode, "dt", ""));
                            values.Add("t_formal", formal);
                            values.Add("t_value", GetAttribute(yylNode, "T", ""));
                            formal = string.Format("{0}*{1}/{2}*{3}", GetAttribute(yylNode, "Mp", ""),
                                GetAttribute(yylNode, "T", ""), GetAttribute(yylNode, "p0", ""), GetAttribute(yylNode, "T0", ""));
                            values.Add("v_formal", formal);
                            values.Add("v_value", GetAttribute(fqNode, "jx_gsjspyl", ""));
                            values.Add("v1_value", GetAttribute(fqNode, "jx_xdpyl", "-"));
                            AppendString(stream, _FYFQ_FORMAL_3, values);
                        }
                        XmlNode cnode = fqNode.SelectSingleNode("CCriticalSmoke");
                        if (cnode != null)
                        {
                            // Outlet check. If either r or V is missing, only a not-checked line
                            // is written under the same step number.
                            idx++;
                            if (GetAttribute(cnode, "r", "") == string.Empty
                                || GetAttribute(cnode, "V", "") == string.Empty)
                            {
                                AppendH5(stream, idx.ToString() + ". 防烟分区风口最大允许排烟量校核");
                                AppendH5(stream, "未校核");
                            }
                            else
                            {
                                values.Clear();
                                values.Add("idx", idx.ToString() + ".");
                                values.Add("r", GetAttribute(cnode, "r", ""));
                                values.Add("db", GetAttribute(cnode, "Db", ""));
                                values.Add("T", GetAttribute(cnode, "T", ""));
                                values.Add("T0", GetAttribute(cnode, "T0", ""));
                                values.Add("vmax", GetAttribute(cnode, "V", ""));
                                values.Add("vmax1", GetAttribute(cnode, "flpyl", "-"));
                                AppendString(stream, _FYFQ_FORMAL_4, values);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    // Mechanical systems show the code-limited rate only when it is above 0, then
                    // the final partition rate. Natural systems show the effective exhaust area
                    // from zr_yxpymj.
                    if (!bNotYYL)
                    {
                        idx++;
                        AppendH5(stream, idx.ToString() + ". 结果");
                        if (GetAttributeI(sysNode, "sysType", 0) == 1)
                        {
                            double jx_xdpyl = XAPI.xs2d(GetAttribute(fqNode, "jx_xdpyl", ""));
                            if (jx_xdpyl > 0)
                                AppendH5(stream, "规范限定排烟量" + jx_xdpyl.ToString() + " m^3/h");
                            AppendH5(stream, "分区最终排烟量" + GetAttribute(fqNode, "fqPyl", "") + " m^3/h");
                        }
                        else
                        {
                            AppendH5(stream, "有效排烟面积" + GetAttribute(fqNode, "zr_yxpymj", "") + " m^2");
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Part four. It returns without a heading when no exhaust system is flagged. For each
        /// flagged system it writes the name and an optional description table, then calls
        /// formal_py_jx for every Item partition in document order.
        /// </summary>
        private void formula_py(FileStream stream)
        {
            try
            {
                int count = 0;
                foreach (XmlNode node in Data_PY)
                {
                    if (GetAttributeI(node, "tj_pyxtxxjs", 0) == 1)
                    {
                        count++;
                    }
                }
                if (count == 0)
                {
                    return;
                }
                m_ProgressForm.AppendSteeps(count);
                string headTemplate = string.Empty,
                       tailTemplate = string.Empty,
                       rowTemplate = string.Empty,
                       tempFile = path + "_template\\part3_formal.xml";
                GetTableTemplate(tempFile, ref headTemplate, ref rowTemplate, ref tailTemplate);
                AppendH2(stream, "第四部分 建筑排烟系统具体计算");
                foreach (XmlNode node in Data_PY)
                {
                    if (GetAttributeI(node, "tj_pyxtxxjs", 0) == 1)
                    {
                        m_ProgressForm.AddOneSteep();
                        AppendH4(stream, "系统名称：" + GetAttribute(node, "xtname", ""));
                        // The description rows for exhaust systems are written with empty values.
                        if (IsOutput("py_sys_description"))
                        {
                            AppendH3(stream, "【系统说明】");
                            AppendString(stream, _PARTER_TABLE_HEAD1);
                            AppendOneRowXTSM(stream, 1, "系统负担区域", string.Empty);
                            AppendOneRowXTSM(stream, 2, "系统负担高度（m）", string.Empty);
                            AppendOneRowXTSM(stream, 3, "系统负担层数（层）", string.Empty);
                            AppendString(stream, "</w:tbl>");
                        }
                        XmlNodeList fqNodes = node.SelectNodes("Item");
                        foreach (XmlNode fqnode in fqNodes)
                        {
                            formal_py_jx(stream, node, fqnode);
                        }
                    }
                }
            }
            catch (Exception)
            { }
        }
    }
}
