namespace AutoAreaUI.View
{
    public partial class WrapperWinForm : System.Windows.Forms.Form
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The form host internal
        /// </summary>
        private System.Windows.Forms.Integration.ElementHost elementHost_Main;

        /// <summary>
        /// Gets or sets the host main.
        /// </summary>
        /// <value>
        /// The host main.
        /// </value>
        public System.Windows.Forms.Integration.ElementHost HostMain
        {
            get;
            set;
        }

        /// <summary>
        /// Sets the title bar text.
        /// </summary>
        /// <param name="title">The title.</param>
        public void SetWindowTitle(string title)
        {
            this.Text = title;
        }

        /// <summary>
        /// Set the size of the floating window
        /// </summary>
        public void SetSize(int width, int height)
        {
            this.Width = width;
            this.Height = height;
        }

        /// <summary>
        /// Sets the minimum size of the floating window.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public void SetMinSize(int width, int height)
        {
            this.MinimumSize = new System.Drawing.Size(width, height);
        }

        public int GetWidth()
        {
            return this.Width;
        }

        public int GetHeight()
        {
            return this.Height;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.elementHost_Main = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // elementHost_Main
            // 
            this.elementHost_Main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHost_Main.Location = new System.Drawing.Point(0, 0);
            this.elementHost_Main.Name = "elementHost_Main";
            this.elementHost_Main.Size = new System.Drawing.Size(589, 430);
            this.elementHost_Main.TabIndex = 0;
            this.elementHost_Main.Text = "elementHost_Main";
            this.elementHost_Main.Child = null;
            // 
            // WrapperWinForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(589, 430);
            this.Controls.Add(this.elementHost_Main);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "WrapperWinForm";
            this.Text = "WrapperWinForm";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
