/*
 * Shows a fixed dialog with no close button that tracks report progress: the caller sets the step
 * count with InitMaxValue, may raise it with AppendSteeps, advances one step per AddOneSteep, and
 * hides the window with Finish.
 */
using System.Windows.Forms;

namespace smokeRpt
{
    // 报表生成进度
    class ProgressForm : Form
    {
        private ProgressBar m_Bar = new ProgressBar();
        private Label m_Label = new Label();

        public ProgressForm()
        {
            Text = "报表";
            Width = 400;
            Height = 100;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ControlBox = false;
            m_Bar.Dock = DockStyle.Top;
            m_Label.Dock = DockStyle.Fill;
            Controls.Add(m_Label);
            Controls.Add(m_Bar);
        }

        public void InitMaxValue(int n)
        {
            m_Bar.Maximum = n;
            m_Bar.Value = 0;
        }

        public void AppendSteeps(int n)
        {
            m_Bar.Maximum += n;
        }

        public void AddOneSteep(string text = "")
        {
            // Steps beyond Maximum are dropped, because ProgressBar throws when Value is set above
            // Maximum.
            if (m_Bar.Value < m_Bar.Maximum)
                m_Bar.Value++;
            if (text != string.Empty)
                m_Label.Text = text;
            // Processes pending window messages so the new value and text are drawn before control
            // returns to the caller.
            Application.DoEvents();
        }

        public void Finish()
        {
            Hide();
        }
    }
}
