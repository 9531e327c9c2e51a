/*
 * Windows Forms window that hosts WPF content in an ElementHost filling its client area. Its
 * license is checked once, in the static constructor.
 */
using Licensing;

using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace AutoAreaUI.View;
[LicenseProvider(typeof(EmbeddedLicenseProvider))]
public class HostForm : Form
{
    static HostForm()
    {
        LicenseManager.Validate(typeof(HostForm));
    }

    public HostForm()
    {
        InitializeComponent();
    }

    // Methods
    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(HostForm));
        this.eHost = new ElementHost();
        base.SuspendLayout();
        // 
        // eHost
        // 
        this.eHost.Location = new System.Drawing.Point(0, 0);
        this.eHost.Name = "eHost";
        this.eHost.Size = new System.Drawing.Size(782, 553);
        this.eHost.TabIndex = 0;
        this.eHost.TabStop = false;
        this.eHost.Text = "energyPlus";
        this.eHost.Dock = DockStyle.Fill;
        this.eHost.Child = null;
        // 
        // HostForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
        this.AutoScaleMode = AutoScaleMode.Dpi;
        this.ClientSize = new System.Drawing.Size(782, 553);
        this.Controls.Add(this.eHost);
        this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
        this.Name = "HostForm";
        this.StartPosition = FormStartPosition.CenterParent;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Text = "HostForm";
        this.ResumeLayout(false);
        this.MinimumSize = new System.Drawing.Size(300,300);
    }

    // Fields
    private IContainer components = null;
    /// <summary>
    /// Public so callers can set Child to WPF content; Child starts as null.
    /// </summary>
    public ElementHost eHost;
}
