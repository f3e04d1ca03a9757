/*
 * Fades a borderless black, top-most overlay in behind the hint labels and hides it again.
 * ShowPopup resets opacity to zero and starts the timer, each tick raises opacity by a fixed step
 * until it reaches 0.3, and HidePopup hides the form and stops the timer.
 */
using System;
using System.Windows.Forms;

namespace SwitchWindow
{
    public partial class HintLabelsBackForm : Form
    {
        Form1 main_form;
        const double opacity_duration = 200;        // 色が変わるまでにかかる時間
        const double opacity_start = 0;             // 初期の透明度
        const double opacity_stop = 0.3;            // 最終的な色の透明度
        double step;

        public HintLabelsBackForm(Form1 form)
        {
            InitializeComponent();
            main_form = form;

            this.Text = Properties.Resources.LabelsBackWndName;

            // The step divides the target opacity over the number of ticks in the fade: with the
            // 50 ms interval set in InitializeComponent, 200 / 50 = 4 ticks, so the step is 0.3 /
            // 4 = 0.075.
            step = opacity_stop / ( opacity_duration / timer1.Interval );
        }

        /// <summary>
        /// Clicking the overlay hands control back to the main form through SetWaitMode(true).
        /// </summary>
        private void HintLabelsBackForm_MouseDown(object sender, MouseEventArgs e)
        {
            main_form.SetWaitMode(true);
        }

        public void ShowPopup()
        {
            Opacity = opacity_start;
            base.Show();
            timer1.Start();
        }

        public void HidePopup()
        {
            Hide();
            timer1.Stop();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Once the target is reached, further ticks leave Opacity unchanged until HidePopup
            // stops the timer.
            if (Opacity < opacity_stop)
            {
                Opacity += step;
            }
        }
    }
}
