/*
 * Command-line entry point that builds a report document from an XML input. Its arguments are a
 * numeric export type, the XML path and the output path. The type picks a report class whose
 * MakeDocx writes the document, while types 12 and 21 write an intermediate .docx and pass it to
 * RptBase.WordToPDF to produce the output path. The XML input is then deleted and the outcome is
 * shown in message boxes, and any exception ends the run with its message shown.
 */
using System;
using System.IO;
using System.Windows.Forms;
namespace smokeRpt
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // With no arguments the program exits silently, but one or two arguments throw on the
            // missing index, and the catch below reports that.
            if(args.Length==0)
            {
                return;
            }
            int exportType = -1;
            string xmlFile = "nil";
            string tmpDocFile = "nil";
            try
            {
                exportType = int.Parse(args[0]);
                xmlFile = args[1];
                tmpDocFile = Path.GetFullPath(args[2]);
                // Removing any old output first means the later File.Exists check only sees a file
                // written by this run.
                if (File.Exists(tmpDocFile))
                    File.Delete(tmpDocFile);

                bool showDoc = false;
                bool bSuccess = false;
                switch (exportType)
                {
                    case 0:
                        // Only types 0 and 11 set showDoc, so only they offer to open the result.
                        showDoc = true;
                        Rpt_tjsy rpt_tjsy = new Rpt_tjsy();
                        bSuccess = rpt_tjsy.MakeDocx(xmlFile, tmpDocFile);
                        break;
                    case 11:
                        showDoc = true;
                        {
                            RptHdy hdy = new RptHdy();
                            hdy.m_ProgressForm.Show();
                            bSuccess = hdy.MakeDocx(xmlFile, tmpDocFile);
                            hdy.m_ProgressForm.Finish();
                        }
                        break;
                    case 12:
                        showDoc = false;
                        {
                            RptHdy hdy = new RptHdy();
                            hdy.m_ProgressForm.Show();
                            // The intermediate Word file sits beside the target with a .docx
                            // extension, for example C:\out\r.pdf becomes C:\out\r.docx.
                            string wordfile = Path.GetDirectoryName(tmpDocFile) + "\\" + Path.GetFileNameWithoutExtension(tmpDocFile) + ".docx";
                            if (hdy.MakeDocx(xmlFile, wordfile))
                            {
                                hdy.m_ProgressForm.AppendSteeps(10);
                                bSuccess = RptBase.WordToPDF(wordfile, tmpDocFile);
                            }
                            hdy.m_ProgressForm.Finish();
                            // Type 12 confirms success itself, because showDoc is false and the
                            // viewing prompt below is skipped.
                            if (bSuccess)
                            {
                                MessageBox.Show("成功导出报表。");
                            }
                        }
                        break;
                    case 2:
                        {
                            RptFcudc fcu = new RptFcudc();
                            bSuccess = fcu.MakeDocx(xmlFile, tmpDocFile);
                        }
                        break;
                    case 21:
                        {
                            RptFcudc fcu = new RptFcudc();
                            fcu.m_ProgressForm.Show();
                            string wordfile = Path.GetDirectoryName(tmpDocFile) + "\\" + Path.GetFileNameWithoutExtension(tmpDocFile) + ".docx";
                            if (fcu.MakeDocx(xmlFile, wordfile))
                            {
                                fcu.m_ProgressForm.AppendSteeps(10);
                                bSuccess = RptBase.WordToPDF(wordfile, tmpDocFile);    
                            }
                            fcu.m_ProgressForm.Finish();
                        }
                        break;
                    case 3:
                        {
                            RptMssRPU rpu = new RptMssRPU();
                            bSuccess = rpu.MakeDocx(xmlFile, tmpDocFile);
                        }
                        break;
                    default:
                        // An unknown type leaves bSuccess false, so the generic failure message
                        // follows this one.
                        MessageBox.Show("错误的报表类型" + exportType.ToString());
                        break;
                }
                // The input XML is deleted whether generation succeeded or failed, but not when an
                // exception jumped to the catch.
                if (File.Exists(xmlFile))
                    File.Delete(xmlFile);
                if (bSuccess && File.Exists(tmpDocFile))
                {
                    if (showDoc)
                    {
                        if (MessageBox.Show("报表已生成，是否立即查看?", "提示 ", MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            RptBase.OpenDocx(tmpDocFile);
                        }
                    }
                }
                else
                {
                    MessageBox.Show("生成报表失败");
                }               
            }
            catch (Exception ex)
            {
                // A non-numeric first argument also ends here, through int.Parse.
                MessageBox.Show(ex.Message);
            }            
        }
    }
}
