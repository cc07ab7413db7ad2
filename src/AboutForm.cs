/*
 * Builds the About dialog entirely in code: the constructor runs the designer setup, adds five
 * controls, then places and fills them, and finally fixes the window size. Controls are stacked
 * top to bottom, and each one's Top is computed from the Top and Height of the one above, so the
 * order of steps in InitializeControls matters. The program label also reports the VFPOLEDB
 * provider version when not running on Mono. The OK button closes the form, and Dispose releases
 * the logo bitmap that the form created itself.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using BenchmarkBuilder.Utils;

namespace BenchmarkBuilder
{
    public class AboutForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Outer window size in pixels. The form's minimum and maximum sizes are both set to it,
        /// and the centring and bottom-anchoring arithmetic below assumes it.
        /// </summary>
        private const int FormWidth = 400;
        private const int FormHeight = 300;

        private PictureBox _logoPictureBox = new PictureBox();
        private Button _okButton = new Button();
        private Label _programInfoLabel = new Label();
        private Label _aboutLabel = new Label();
        private LinkLabel _projectLinkLabel = new LinkLabel();
        /// <summary>
        /// Created from an embedded resource in InitializeControls and owned by this form, which is
        /// why Dispose releases it.
        /// </summary>
        private Bitmap _logoImage;
        private Assembly _assembly = Assembly.GetExecutingAssembly();

        public AboutForm()
        {
            InitializeComponent();

            //Add any initialization after the InitializeComponent() call
            AddControls();
            InitializeControls();
            InitializeForm();
        }

        #region " Private Properties "

        private const int _topAndBottomMargin = 20;
        private const int _leftAndRightMargin = 20;
        /// <summary>
        /// Labels wrap at this width; with the 20-pixel left margin they end at 370, inside the
        /// 400-pixel form.
        /// </summary>
        private const int _labelMaxWidth = 350;
        private const int _buttonWidth = 75;
        private const int _buttonHeight = 23;

        #endregion

        #region " Private Methods "

        private void AddControls()
        {
            //  Add controls to the form.
            this.Controls.Add(_logoPictureBox);
            this.Controls.Add(_programInfoLabel);
            this.Controls.Add(_aboutLabel);
            this.Controls.Add(_projectLinkLabel);
            this.Controls.Add(_okButton);
        }

        private void InitializeControls()
        {
            //  Load the logo
            _logoImage = new Bitmap(_assembly.GetManifestResourceStream("BenchmarkBuilder.Images.QuameZo_logo.png"));
            _logoPictureBox.Image = _logoImage;
            _logoPictureBox.Size = new Size(_logoImage.Width, _logoImage.Height);
            // Centres horizontally within the 400-pixel width; a 120-pixel-wide logo, for example,
            // gets Left = 200 - 60 = 140.
            _logoPictureBox.Left = (FormWidth / 2) - (_logoPictureBox.Width / 2);
            _logoPictureBox.Top = _topAndBottomMargin;

            //  Label with program name and version number
            _programInfoLabel.Text = Application.ProductName + " v" + App.GetAppVersion();
            _programInfoLabel.AutoSize = true;
            // Placed one margin below the logo's bottom edge; the two labels below chain off this
            // label's Top and Height in the same way.
            _programInfoLabel.Location = new Point(_leftAndRightMargin, _logoPictureBox.Top + _logoPictureBox.Height + _topAndBottomMargin);
            _programInfoLabel.MaximumSize = new Size(_labelMaxWidth, 200);
            //  Only check for the VFPOLEDB provider on Windows
            if (Type.GetType("Mono.Runtime") == null)
            {
                string providerVersionString = DataProvider.GetVFPVersion();
                if (providerVersionString == null) { providerVersionString = "Not installed."; }
                _programInfoLabel.Text += "\nVFPOLEDB Provider: " + providerVersionString;
            }

            //  Label with information about the program
            _aboutLabel.AutoSize = true;
            _aboutLabel.Location = new Point(_leftAndRightMargin, _programInfoLabel.Top + _programInfoLabel.Height + _topAndBottomMargin);
            _aboutLabel.MaximumSize = new Size(_labelMaxWidth, 200);            
            _aboutLabel.Text = "The Benchmark Builder was developed by the Northfield Conservation Group at Riverton University. For more information, visit";

            //  Link Label with link to the project page
            _projectLinkLabel.Text = "www.northfieldgroup.example";
            _projectLinkLabel.Left = _aboutLabel.Left;
            // The link sits directly under the about text with no margin, using the label's Height
            // after its text was set.
            _projectLinkLabel.Top = _aboutLabel.Top + _aboutLabel.Height;
            _projectLinkLabel.AutoSize = true;
            _projectLinkLabel.Click += ProjectLinkLabel_Click;

            //  OK Button to close form
            _okButton.Text = "OK";
            _okButton.Size = new Size(_buttonWidth, _buttonHeight);
            _okButton.Click += OkButton_Click;
            _okButton.Left = (FormWidth / 2) - (_okButton.Width / 2);
            // FormHeight is the outer height including the title bar, so the caption height is
            // taken off before leaving 30 pixels under the button; with a 23-pixel caption the
            // button's Top is 300 - 23 - 23 - 30 = 224.
            _okButton.Top = FormHeight - SystemInformation.CaptionHeight - _okButton.Height - 30;
        }

        private void InitializeForm()
        {
            base.ShowIcon = false;
            base.Text = "About";
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            // Equal minimum and maximum sizes stop the user resizing the window and override the
            // client size the designer set.
            base.MaximumSize = new Size(FormWidth, FormHeight);
            base.MinimumSize = new Size(FormWidth, FormHeight);
        }

        #endregion

        #region " Event Handlers "

        //  Open the project website in a browser.
        void ProjectLinkLabel_Click(object sender, System.EventArgs e)
        {
            // Process.Start hands the label text to the shell, which opens it with the system's
            // default handler.
            System.Diagnostics.Process.Start(_projectLinkLabel.Text);
        }

        void OkButton_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        #endregion

        #region " Windows Form Designer generated code "

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                if (_logoImage != null)
                {
                    _logoImage.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // AboutForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Name = "AboutForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "AboutForm";
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;

        #endregion
    }
}
