/*
 * Holds the data for one table cell and for each picture placed in a document, with helpers that
 * give a cell's Word XML column-span tag and its placeholder name in the template.
 */
namespace smokeRpt
{
    // 表格单元格
    class XCell
    {
        public int row = 0;
        public int col = 0;
        public string align = "left";
        public bool bold = false;
        public string text = string.Empty;
        public string fontstyle = string.Empty;
        public XPicture pic = null;
        public string merge = string.Empty;     // 纵向合并
        public int spanCols = 1;                // 横向合并的列数

        public XCell(int r, int c)
        {
            row = r;
            col = c;
        }

        public string gridSpan
        {
            // Gives the WordprocessingML gridSpan element only for spans wider than one column;
            // for example, spanCols 3 gives <w:gridSpan w:val="3"/>, and 1 or less gives an empty
            // string.
            get { return spanCols > 1 ? string.Format("<w:gridSpan w:val=\"{0}\"/>", spanCols) : string.Empty; }
        }

        // 整表模板中的占位名
        public string key
        {
            // Row 2, column 3 gives "R2C3", with the numbers written as stored and not padded.
            get { return string.Format("R{0}C{1}", row, col); }
        }
    }

    // 插入的图片
    class XPicture
    {
        public string rId = string.Empty;
        public int idx = 0;
        public string filepath = string.Empty;
        public string imagePath = string.Empty;
        public string name = string.Empty;
        public string descr = string.Empty;
        public int cx = 0;
        public int cy = 0;
        public string align = "left";
    }

    // 图片大小（EMU）
    class XPicSize
    {
        public int cx = 0;
        public int cy = 0;

        public XPicSize(int x, int y)
        {
            cx = x;
            cy = y;
        }
    }
}
