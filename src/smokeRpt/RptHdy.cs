/*
 * Builds a Word .docx report from a project XML file by unpacking a template package, rewriting
 * its word/document.xml, and zipping it back. MakeDocx first calls InitValue to load the XML
 * fragments from the template files and ReadPrj to load the project's child nodes, then walks
 * those nodes in order and appends a title, parameter blocks, tables or criterion sections for
 * each one. Every fragment is a template string whose placeholders such as @VALUE@, @WIDTH@ and
 * @MERGE@ are filled through GetTemplate. The inherited m_bPageRotate flag carries the current
 * page orientation from one step to the next: AppendTitle changes it, AppendtblGrid reads it for
 * column widths, and MakeDocx reads it to pick the closing section tail.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace smokeRpt
{
	/// <summary>
	/// Report writer for the HDY-SMOKE project format; its fragment fields stay empty until
	/// InitValue has run.
	/// </summary>
	internal class RptHdy : RptBase
	{
		/// <summary>
		/// Child nodes of the project's root element, set by ReadPrj and iterated once by MakeDocx.
		/// </summary>
		public XmlNodeList Items = null;
		private string _MAIN_TITLE = string.Empty;
		private string _TITLE = string.Empty;
		private string _TEXT = string.Empty;
		private string _FOOT = string.Empty;
		/// <summary>
		/// Total table-grid width used when pages are not rotated (PageWidthZ) and when they are
		/// rotated (PageWidthH); AppendtblGrid divides it among the visible columns.
		/// </summary>
		public int PageWidthZ = 11906;
		public int PageWidthH = 15378;
		/// <summary>
		/// XML fragments read from the template files by InitValue and later filled in with
		/// GetTemplate.
		/// </summary>
		private string _PCT_TABLE = string.Empty;
		private string page_header_footer = string.Empty;
		private string project_info_p = string.Empty;
		private string Datalist_Table = string.Empty;
		private string system_msg_p = string.Empty;
		private string SYSTEM_NAME_ROW = string.Empty;
		private string system_info_p = string.Empty;
		private string SYSTEM_INFO = string.Empty;
		private string parameter_type_row = string.Empty;
		private string parameter_p = string.Empty;
		private string parameter_row = string.Empty;
		private string table_head = string.Empty;
		private string table_title_row = string.Empty;
		private string table_title_col = string.Empty;
		private string table_title_col_p = string.Empty;
		private string table_value_cell = string.Empty;
		private string table_value_cell_p = string.Empty;
		private string table_value_merge_p = string.Empty;
		private string table_group_row = string.Empty;
		/// <summary>
		/// Relative column weights per table type, read by XCOLS and turned into absolute widths by
		/// AppendtblGrid.
		/// </summary>
		private List<double> Prevention_cols = new List<double>();
		private List<double> Mechanical_cols = new List<double>();
		private List<double> SystemDivision_cols = new List<double>();
		private List<double> Natural_cols = new List<double>();
		/// <summary>
		/// Header row height per table type; AppendTableTitle writes nothing for a type that is not
		/// a key here.
		/// </summary>
		private Dictionary<string, int> TableTitleHeightMap = new Dictionary<string, int>();
		/// <summary>
		/// Root folder holding the template package _rpt.docx and the _template subfolder.
		/// </summary>
		public string path = (Application.StartupPath + "\\Rpt\\hdy\\");
		/// <summary>
		/// Returns false after showing a message if either template file is missing or reading
		/// fails, and MakeDocx then stops before touching the output.
		/// </summary>
		private bool InitValue()
		{
			try
			{
				// The map is cleared first because Add throws on a duplicate key, which would make
				// a second report run on the same instance fail.
				this.TableTitleHeightMap.Clear();
				this.TableTitleHeightMap.Add("Prevention", 533);
				this.TableTitleHeightMap.Add("Mechanical", 983);
				this.TableTitleHeightMap.Add("Natural", 533);
				this.TableTitleHeightMap.Add("SystemDivision", 533);
				// The first template file supplies the page, title and table fragments plus the
				// column weight lists.
				string text = this.path + "\\_template\\template.xml";
				if (!File.Exists(text))
				{
					MessageBox.Show("缺少文件：" + text);
					return false;
				}
				string text2 = File.ReadAllText(text);
				this._MAIN_TITLE = base.XMID(text2, "MAIN_TITLE");
				this._TITLE = base.XMID(text2, "TITLE");
				this._TEXT = base.XMID(text2, "TEXT");
				this._FOOT = base.XMID(text2, "FOOT");
				this._NEW_PAGE = base.XMID(text2, "NEW_PAGE");
				this._NEW_PAGE_Z_H = base.XMID(text2, "NEW_PAGE_Z_H");
				this._NEW_PAGE_Z_H_TAIL = base.XMID(text2, "NEW_PAGE_Z_H_TAIL");
				this._NEW_PAGE_H_Z = base.XMID(text2, "NEW_PAGE_H_Z");
				this._NEW_PAGE_H_Z_TAIL = base.XMID(text2, "NEW_PAGE_H_Z_TAIL");
				this._PCT_TABLE = base.XMID(text2, "PCT_TABLE");
				this.project_info_p = base.XMID(text2, "project_info_p");
				this.page_header_footer = base.XMID(text2, "page_header_footer");
				this.table_head = base.XMID(text2, "table_head");
				this.table_title_row = base.XMID(text2, "table_title_row");
				this.table_title_col = base.XMID(text2, "table_title_col");
				this.table_title_col_p = base.XMID(text2, "table_title_col_p");
				this.table_value_cell = base.XMID(text2, "table_value_cell");
				this.table_value_cell_p = base.XMID(text2, "table_value_cell_p");
				this.table_value_merge_p = base.XMID(text2, "table_value_merge_p");
				this.table_group_row = base.XMID(text2, "table_group_row");
				// XCOLS fills each list by reference, one list of column weights per table type.
				base.XCOLS(ref this.Prevention_cols, text2, "Prevention_cols");
				base.XCOLS(ref this.Mechanical_cols, text2, "Mechanical_cols");
				base.XCOLS(ref this.SystemDivision_cols, text2, "SystemDivision_cols");
				base.XCOLS(ref this.Natural_cols, text2, "Natural_cols");
				// The second template file supplies only the fragments used by the Datalist
				// report.
				text = this.path + "\\_template\\Datalist_temp.xml";
				if (!File.Exists(text))
				{
					MessageBox.Show("缺少文件：" + text);
					return false;
				}
				text2 = File.ReadAllText(text);
				this.Datalist_Table = base.XMID(text2, "Datalist_Table");
				this.system_msg_p = base.XMID(text2, "system_msg_p");
				this.SYSTEM_NAME_ROW = base.XMID(text2, "SYSTEM_NAME_ROW");
				this.system_info_p = base.XMID(text2, "system_info_p");
				this.SYSTEM_INFO = base.XMID(text2, "SYSTEM_INFO");
				this.parameter_type_row = base.XMID(text2, "parameter_type_row");
				this.parameter_p = base.XMID(text2, "parameter_p");
				this.parameter_row = base.XMID(text2, "parameter_row");
				return true;
			}
			catch (Exception ee)
			{
				MessageBox.Show(ee.Message);
				return false;
			}
		}
		/// <summary>
		/// Loads the project into the inherited Prjxml document; a missing HDY-SMOKE root throws on
		/// ChildNodes, and that is caught and reported as false.
		/// </summary>
		private bool ReadPrj(string prjpath)
		{
			try
			{
				this.Prjxml.Load(prjpath);
				// Only the direct children of the root are kept; MakeDocx handles the names Title,
				// NewReport and outputCriterion and skips any other.
				this.Items = this.Prjxml.SelectSingleNode("/HDY-SMOKE").ChildNodes;
				return true;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
				return false;
			}
		}
		/// <summary>
		/// An empty rptPath writes _rpt.docx into the report folder. Returns false if setup fails
		/// or any step throws; on failure the work folder is removed when deleteDir allows it.
		/// </summary>
		public bool MakeDocx(string prjpath, string rptPath = "")
		{
			// An existing report is removed before anything else, so a failed run leaves no
			// earlier file at that path.
			if (File.Exists(rptPath))
			{
				File.Delete(rptPath);
			}
			if (!this.InitValue() || !this.ReadPrj(prjpath))
			{
				return false;
			}
			else
			{
				bool bDelete = true;
				try
				{
					this._docxPath = rptPath;
					if (rptPath == string.Empty)
					{
						this._docxPath = this.path + "\\_rpt.docx";
					}
					// The work folder sits beside the output file and is named after it, for
					// example C:\out\a.docx unpacks into C:\out\a.
					this._docxDir = Path.GetDirectoryName(this._docxPath) + "\\" + Path.GetFileNameWithoutExtension(this._docxPath);
					if (Directory.Exists(this._docxDir))
					{
						RptBase.DeleteFolder(this._docxDir);
					}
					// The template package is unpacked so that only its word/document.xml has to
					// be replaced and every other part is kept.
					FileAsssit.UnZipFile(this.path + "\\_rpt.docx", this._docxDir);
					string documentpath = this._docxDir + "\\word\\document.xml";
					// The copied document.xml holds the opening of the body, and everything
					// written below is appended after it.
					File.Copy(this.path + "_template\\document.xml", documentpath, true);
					using (FileStream stream = File.OpenWrite(documentpath))
					{
						// Moving to the end makes every AppendString write follow the copied
						// template content instead of overwriting it.
						stream.Position = stream.Length;
						bool bHeader = base.GetAttributeI(this.Prjxml.SelectSingleNode("/HDY-SMOKE"), "header", 1) == 1;
						// Both root attributes default to 1 when absent, which means header and
						// footer are shown and the work folder and project file are deleted after
						// zipping.
						bDelete = (base.GetAttributeI(this.Prjxml.SelectSingleNode("/HDY-SMOKE"), "deleteDir", 1) == 1);
						// Clearing the fragment makes every orientation switch in AppendTitle
						// insert a section break without header and footer.
						if (!bHeader)
						{
							this.page_header_footer = string.Empty;
						}
						this.m_ProgressForm.AddOneSteep("数据收集");
						this.m_ProgressForm.InitMaxValue(this.Items.Count);
						// Nodes are written strictly in project order, with one progress step per
						// node to match the maximum set just above.
						foreach (XmlNode node in this.Items)
						{
							switch (node.Name)
							{
								case "Title":
									this.AppendTitle(this.GetAttribute(node, "value", ""), stream);
									break;
								case "NewReport":
									this.NewReport(node, stream);
									break;
								case "outputCriterion":
									this.outputCriterion(node, stream);
									break;
							}
							this.m_ProgressForm.AddOneSteep("");
						}
						// The closing tail has to match the orientation that is active after the
						// last node; otherwise the final section would carry the wrong page
						// layout.
						if (!this.m_bPageRotate)
						{
							this.AppendString(stream, this._NEW_PAGE_H_Z_TAIL);
						}
						else
						{
							this.AppendString(stream, this._NEW_PAGE_Z_H_TAIL);
						}
						// FOOT closes the body that the copied document.xml opened.
						this.AppendString(stream, this._FOOT);
						stream.Flush();
						stream.Dispose();
						this.m_ProgressForm.AddOneSteep("");
					}
					this.m_ProgressForm.AddOneSteep("报表合成");
					// The work folder is zipped back over the output path, and that becomes the
					// finished .docx.
					FileAsssit.ZipFile(this._docxDir, this._docxPath);
					// The project file is deleted together with the work folder only when
					// deleteDir is 1.
					if (bDelete && Directory.Exists(this._docxDir))
					{
						RptBase.DeleteFolder(this._docxDir);
						File.Delete(prjpath);
					}
					return true;
				}
				catch (Exception ex)
				{
					// On failure the same cleanup runs, and the progress form is closed before the
					// error message is shown.
					if (bDelete && Directory.Exists(this._docxDir))
					{
						RptBase.DeleteFolder(this._docxDir);
						if (File.Exists(prjpath))
						{
							File.Delete(prjpath);
						}
					}
					this.m_ProgressForm.Finish();
					MessageBox.Show(ex.Message);
					return false;
				}
			}
		}
		/// <summary>
		/// Produces one copy of temp per non-empty line of value, for example
		/// "a&amp;#xA;&amp;#xA;b" gives two copies filled with "a" and "b". A value with no text
		/// gives a single copy filled with an empty string, so the placeholder never stays
		/// unfilled.
		/// </summary>
		private string SplitValueToTemp(string temp, string value)
		{
			// Line breaks can arrive as the literal entity text, so they are turned into real
			// newlines before splitting.
			value = value.Replace("&#xA;", "\n");
			string ret = string.Empty;
			foreach (string strValue in value.Split('\n'))
			{
				if (strValue != string.Empty)
				{
					ret += this.GetTemplate(temp, strValue, "@VALUE@");
				}
			}
			if (ret == string.Empty)
			{
				ret = this.GetTemplate(temp, string.Empty, "@VALUE@");
			}
			return ret;
		}
		/// <summary>
		/// An empty title writes nothing and leaves the orientation unchanged.
		/// </summary>
		private void AppendTitle(string title, FileStream stream)
		{
			if (title != string.Empty)
			{
				// These four summary titles need rotated pages, so the first of them after normal
				// pages inserts a section break that rotates the layout, and later ones reuse the
				// current section.
				if (title == "机械加压送风量计算汇总" || title == "机械排烟系统计算汇总" || title == "自然排烟系统计算汇总" || title == "机械排烟系统划分表")
				{
					// The break is written before the title, so the title opens the new section;
					// any other title switches back through the reverse break.
					if (!this.m_bPageRotate)
					{
						this.AppendString(stream, this.GetTemplate(this._NEW_PAGE_Z_H, this.page_header_footer, "@VALUE@"));
						this.m_bPageRotate = true;
					}
				}
				else if (this.m_bPageRotate)
				{
					this.AppendString(stream, this.GetTemplate(this._NEW_PAGE_H_Z, this.page_header_footer, "@VALUE@"));
					this.m_bPageRotate = false;
				}
				this.AppendString(stream, this.GetTemplate(this._TITLE, title, "@VALUE@"));
			}
		}
		/// <summary>
		/// Returns a w:tblGrid element and fills colW with a narrower cell width per shown column
		/// index; on any exception it returns an empty string.
		/// </summary>
		public string AppendtblGrid(List<double> colpres, List<int> colidx, ref Dictionary<int, int> colW)
		{
			try
			{
				string ret = "<w:tblGrid>";
				// The width follows the current orientation, so AppendTitle must run for the
				// section before its table is built.
				int DocW = this.m_bPageRotate ? this.PageWidthH : this.PageWidthZ;
				double SumW = 0.0;
				for (int i = 0; i < colpres.Count; i++)
				{
					if (colidx.Contains(i))
					{
						SumW += colpres[i];
					}
				}
				// Example, not rotated, colpres {2,1,1}, colidx {0,2}: SumW 3, so column 0 gets
				// (int)(11906*2/3)=7937 and column 2 gets 3968; colW becomes {0:2619, 2:1309}.
				for (int i = 0; i < colpres.Count; i++)
				{
					if (colidx.Contains(i))
					{
						int width = (int)(DocW * (colpres[i] / SumW));
						ret += string.Format("<w:gridCol w:w=\"{0}\"/>", width);
						// colW keys follow ascending column index, and AppendTableTitle and the
						// cell writers rely on that to match header and value widths.
						colW.Add(i, (int)(width * 0.33));
					}
				}
				ret += "</w:tblGrid>";
				return ret;
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}
		/// <summary>
		/// Builds the header row: heights come from TableTitleHeightMap, and the name of each
		/// column in colW is taken from the TableTitle child at the same position.
		/// </summary>
		private string AppendTableTitle(XmlNode node, string type, Dictionary<int, int> colW)
		{
			try
			{
				// A type without a height entry gets no header row at all.
				if (!this.TableTitleHeightMap.ContainsKey(type))
				{
					return string.Empty;
				}
				else
				{
					List<string> titles = new List<string>();
					foreach (XmlNode subNode in node.SelectNodes("TableTitle"))
					{
						titles.Add(this.GetAttribute(subNode, "value", ""));
					}
					string strTitle = this.GetTemplate(this.table_title_row, this.TableTitleHeightMap[type].ToString(), "@HEIGHT@");
					// The header cells use the same width and order as the data cells, because
					// both are read from colW.
					foreach (int key in colW.Keys)
					{
						if (key >= titles.Count)
						{
							MessageBox.Show(string.Format("xml中的报表头重无{0}列名称", key));
						}
						string TitleColParameter = this.SplitValueToTemp(this.table_title_col_p, titles[key]);
						strTitle += this.GetTemplate(this.table_title_col, TitleColParameter, "@VALUE@", colW[key].ToString(), "@WIDTH@");
					}
					strTitle += "</w:tr>";
					return strTitle;
				}
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}
		/// <summary>
		/// Writes a Prevention, Mechanical or Natural table: grid, header, then data rows grouped
		/// by the text of column 0. In a group of two or more rows, the listed merge columns are
		/// merged vertically from the first row down.
		/// </summary>
		private void AppendTablew(FileStream stream, XmlNode node, string type, Dictionary<int, Dictionary<int, string>> colvalues, List<int> colidx)
		{
			try
			{
				Dictionary<string, List<Dictionary<int, string>>> DicGroupTable = new Dictionary<string, List<Dictionary<int, string>>>();
				int groupidx = 0;
				bool bAutoW = false;
				List<int> mergecols = new List<int>();
				Dictionary<int, int> colW = new Dictionary<int, int>();
				// bAutoW is false here, so @autofix@ is filled with an empty string and no fixed
				// layout element is added.
				string fixW = bAutoW ? "<w:tblLayout w:type=\"fixed\"/>" : "";
				this.AppendString(stream, this.GetTemplate(this.table_head, fixW, "@autofix@"));
				// Each type fixes which column indexes may merge; Natural merges none. A type
				// matching none of the three gets no grid, so colW stays empty.
				if (type != null)
				{
					if (!(type == "Prevention"))
					{
						if (!(type == "Mechanical"))
						{
							if (type == "Natural")
							{
								this.AppendString(stream, this.AppendtblGrid(this.Natural_cols, colidx, ref colW));
							}
						}
						else
						{
							mergecols.Add(0);
							mergecols.Add(13);
							mergecols.Add(14);
							mergecols.Add(15);
							mergecols.Add(16);
							this.AppendString(stream, this.AppendtblGrid(this.Mechanical_cols, colidx, ref colW));
						}
					}
					else
					{
						mergecols.Add(0);
						mergecols.Add(5);
						mergecols.Add(6);
						this.AppendString(stream, this.AppendtblGrid(this.Prevention_cols, colidx, ref colW));
					}
				}
				// Rows with the same column 0 text are collected into one group; a row without
				// column 0 throws and is reported by the outer catch.
				foreach (KeyValuePair<int, Dictionary<int, string>> colvalue in colvalues)
				{
					Dictionary<int, string> colnames = colvalue.Value;
					string strGroup = colnames[groupidx];
					if (!DicGroupTable.ContainsKey(strGroup))
					{
						DicGroupTable.Add(strGroup, new List<Dictionary<int, string>>());
					}
					DicGroupTable[strGroup].Add(colnames);
				}
				this.AppendString(stream, this.AppendTableTitle(node, type, colW));
				foreach (KeyValuePair<string, List<Dictionary<int, string>>> GroupTable in DicGroupTable)
				{
					List<Dictionary<int, string>> DataTable = GroupTable.Value;
					// A group with one row never merges, so each of its cells keeps its own value.
					bool bMerge = DataTable.Count > 1;
					foreach (Dictionary<int, string> rowvalue in DataTable)
					{
						this.AppendString(stream, this.GetTemplate(this.table_title_row, "308", "@HEIGHT@"));
						foreach (int key2 in rowvalue.Keys)
						{
							try
							{
								string TableColParameter = this.SplitValueToTemp(this.table_value_cell_p, rowvalue[key2]);
								string mergeinfo = string.Empty;
								if (mergecols.Contains(key2))
								{
									if (bMerge)
									{
										// Reference comparison picks the group's first row, which
										// starts the merge. Later rows continue it and get the
										// empty merge paragraph in place of their value.
										if (rowvalue == DataTable[0])
										{
											mergeinfo = "<w:vMerge w:val=\"restart\"/>";
										}
										else
										{
											mergeinfo = "<w:vMerge/>";
											TableColParameter = this.table_value_merge_p;
										}
									}
								}
								string strRow = this.table_value_cell;
								// A column missing from colW throws inside the per-cell try, which
								// shows a message and skips that cell while the row goes on.
								strRow = this.GetTemplate(strRow, colW[key2].ToString(), "@WIDTH@");
								strRow = this.GetTemplate(strRow, mergeinfo, "@MERGE@");
								strRow = this.GetTemplate(strRow, TableColParameter, "@VALUE@");
								this.AppendString(stream, strRow);
							}
							catch (Exception ee)
							{
								MessageBox.Show(ee.Message);
							}
						}
						this.AppendString(stream, "</w:tr>");
					}
				}
				this.AppendString(stream, "</w:tbl>");
			}
			catch (Exception ee)
			{
				MessageBox.Show(ee.Message);
			}
		}
		/// <summary>
		/// Writes the SystemDivision table, grouping rows by column 10, then column 0, then column
		/// 1. Column 0 is merged over all rows sharing its value within a column 10 group; columns
		/// 1, 7, 8 and 9 are merged within each column 1 list; a summary row closes each column 10
		/// group.
		/// </summary>
		private void AppendTablewSystemDivision(FileStream stream, XmlNode node, string type, Dictionary<int, Dictionary<int, string>> colvalues, List<int> colidx)
		{
			try
			{
				Dictionary<string, Dictionary<string, Dictionary<string, List<Dictionary<int, string>>>>> DicGroupTable = new Dictionary<string, Dictionary<string, Dictionary<string, List<Dictionary<int, string>>>>>();
				int groupidx = 10;
				int QfbmIndex = 0;
				int SsbmIndex = 1;
				bool bAutoW = false;
				List<int> mergecols = new List<int>();
				Dictionary<int, int> colW = new Dictionary<int, int>();
				string fixW = bAutoW ? "<w:tblLayout w:type=\"fixed\"/>" : "";
				this.AppendString(stream, this.GetTemplate(this.table_head, fixW, "@autofix@"));
				mergecols.Add(0);
				mergecols.Add(1);
				mergecols.Add(7);
				mergecols.Add(8);
				mergecols.Add(9);
				this.AppendString(stream, this.AppendtblGrid(this.SystemDivision_cols, colidx, ref colW));
				// Each row must hold columns 10, 0 and 1, or the outer catch ends the whole table
				// with a message.
				foreach (KeyValuePair<int, Dictionary<int, string>> colvalue in colvalues)
				{
					Dictionary<int, string> colnames = colvalue.Value;
					string strGroup = colnames[groupidx];
					string strQfbm = colnames[QfbmIndex];
					string strSsbm = colnames[SsbmIndex];
					if (!DicGroupTable.ContainsKey(strGroup))
					{
						DicGroupTable.Add(strGroup, new Dictionary<string, Dictionary<string, List<Dictionary<int, string>>>>());
					}
					if (!DicGroupTable[strGroup].ContainsKey(strQfbm))
					{
						DicGroupTable[strGroup].Add(strQfbm, new Dictionary<string, List<Dictionary<int, string>>>());
					}
					if (!DicGroupTable[strGroup][strQfbm].ContainsKey(strSsbm))
					{
						DicGroupTable[strGroup][strQfbm].Add(strSsbm, new List<Dictionary<int, string>>());
					}
					DicGroupTable[strGroup][strQfbm][strSsbm].Add(colnames);
				}
				this.AppendString(stream, this.AppendTableTitle(node, type, colW));
				foreach (KeyValuePair<string, Dictionary<string, Dictionary<string, List<Dictionary<int, string>>>>> rowGroupTable in DicGroupTable)
				{
					string groupname = string.Empty;
					string pyzl = string.Empty;
					string pytj = string.Empty;
					string aqxs = string.Empty;
					Dictionary<string, Dictionary<string, List<Dictionary<int, string>>>> subGroupTable = rowGroupTable.Value;
					// qfCount counts every row under one column 0 value across all its column 1
					// lists and decides whether column 0 merges.
					foreach (Dictionary<string, List<Dictionary<int, string>>> subRowGroupTable in subGroupTable.Values)
					{
						int qfCount = 0;
						foreach (List<Dictionary<int, string>> value2 in subRowGroupTable.Values)
						{
							qfCount += value2.Count;
						}
						foreach (List<Dictionary<int, string>> rowTable in subRowGroupTable.Values)
						{
							foreach (Dictionary<int, string> rowvalue in rowTable)
							{
								// Columns 10 to 13 of the most recently written row are kept for
								// the group summary row.
								this.AppendString(stream, this.GetTemplate(this.table_title_row, "308", "@HEIGHT@"));
								groupname = rowvalue[groupidx];
								pyzl = rowvalue[11];
								pytj = rowvalue[12];
								aqxs = rowvalue[13];
								foreach (int key in rowvalue.Keys)
								{
									try
									{
										if (colW.ContainsKey(key))
										{
											string mergeinfo = string.Empty;
											string TableColParameter = this.SplitValueToTemp(this.table_value_cell_p, rowvalue[key]);
											if (key == QfbmIndex)
											{
												if (qfCount > 1)
												{
													if (rowTable == subRowGroupTable.First().Value && rowvalue == rowTable.First())
													{
														mergeinfo = "<w:vMerge w:val=\"restart\"/>";
													}
													else
													{
														mergeinfo = "<w:vMerge/>";
														TableColParameter = this.table_value_merge_p;
													}
												}
											}
											else
											{
												mergeinfo = string.Empty;
												// The test counts cells in the row, not rows in the
												// list, so the first row of every column 1 list
												// starts a merge on these columns and later rows in
												// that list continue it.
												if (mergecols.Contains(key) && rowvalue.Values.Count() > 1)
												{
													if (rowvalue == rowTable[0])
													{
														mergeinfo = "<w:vMerge w:val=\"restart\"/>";
													}
													else
													{
														mergeinfo = "<w:vMerge/>";
														TableColParameter = this.table_value_merge_p;
													}
												}
											}
											string strRow = this.table_value_cell;
											strRow = this.GetTemplate(strRow, colW[key].ToString(), "@WIDTH@");
											strRow = this.GetTemplate(strRow, mergeinfo, "@MERGE@");
											strRow = this.GetTemplate(strRow, TableColParameter, "@VALUE@");
											this.AppendString(stream, strRow);
										}
									}
									catch (Exception ee)
									{
										MessageBox.Show(ee.Message);
									}
								}
								this.AppendString(stream, "</w:tr>");
							}
						}
					}
					// The summary row is filled from the last row written in the group: column 10
					// into @groupname@, 13 into @sjpyl@, 11 into @jspyl@ and 12 into @aqxs@.
					string strRows = this.table_group_row;
					strRows = this.GetTemplate(strRows, groupname, "@groupname@");
					strRows = this.GetTemplate(strRows, aqxs, "@sjpyl@");
					strRows = this.GetTemplate(strRows, pyzl, "@jspyl@");
					strRows = this.GetTemplate(strRows, pytj, "@aqxs@");
					this.AppendString(stream, strRows);
				}
				this.AppendString(stream, "</w:tbl>");
			}
			catch (Exception ee)
			{
				MessageBox.Show(ee.Message);
			}
		}
		/// <summary>
		/// Dispatches on the file name in the node's value attribute. A template XML of that name
		/// is filled from SetParam children; otherwise the SetDataSet children are built into a row
		/// and column grid and written as a table.
		/// </summary>
		private void NewReport(XmlNode node, FileStream stream)
		{
			try
			{
				if (node.ChildNodes.Count != 0)
				{
					string type = this.GetAttribute(node, "value", "");
					// Only the base name is used, so a value such as "Natural.xml" and a value of
					// "Natural" choose the same path.
					string strX = Path.GetFileNameWithoutExtension(type);
					string FileTitle = strX + ".xml";
					string tempxml = this.path + "_template\\" + FileTitle;
					Dictionary<string, string> temp = new Dictionary<string, string>();
					// When the template exists, the node is treated as a parameter block even if
					// it also holds data children.
					if (File.Exists(tempxml))
					{
						foreach (XmlNode subNode in node.ChildNodes)
						{
							if (subNode.Name == "SetParamS" || subNode.Name == "SetParamI" || subNode.Name == "SetParamD")
							{
								string strParam = this.GetAttribute(subNode, "ParamName", "");
								string strValue = this.GetAttribute(subNode, "value", "");
								if (strParam == "strIntro")
								{
									strValue = this.SplitValueToTemp(this.project_info_p, strValue);
								}
								// A duplicate ParamName throws here, and the outer catch skips the
								// whole block after showing the message.
								temp.Add(strParam, strValue);
							}
						}
						this.AppendXML(stream, tempxml, temp);
					}
					else
					{
						// Rows and columns are keyed by their row and col attributes, each
						// defaulting to 0, and colidx lists the columns in the order they first
						// appear.
						Dictionary<int, Dictionary<int, string>> dicDataSet = new Dictionary<int, Dictionary<int, string>>();
						List<int> colidx = new List<int>();
						foreach (XmlNode subNode in node.ChildNodes)
						{
							if (subNode.Name == "SetDataSetS" || subNode.Name == "SetDataSetI" || subNode.Name == "SetDataSetD")
							{
								int rowIndex = this.GetAttributeI(subNode, "row", 0);
								int colIndex = this.GetAttributeI(subNode, "col", 0);
								string strValue2 = this.GetAttribute(subNode, "value", "");
								if (!dicDataSet.ContainsKey(rowIndex))
								{
									dicDataSet.Add(rowIndex, new Dictionary<int, string>());
								}
								// For a repeated row and column pair, only the first value is
								// kept.
								if (!dicDataSet[rowIndex].ContainsKey(colIndex))
								{
									dicDataSet[rowIndex].Add(colIndex, strValue2);
								}
								if (!colidx.Contains(colIndex))
								{
									colidx.Add(colIndex);
								}
							}
						}
						// A node with no data children writes nothing.
						if (dicDataSet.Count != 0)
						{
							if (strX != null)
							{
								if (strX == "Prevention" || strX == "Mechanical" || strX == "Natural")
								{
									this.AppendTablew(stream, node, strX, dicDataSet, colidx);
								}
								else if (strX == "SystemDivision")
								{
									this.AppendTablewSystemDivision(stream, node, strX, dicDataSet, colidx);
								}
								else if (strX == "Datalist")
								{
									// A Datalist section is titled by its first SetParamS child
									// and then opens its table with Datalist_Table.
									this.AppendTitle(this.GetAttribute(node.SelectSingleNode("SetParamS"), "value", ""), stream);
									string[] row = new string[]
									{
										string.Empty,
										string.Empty,
										string.Empty,
										string.Empty,
										string.Empty
									};
									this.AppendString(stream, this.Datalist_Table);
									// Every row must have columns 0 to 4, or the outer catch stops
									// the list. row holds the last seen values, so a heading is
									// written only when its value changes from the row before.
									foreach (int key2 in dicDataSet.Keys)
									{
										string[] nRow = new string[]
										{
											string.Empty,
											string.Empty,
											string.Empty,
											string.Empty,
											string.Empty
										};
										for (int i = 0; i < 5; i++)
										{
											// Heading order inside a row is: system name (column
											// 0), then parameter type (column 1), then system info
											// (column 4).
											nRow[i] = dicDataSet[key2][i];
											if ((i == 0 || i == 4) && row[i] != nRow[i])
											{
												row[i] = nRow[i];
												string strValue3 = this.SplitValueToTemp((i == 0) ? this.system_msg_p : this.system_info_p, nRow[i]);
												this.AppendString(stream, this.GetTemplate((i == 0) ? this.SYSTEM_NAME_ROW : this.SYSTEM_INFO, strValue3, "@VALUE@"));
											}
											if (i == 1 && row[i] != nRow[i])
											{
												row[i] = nRow[i];
												this.AppendString(stream, this.GetTemplate(this.parameter_type_row, nRow[i], "@VALUE@"));
											}
										}
										// Each data row ends with one parameter row that takes its
										// index from column 3 and its text from the lines of
										// column 2.
										temp.Clear();
										temp.Add("nIndex", nRow[3]);
										temp.Add("VALUE", this.SplitValueToTemp(this.parameter_p, nRow[2]));
										this.AppendString(stream, this.GetTemplate(this.parameter_row, temp));
									}
									this.AppendString(stream, "</w:tbl>");
								}
							}
						}
					}
				}
			}
			catch (Exception ee)
			{
				MessageBox.Show(ee.Message);
			}
		}
		/// <summary>
		/// Adds the criterion sections named by two flags on the node; both default to 0, and any
		/// error is ignored without a message.
		/// </summary>
		private void outputCriterion(XmlNode node, FileStream stream)
		{
			try
			{
				bool bpy = base.GetAttributeI(node, "outputCriterion_py", 0) == 1;
				bool bfy = base.GetAttributeI(node, "outputCriterion_fy", 0) == 1;
				if (bpy || bfy)
				{
					// The title goes through AppendTitle, so it switches a rotated layout back
					// before the sections; the fy section is written before the py section.
					this.AppendTitle("计算依据", stream);
					if (bfy)
					{
						this.AppendXML(stream, this.path + "_template\\outputCriterion_fy.xml");
					}
					if (bpy)
					{
						this.AppendXML(stream, this.path + "_template\\outputCriterion_py.xml");
					}
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
