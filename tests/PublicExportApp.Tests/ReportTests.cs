/*
 * End-to-end tests of the report classes. Most tests write an XML command file, with a fresh 40×20
 * PNG in place of every {pic}, and have a report object that points at a template folder under the
 * build output turn it into a .docx in the temp folder. They then read parts of that package as a
 * zip to check text, table markup, merges, page orientation and embedded media. Two tests also
 * export the .docx to PDF through Word and read its text back with pdftotext. Two tests run their
 * reports inside a timer that closes modal forms. Test parallelization is turned off for the
 * assembly, so tests run one at a time.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using System.Xml;
using smokeRpt;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PublicExportApp.Tests
{
    public class ReportTests
    {
        // the build output that holds Template/ and Rpt/, as Application.StartupPath does for the exe
        static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');

        static string NewFile(string ext)
        {
            // The GUID in "N" format is 32 hex digits with no hyphens, so each call names a new
            // file. The file itself is not created here.
            return Path.Combine(Path.GetTempPath(), "rpt" + Guid.NewGuid().ToString("N") + ext);
        }

        static string Input(string xml)
        {
            // Every call draws a new picture, and every {pic} in the given XML points at that same
            // file.
            string pic = NewFile(".png");
            using (Bitmap bmp = new Bitmap(40, 20))
                bmp.Save(pic, ImageFormat.Png);
            string file = NewFile(".xml");
            // File.WriteAllText writes UTF-8 without a byte order mark, which matches the declared
            // encoding.
            File.WriteAllText(file, "<?xml version='1.0' encoding='utf-8'?>" + xml.Replace("{pic}", pic));
            return file;
        }

        // word/document.xml of the report, checked to be well-formed and to hold no unfilled placeholder
        static string Document(string docx, string part = "word/document.xml")
        {
            // If the part is missing, GetEntry returns null and the test fails when it tries to
            // open it.
            using (ZipArchive zip = new ZipArchive(File.OpenRead(docx)))
            using (StreamReader reader = new StreamReader(zip.GetEntry(part).Open()))
            {
                string text = reader.ReadToEnd();
                new XmlDocument().LoadXml(text);
                // The pattern matches the @KEY@ markers that RptBase.GetTemplate replaces, such as
                // "@VALUE@".
                Assert.DoesNotMatch("@[A-Za-z0-9_]+@", text);
                return text;
            }
        }

        static bool HasEntry(string docx, string name)
        {
            using (ZipArchive zip = new ZipArchive(File.OpenRead(docx)))
                return zip.GetEntry(name) != null;
        }

        static string PdfText(string pdf)
        {
            // The "-" output argument makes pdftotext write the text to standard output, which is
            // read to the end. pdftotext must be on the PATH.
            ProcessStartInfo start = new ProcessStartInfo("pdftotext", "\"" + pdf + "\" -");
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            using (Process p = Process.Start(start))
                return p.StandardOutput.ReadToEnd();
        }

        static string Fcu(string xml, string docx)
        {
            RptFcudc fcu = new RptFcudc();
            fcu.path = Dir + "\\Template\\";
            // Returns the given path so callers can pass it straight to Document or HasEntry. A
            // false result from MakeDocx fails the test.
            Assert.True(fcu.MakeDocx(Input(xml), docx));
            return docx;
        }

        static string Hdy(string xml, string docx)
        {
            RptHdy hdy = new RptHdy();
            hdy.path = Dir + "\\Rpt\\hdy\\";
            Assert.True(hdy.MakeDocx(Input(xml), docx));
            return docx;
        }

        static string Tjsy(string xml)
        {
            // Unlike Fcu and Hdy, this helper picks its own output file and returns the checked
            // document text instead of the path.
            Rpt_tjsy tj = new Rpt_tjsy();
            tj.path = Dir + "\\Rpt\\tj\\";
            string docx = NewFile(".docx");
            Assert.True(tj.MakeDocx(Input(xml), docx));
            return Document(docx);
        }

        // closes each message box that a report shows, as OK does, so that a test goes on instead of waiting for a click
        static void Answering(Action run)
        {
            using (Timer timer = new Timer())
            {
                // Polls five times a second.
                timer.Interval = 200;
                // A Windows Forms timer ticks only while this thread runs a message loop, which a
                // modal dialog does while it waits. Each tick closes at most one modal form, and
                // the break also leaves the loop before OpenForms changes under it.
                timer.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms)
                        if (form.Modal)
                        {
                            form.Close();
                            break;
                        }
                };
                timer.Start();
                run();
            }
        }

        static int Count(string text, string part)
        {
            // The number of pieces minus one counts non-overlapping occurrences: "a<x>b<x>" split
            // by "<x>" gives three pieces, so the result is 2.
            return text.Split(new[] { part }, StringSplitOptions.None).Length - 1;
        }

        static string Cells(int fromRow, int toRow, int cols, string prefix)
        {
            string xml = string.Empty;
            // The text is the prefix, row and column run together. Cells(1, 3, 2, "In") gives
            // In11, In12, In21, In22, In31 and In32, and row 15 column 4 with "R" gives R154.
            for (int r = fromRow; r <= toRow; r++)
                for (int c = 1; c <= cols; c++)
                    xml += string.Format("<PrintToTableText nRow='{0}' nCol='{1}' strText='{2}{0}{1}'/>", r, c, prefix);
            return xml;
        }

        /// <summary>
        /// Input fills {pic}, and the caller fills {21} with cells for the copied table 21.
        /// </summary>
        const string FcuInput = @"<MSS>
  <PrintToWordString szStyle='' szText='FCU REPORT'/>
  <PrintToWordString szStyle='标题 1,TITLE 1' szText='Heading one'/>
  <PrintToWordString szStyle='TABLE TITLE1' szText='Table title'/>
  <AddTable nCol='2' nRow='2'><AutoFit/>
    <PrintToTableText nRow='1' nCol='1' strText='Model' Bold='1' align='1'/>
    <PrintToTablePic nRow='2' nCol='2' szFile='{pic}'/>
  </AddTable>
  <AddTable2 nCol='2' nRow='1' colsize0='1' colsize1='3'><PrintToTableText nRow='1' nCol='2' strText='Wide'/></AddTable2>
  <InsertBreakPage/>
  <CopyTable nTableIndex='21'>{21}</CopyTable>
  <CopyTable nTableIndex='8'>
    <PrintToTableText nRow='1' nCol='1' strText='FCU DATA'/>
    <PrintToTableText nRow='16' nCol='1' strText='Left half'/>
    <PrintToTableText nRow='16' nCol='2' strText='Not in the row'/>
    <PrintToTableText nRow='16' nCol='4' strText='Right half'/>
  </CopyTable>
  <PrintPic szFile='{pic}' type='3' align='1'/>
</MSS>";

        [Fact]
        public void FcuReportHoldsEachCommand()
        {
            // Fills rows 1 to 3 of table 21 across two columns.
            string docx = Fcu(FcuInput.Replace("{21}", Cells(1, 3, 2, "In")), NewFile(".docx"));
            string doc = Document(docx);
            foreach (string text in new[] { "FCU REPORT", "Heading one", "Table title", "In11", "In32", "FCU DATA", "Left half", "Right half" })
                Assert.Contains(text, doc);
            // The row-16 text at column 2 must not reach the document, while the texts at columns
            // 1 and 4 of that row must.
            Assert.DoesNotContain("Not in the row", doc);
            // Bold='1' and align='1' on the Model cell must give a centred paragraph with a bold
            // run.
            Assert.Contains("<w:jc w:val=\"center\"/></w:pPr><w:r><w:rPr><w:b/></w:rPr><w:t xml:space=\"preserve\">Model", doc);
            // 2172 and 6517 stand in about a 1:3 ratio, as colsize0 and colsize1 do.
            Assert.Contains("<w:gridCol w:w=\"2172\"/><w:gridCol w:w=\"6517\"/>", doc);
            Assert.Contains("<w:br w:type=\"page\"/>", doc);
            // The two embedded pictures use rId30 and rId31. rId31 must point at media/image3.png
            // in the relationships part, and that file must be in the package.
            Assert.Contains("r:embed=\"rId30\"", doc);
            Assert.Contains("r:embed=\"rId31\"", doc);
            Assert.Contains("Id=\"rId31\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/image\" Target=\"media/image3.png\"",
                Document(docx, "word/_rels/document.xml.rels"));
            Assert.True(HasEntry(docx, "word/media/image3.png"));
            Assert.True(HasEntry(docx, "[Content_Types].xml"));
        }

        [Fact]
        public void RpuReportMergesCellsAndDrawsItsLines()
        {
            string xml = @"<MSS>
  <PrintToWordString szStyle='标题 2,TITLE 2' szText='Schedule'/>
  <AddTable tableName='SCHEDULE OF PACKAGED 1' nCol='3' nRow='2'>
    <SetTabColumnWidth nCol='1' width='2'/><SetTabColumnWidth nCol='2' width='1'/><SetTabColumnWidth nCol='3' width='1'/>
    <PrintToTableText nRow='1' nCol='1' strText='Tag'/><PrintToTableText nRow='1' nCol='2' strText='Span'/>
    <PrintToTablePic nRow='2' nCol='3' szFile='{pic}'/>
    <MergeCell nRow1='1' nCol1='1' nRow2='2' nCol2='1'/><MergeCell nRow1='1' nCol1='2' nRow2='1' nCol2='3'/>
  </AddTable>
  <AddTable2 tableName='Plain' nCol='1' nRow='1'><PrintToTableText nRow='1' nCol='1' strText='Plain'/></AddTable2>
  <InsertBreakPage/>
  <CopyTable nTableIndex='6'><PrintToTableText nRow='1' nCol='1' strText='Group A'/><PrintToTableText nRow='1' nCol='2' strText='Not shown'/>{6}</CopyTable>
  <CopyTable nTableIndex='10'>{10}</CopyTable>
  <PrintPic szFile='{pic}' type='2'/>
</MSS>";
            RptMssRPU rpu = new RptMssRPU();
            rpu.path = Dir + "\\Template\\";
            string docx = NewFile(".docx");
            // Table 6 gets rows 2 to 15 over four columns (R21 to R154) after its own row-1 text.
            // Table 10 gets rows 1 to 4 over two columns (E11 to E42).
            Assert.True(rpu.MakeDocx(Input(xml.Replace("{6}", Cells(2, 15, 4, "R")).Replace("{10}", Cells(1, 4, 2, "E"))), docx));
            string doc = Document(docx);
            foreach (string text in new[] { "Schedule", "Tag", "Span", "Plain", "Group A", "R24", "R154", "E11", "E42" })
                Assert.Contains(text, doc);
            // The row-1 column-2 text of table 6 must not appear.
            Assert.DoesNotContain("Not shown", doc);
            // The 2:1:1 SetTabColumnWidth values come out as 4345, 2172 and 2172.
            Assert.Contains("<w:gridCol w:w=\"4345\"/><w:gridCol w:w=\"2172\"/><w:gridCol w:w=\"2172\"/>", doc);
            // Merging rows 1 to 2 in column 1 starts a vertical merge at Tag. Merging columns 2
            // and 3 of row 1 turns Span into one cell that spans two grid columns.
            Assert.Contains("<w:vMerge w:val=\"restart\"/></w:tcPr><w:p><w:pPr><w:jc w:val=\"left\"/></w:pPr><w:r><w:rPr></w:rPr><w:t xml:space=\"preserve\">Tag", doc);
            Assert.Contains("<w:gridSpan w:val=\"2\"/><w:vMerge w:val=\"restart\"/></w:tcPr><w:p><w:pPr><w:jc w:val=\"left\"/></w:pPr><w:r><w:rPr></w:rPr><w:t xml:space=\"preserve\">Span", doc);
            // The continuation cell below Tag carries a bare vMerge.
            Assert.Contains("<w:vMerge/>", doc);
            // all lines for the schedule, top and bottom only for the other table
            Assert.Equal(1, Count(doc, "<w:insideV "));
            Assert.Equal(2, Count(doc, "<w:top "));
            Assert.Contains("r:embed=\"rId31\"", doc);
            Assert.True(HasEntry(docx, "word/media/image3.png"));
        }

        /// <summary>
        /// Holds an FY_Item for each Type from 0 to 4, plus a second Type 0 item with no children,
        /// and two PY_Item systems. The first PY_Item has one Item for each CSmokeType Type from 0
        /// to 2. {RPT_TJ} is where a test may insert a switch element.
        /// </summary>
        const string TjsyInput = @"<HDY-SMOKE>
  <ProjectReMark name='示例综合楼' city='上海' jzgd='98.5' mj='45000' upcount='28' downcount='3'/>
  <FY_Item xtname='JY-1' Type='0' tj_fyxtxxjs='1' h='90' xtfdcs='28' rl_xtsjfl='36000'>
    <PART_2_1 xtname='JY-1' layer='28' height='90' L1='11.1' Ls='13.3'/>
    <PART_2_3 station='常闭' count='28' single_airflow='1200' size_A='630' size_B='400'/>
    <anterRoom l1_Ak='3.2' l1_v='0.7' l1_N1='3' l3_Af='0.25' l3_N3='25' rl_L1='6.72' rl_L3='0.52' rl_Ls='7.24' rl_gfxdz='24000' rl_xtjsfl='26064'>
      <DoorItem h='2.1' w='1.5' gap_w='0.004'/>
    </anterRoom>
  </FY_Item>
  <FY_Item xtname='JY-2' Type='1' staircaseType='1' tj_fyxtxxjs='1' rl_aqxs='1.2'>
    <upStaircase h='90' xtfdcs='28' l2_A_floor='0.02' l2_dP='6' l2_N2_floor='26' rl_Lj='21312' rl_gfxdz='36000'/>
    <subStaircase h='12' xtfdcs='3' l2_A_floor='0.03' l2_dP='6' l2_N2_floor='2' rl_Lj='8280'/>
  </FY_Item>
  <FY_Item xtname='JY-3' Type='2' tj_fyxtxxjs='1' rl_xtjsfl='18000' rl_xtsjfl='21600'>
    <PART_2_2 mj='600' jsfl='18000' sjfl='21600'/>
    <refugeFloor bn_mj='600' bn_dwmjfl='30'><DoorItem h='2.1' w='1.5' doorCount='2'/></refugeFloor>
  </FY_Item>
  <FY_Item xtname='JY-6' Type='0' tj_fyxtxxjs='1'/>
  <FY_Item xtname='JY-4' Type='3' tj_fyxtxxjs='1'><refugeFloor bn_mj='300' bn_dwmjfl='25'/></FY_Item>
  <FY_Item xtname='JY-5' Type='4' tj_fyxtxxjs='1' rl_xtjsfl='19440'><refugeFloorAnterRoom bnzdqs_kxqsssmzdmj='5.4' bnzdqs_mddmfs='1.0'/></FY_Item>
  <PY_Item xtname='PY-1' sysType='1' tj_pyxtxxjs='1' jx_xtjspyl='125000' jx_xtsjpyl='150000'>
    <Item fqname='FQ-A' kjjgd='6' jzcs_s='商店' pyfqArea='900' fqPyl='108000' jx_xdpyl='107000' jx_gsjspyl='108000'>
      <CSmokeType Type='0' type_s='轴对称型烟羽流' Qc='5600' Mp='23.7' zdc_z='4.5' zdc_Z1='3.2' zdc_Qc='5600' zdc_mp='23.7' dt='236' T0='293.15' T='529.15' p0='1.2'/>
      <CRsfslData rsfslzzz='8' bUsejsz='1' rsfsltime='600' cof='0.047' rsfsljsz='16.9' rsfslxdz='8'/>
      <CCriticalSmoke station='1' a='800' b1='800' Count='12' r='1.0' Db='1.2' DT='236' T0='293.15' V='3.9' T='529.15' flpyl='2.5'/>
      <BFSysJX airflow='54000' size_A='1000' size_B='800' count='4'/>
    </Item>
    <Item fqname='FQ-B' jzcs_s='办公' pyfqArea='0' fqPyl='60000'>
      <CSmokeType Type='1' type_s='阳台溢出型烟羽流' Mp='17.2' ytx_w='4' ytx_b='1' ytx_W='5' ytx_Q='3000' ytx_Zb='2' ytx_H1='3' ytx_mp='17.2' dt='122'/>
    </Item>
    <Item fqname='FQ-C' jzcs_s='汽车库' fqPyl='30000'>
      <CSmokeType Type='2' type_s='窗口型烟羽流' Mp='9.9' ck_Aw='4' ck_Hw='2' ck_aw='0.87' ck_Zw='1.5' ck_mp='9.9' dt='101'/>
    </Item>
  </PY_Item>
  <PY_Item xtname='ZR-1' sysType='0' tj_pyxtxxjs='1'><Item fqname='FQ-D' jzcs_s='中庭' xt_yxpymj='45' zr_yxpymj='46'/></PY_Item>
  {RPT_TJ}
</HDY-SMOKE>";

        [Fact]
        public void SmokeCalculationHoldsEachSystemKind()
        {
            string doc = Tjsy(TjsyInput.Replace("{RPT_TJ}", string.Empty));
            // Several expected strings echo input values. For example, "600 × 30 = 18000" uses
            // JY-3's bn_mj, bn_dwmjfl and rl_xtjsfl, "5.4 × 1.0 × 3600 = 19440" uses JY-5's
            // values, and "630x400" uses size_A and size_B from PART_2_3.
            foreach (string text in new[] {
                "第一部分 项目概况及设计依据", "示例综合楼", "GB 51251-2017", "JY-1", "常闭", "630x400", "避难层（间）",
                "3.2*0.7*3", "0.083*0.25*25", "地上楼梯间", "地下楼梯间", "0.827 × 0.03 × 6^(1/2) × 1.25 × 2", "43200",
                "600 × 30 = 18000", "300 × 25", "5.4 × 1.0 × 3600 = 19440",
                "PY-1（汽车库）", "FQ-A（通过）", "800x800", "FQ-C（未通过）", "54000", "1000x800", "FQ-D",
                "第四部分 建筑排烟系统具体计算", "热释放速率Q（MW）计算值", "120.00", "0.071 × 5600^(1/3) × 4.5^(5/3)",
                "(3000 × 5²)^(1/3) × (2 + 2 × 3)", "(1.5 + 0.87)^(5/3)", "23.7*529.15/1.2*293.15", "4.16 × 1.0 × 1.2^(5/2)", "有效排烟面积46" })
                Assert.Contains(text, doc);
            // part two in landscape, parts three and four back in portrait
            Assert.Equal(1, Count(doc, "w:orient=\"landscape\""));
            // The body must end with a portrait section as its final sectPr, with width 11906
            // smaller than height 16838.
            Assert.EndsWith("<w:pgSz w:w=\"11906\" w:h=\"16838\"/><w:pgMar w:top=\"1440\" w:right=\"1440\" w:bottom=\"1440\" w:left=\"1440\" w:header=\"851\" w:footer=\"992\" w:gutter=\"0\"/></w:sectPr></w:body></w:document>", doc);
        }

        [Fact]
        public void SmokeCalculationLeavesOutSwitchedOffParts()
        {
            // Six switches are set to '0' as attributes of RPT_TJ.
            string doc = Tjsy(TjsyInput.Replace("{RPT_TJ}", "<RPT_TJ outputPrjInfo='0' outputCriterion='0' sys_fyxijshz='0' tj_fyxtxxjs='0' fy_sys_description='0' py_sys_know_conditions='0'/>"));
            // Each switched-off section must be absent while the rest of the report is kept.
            foreach (string text in new[] { "示例综合楼", "第一部分", "GB 51251-2017", "【防烟系统计算汇总】", "第三部分", "热释放速率Q（MW）计算值" })
                Assert.DoesNotContain(text, doc);
            foreach (string text in new[] { "第二部分", "【正压风口风量计算汇总】", "第四部分", "【系统说明】", "（一）计算过程", "0.071 × 5600^(1/3)" })
                Assert.Contains(text, doc);
            // part two in landscape up to part four
            Assert.Equal(1, Count(doc, "w:orient=\"landscape\""));
        }

        /// <summary>
        /// {header} sets the root's header attribute, and HdyReport fills {division}. '&amp;#xA;'
        /// puts a line feed inside strIntro, and the test expects each line's text.
        /// </summary>
        const string HdyInput = @"<HDY-SMOKE header='{header}'>
  <Title value='项目概况'/>
  <NewReport value='ProjectInfo.frx'><SetParamS ParamName='strIntro' value='第一行&#xA;第二行'/></NewReport>
  <Title value='机械加压送风量计算汇总'/>
  <NewReport value='Prevention.frx'>
    <TableTitle value='系统编号'/><TableTitle value='服务区域'/><TableTitle value='计算风量'/>
    <SetDataSetS row='0' col='0' value='JY-1'/><SetDataSetS row='0' col='1' value='前室'/><SetDataSetS row='0' col='2' value='3.3'/>
    <SetDataSetS row='1' col='0' value='JY-1'/><SetDataSetS row='1' col='1' value='楼梯间'/><SetDataSetS row='1' col='2' value='3.5'/>
    <SetDataSetS row='2' col='0' value='JY-2'/><SetDataSetS row='2' col='1' value='合用前室'/><SetDataSetS row='2' col='2' value='4.4'/>
  </NewReport>
  <Title value='机械排烟系统划分表'/>
  <NewReport value='SystemDivision.frx'>{division}</NewReport>
  <NewReport value='Datalist.frx'>
    <SetParamS ParamName='title' value='系统参数表'/>
    <SetDataSetS row='0' col='0' value='系统A'/><SetDataSetS row='0' col='1' value='风机参数'/><SetDataSetS row='0' col='2' value='风量 12000'/>
    <SetDataSetS row='0' col='3' value='1'/><SetDataSetS row='0' col='4' value='系统A说明'/>
  </NewReport>
  <outputCriterion outputCriterion_py='1' outputCriterion_fy='0'/>
</HDY-SMOKE>";

        static string HdyReport(string header)
        {
            string division = string.Empty;
            // Builds fourteen titled columns, T0 to T13, in one row. Each value is D plus the
            // column number, except column 10, which holds the system name.
            for (int col = 0; col < 14; col++)
                division += string.Format("<TableTitle value='T{0}'/><SetDataSetS row='0' col='{0}' value='{1}'/>", col, col == 10 ? "排烟系统PY-1" : "D" + col);
            return Document(Hdy(HdyInput.Replace("{header}", header).Replace("{division}", division), NewFile(".docx")));
        }

        [Fact]
        public void SmokeReportHoldsEachCommand()
        {
            string doc = HdyReport("1");
            // The division row is expected as one line that joins column 10's value with columns
            // 11, 13 and 12, and T10 itself must not be printed.
            foreach (string text in new[] { "项目概况", "第一行", "第二行", "机械加压送风量计算汇总", "系统编号", "合用前室", "4.4",
                "机械排烟系统划分表", "D9", "排烟系统PY-1  计算排烟量：D11  设计排烟量：D13  安全系数：D12", "系统参数表", "风机参数", "风量 12000", "系统A说明",
                "计算依据", "第4章 排烟系统设计" })
                Assert.Contains(text, doc);
            Assert.DoesNotContain("第3章", doc);
            Assert.DoesNotContain("T10", doc);
            // JY-1 spans its two rows
            Assert.Contains("<w:vMerge w:val=\"restart\"/><w:vAlign w:val=\"center\"/></w:tcPr><w:p><w:pPr><w:jc w:val=\"center\"/></w:pPr><w:r><w:t xml:space=\"preserve\">JY-1", doc);
            // JY-1 fills rows 0 and 1 of column 0, so it must be printed once, in a cell that
            // starts a vertical merge.
            Assert.Equal(1, Count(doc, "JY-1"));
            // landscape for the summaries, with the page footer, and portrait again for the data list
            Assert.Contains("<w:footerReference w:type=\"default\" r:id=\"rId2\"/><w:pgSz w:w=\"16838\" w:h=\"11906\" w:orient=\"landscape\"/>", doc);
            // Exactly two sections must carry the footer reference.
            Assert.Equal(2, Count(doc, "<w:footerReference "));
        }

        [Fact]
        public void SmokeReportWithoutHeaderHasNoFooter()
        {
            string doc = HdyReport("0");
            Assert.Contains("w:orient=\"landscape\"", doc);
            // With header '0' the landscape section is still there, but no section carries a
            // footer.
            Assert.DoesNotContain("footerReference", doc);
        }

        // the .docx beside the PDF, as Program writes it for types 12 and 21, then Word's PDF of it
        static string AsPdf(Action<string> makeDocx)
        {
            string pdf = NewFile(".pdf");
            // The .docx sits in the same temp folder as the PDF and shares its name.
            string docx = Path.GetDirectoryName(pdf) + "\\" + Path.GetFileNameWithoutExtension(pdf) + ".docx";
            makeDocx(docx);
            // WordToPDF shows its error in a dialog and returns false if Word cannot open or
            // export the file.
            Assert.True(RptBase.WordToPDF(docx, pdf));
            return PdfText(pdf);
        }

        [Fact]
        public void SmokeReportAsPdf()
        {
            // An empty division leaves SystemDivision.frx with no titles or data.
            string text = AsPdf(docx => Hdy(HdyInput.Replace("{header}", "1").Replace("{division}", string.Empty), docx));
            Assert.Contains("机械加压送风量计算汇总", text);
            Assert.Contains("合用前室", text);
        }

        [Fact]
        public void FcuReportAsPdf()
        {
            string text = AsPdf(docx => Fcu(FcuInput.Replace("{21}", Cells(1, 3, 2, "In")), docx));
            Assert.Contains("FCU REPORT", text);
            Assert.Contains("Right half", text);
        }

        [Fact]
        public void UnreadableInputGivesNoReport()
        {
            // '<MSS>' is not well-formed XML, so each report must return false, and no docx may be
            // left at the target path.
            string input = NewFile(".xml");
            File.WriteAllText(input, "<MSS>");
            string docx = NewFile(".docx");
            RptFcudc fcu = new RptFcudc();
            fcu.path = Dir + "\\Template\\";
            RptMssRPU rpu = new RptMssRPU();
            rpu.path = Dir + "\\Template\\";
            RptHdy hdy = new RptHdy();
            hdy.path = Dir + "\\Rpt\\hdy\\";
            // Runs inside Answering so that a modal form opened by a failing report does not block
            // the test.
            Answering(() =>
            {
                Assert.False(fcu.MakeDocx(input, docx));
                Assert.False(rpu.MakeDocx(input, docx));
                Assert.False(hdy.MakeDocx(input, docx));
            });
            Assert.False(File.Exists(docx));
        }

        [Fact]
        public void ReportObjectMakesASecondReport()
        {
            RptFcudc fcu = new RptFcudc();
            fcu.path = Dir + "\\Template\\";
            RptMssRPU rpu = new RptMssRPU();
            rpu.path = Dir + "\\Template\\";
            string xml = "<MSS><PrintToWordString szText='Again'/></MSS>";
            Answering(() =>
            {
                // Each object makes two reports in turn, so whatever the first run leaves in the
                // object must not stop the second.
                for (int i = 0; i < 2; i++)
                {
                    Assert.True(fcu.MakeDocx(Input(xml), NewFile(".docx")));
                    Assert.True(rpu.MakeDocx(Input(xml), NewFile(".docx")));
                }
            });
        }
    }
}
