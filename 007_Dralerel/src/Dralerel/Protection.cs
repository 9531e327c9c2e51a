/*
 * Delegates license checks to libraries loaded at run time. net.ini sits in this assembly's
 * folder, and its key PATH in section INI names a library whose NLManagerDLL.NLManagerDLL type is
 * called by reflection. That type is used to query, claim, recheck and release a product's network
 * license. Every call identifies the machine by a fingerprint from DecryptingLicenseProvider with
 * the same flag set. The claim and release calls also pass the user name and the last boot time
 * from WMI. NetLicenceDlg writes that path into net.ini; while the key is absent, every network
 * method returns false without loading anything.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;
using System.ComponentModel;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Management;
using System.Reflection.Emit;
using System.Windows.Forms;
using IniConfig;
using lanviTec;

namespace Dralerel
{
    /// <summary>
    /// Protects libraty with required license
    /// </summary>
    public class Protection
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="prodName">Name of protected library</param>
        public Protection(string prodName)
        {
            // Product name sent to the network library by CheckNetLicense and
            // FreeCurrentNetLicence.
            productName = prodName;

            // Recomputes the same value the static initializer already set.
            netIniPath = Path.Combine(GetLicensePath(), "net.ini");
        }

        private string productName;

        /// <summary>
        /// Shared with NetLicenceDlg, which reads and writes the same file, and with the static
        /// methods.
        /// </summary>
        internal static string netIniPath = Path.Combine(GetLicensePath(), "net.ini");

        /// <summary>
        /// Set true only when CheckNetLicense claims a seat through InsertUserPasport; nothing in
        /// this class resets it.
        /// </summary>
        public bool must_releas_pasport;

        /// <summary>
        /// Return path to the folder of the executing .dll
        /// </summary>
        public static string GetLicensePath()
        {
            // Uses the location of the assembly containing this code, so the folder follows the
            // DLL rather than the host process's directory.
            string dllPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            return dllPath;
        }

        private static DateTime GetLastBootUpTime()
        {
            // Reads the singleton Win32_OperatingSystem instance and converts its DMTF
            // LastBootUpTime string to a DateTime. The claim and both release methods send it, so
            // they agree on one value until the machine restarts.
            ManagementObject mo = new ManagementObject("\\\\.\\root\\cimv2:Win32_OperatingSystem=@");
            DateTime dt = ManagementDateTimeConverter.ToDateTime(mo["LastBootUpTime"].ToString());
            return dt;
        }

        /// <summary>
        /// Check net licence
        /// </summary>
        /// <returns>True if everthing is ok</returns>
        public bool CheckNetLicense()
        {
            // Without a PATH entry no network library is known, so the check fails before loading
            // anything.
            string path = IniFile.ReadIniValue(netIniPath, "INI", "PATH");
            if (path == null)
            {
                return false;
            }

            int ss = 0; 

            try
            {
                Assembly m_exe = Assembly.LoadFile(path);
                Type exeType = m_exe.GetType("NLManagerDLL.NLManagerDLL");
                object obj = Activator.CreateInstance(exeType);

                MethodInfo mi = exeType.GetMethod("GetLicenceType");
                // GetLicenceType must return an int, or the cast throws into the catch below. 0
                // denies, 1 grants with no further call, and 2 needs a seat claimed below; any
                // other value falls through to false.
                ss = (int)mi.Invoke(obj, new object[]{productName});

                if (ss == 0)
                {
                    return false;
                }

                if (ss == 1)
                {
                    return true;
                }

                // The seat record holds the product, fingerprint, user name and boot time; a false
                // reply from InsertUserPasport falls through to false.
                if (ss == 2)
                {
                    string pcname = Environment.UserName;
                    string hardID = DecryptingLicenseProvider.ComputeFingerprintDispatch(true, true, false, true, true, false);
                    DateTime dt = GetLastBootUpTime();

                    mi = exeType.GetMethod("InsertUserPasport");
                    if ((bool)mi.Invoke(obj, new object[]{productName, hardID, pcname, dt}))
                    {
                        // Marks that this instance holds a claimed seat.
                        must_releas_pasport = true;
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Cannot open NLManager.dll\n" + ex.ToString());
            }

            return false;
        }

        /// <summary>
        /// Instance form of FreeNetLicence for productName. It recomputes the user name,
        /// fingerprint and boot time sent at claim time and asks DeleteUserPasport to remove the
        /// record. A false reply and any load error are both shown to the user and returned as
        /// false.
        /// </summary>
        private bool FreeCurrentNetLicence()
        {
            string path = IniFile.ReadIniValue(netIniPath, "INI", "PATH");
            if (path == null)
            {
                return false;
            }

            string pcname = Environment.UserName;
            string hardID = DecryptingLicenseProvider.ComputeFingerprintDispatch(true, true, false, true, true, false);
            DateTime dt = GetLastBootUpTime();

            try
            {
                Assembly m_exe = Assembly.LoadFile(path);

                Type exeType = m_exe.GetType("NLManagerDLL.NLManagerDLL");
                object obj = Activator.CreateInstance(exeType);

                MethodInfo mi = exeType.GetMethod("DeleteUserPasport");
                bool flag = (bool)mi.Invoke(obj, new object[] { productName, hardID, pcname, dt });
                if (!flag)
                {
                    MessageBox.Show("Cannot free net licence");
                    return false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Cannot open NLManager.dll\n" + ex.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Free netwrok license
        /// </summary>
        /// <param name="product_name">Product name</param>
        /// <returns>True if everthing is ok</returns>
        public static bool FreeNetLicence(string product_name)
        {
            // Static counterpart taking an explicit product name; AutoCADLoader's finalizer calls
            // it for each recorded network product. It sends the same four kinds of value as
            // InsertUserPasport in CheckNetLicense.
            string path = IniFile.ReadIniValue(netIniPath, "INI", "PATH");
            if (path == null)
            {
                return false;
            }

            string pcname = Environment.UserName;
            string hardID = DecryptingLicenseProvider.ComputeFingerprintDispatch(true, true, false, true, true, false);
            DateTime dt = GetLastBootUpTime();

            try
            {
                Assembly m_exe = Assembly.LoadFile(path);

                Type exeType = m_exe.GetType("NLManagerDLL.NLManagerDLL");
                object obj = Activator.CreateInstance(exeType);

                MethodInfo mi = exeType.GetMethod("DeleteUserPasport");
                bool flag = (bool)mi.Invoke(obj, new object[] { product_name, hardID, pcname, dt });
                if (!flag)
                {
                    // A false reply means the library refused the removal, as distinct from the
                    // load failures caught below.
                    MessageBox.Show("Cannot free net licence");
                    return false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Cannot open NLManager.dll\n" + ex.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check network state for ourrent machine
        /// </summary>
        /// <param name="product_name">Product name</param>
        /// <returns>True if everything is ok</returns>
        public static bool CheckStateForCurrentPasport(string product_name)
        {
            // Rechecks with product and fingerprint only, without user name or boot time, and
            // returns the library's answer unchanged. AutoCADLoader.CheckState calls it on every
            // use of a network-licensed product, so each use constructs a fresh NLManagerDLL
            // instance.
            string path = IniFile.ReadIniValue(netIniPath, "INI", "PATH");
            if (path == null)
            {
                return false;
            }

            string hardID = DecryptingLicenseProvider.ComputeFingerprintDispatch(true, true, false, true, true, false);

            try
            {
                Assembly m_exe = Assembly.LoadFile(path);

                Type exeType = m_exe.GetType("NLManagerDLL.NLManagerDLL");
                object obj = Activator.CreateInstance(exeType);

                MethodInfo mi = exeType.GetMethod("CheckStateForCurrentPasport");
                bool flag = (bool)mi.Invoke(obj, new object[] { product_name, hardID});
                return flag;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Cannot open NLManager.dll\n" + ex.ToString());
                return false;
            }
        }
    }

    /// <summary>
    /// Dialog which allower user to choose a NLManager.dll file
    /// </summary>
    public class NetLicenceDlg : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbNetPath;
        private System.Windows.Forms.Button btBrowse;
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.Button btCancel;

        /// <summary>
        /// Constructor
        /// </summary>
        public NetLicenceDlg()
        {
            // Prefills the text box with the path already stored in net.ini, if there is one.
            InitializeComponent();

            string str = IniFile.ReadIniValue(Protection.netIniPath, "INI", "PATH");
            if (str != null)
            {
                this.tbNetPath.Text = str;
            }
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            // An empty path is refused and focus returns to the box. Any other text is written as
            // typed; whether it names a usable library only shows when a network method loads it.
            if (this.tbNetPath.Text == "")
            {
                MessageBox.Show("Please, select NLManager.DLL file.");
                this.tbNetPath.Focus();

                return;
            }

            IniFile.WriteIniValue(Protection.netIniPath, "INI", "PATH", this.tbNetPath.Text);
            // Setting DialogResult ends a modal dialog. btCancel returns Cancel through its own
            // DialogResult and the form's CancelButton without touching net.ini.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        private void btBrowse_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            // Only .dll files are offered; cancelling the browser leaves the current text
            // unchanged.
            dlg.Filter = "Dll files (*.dll)|*.dll";

            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.tbNetPath.Text = dlg.FileName;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the label, path box, Browse button and OK/Cancel pair. OK is the AcceptButton,
        /// so Enter runs the empty-path check as well.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.tbNetPath = new System.Windows.Forms.TextBox();
            this.btBrowse = new System.Windows.Forms.Button();
            this.btOK = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(83, 14);
            this.label1.TabIndex = 0;
            this.label1.Text = "NLManager.DLL";
            // 
            // tbNetPath
            // 
            this.tbNetPath.Location = new System.Drawing.Point(15, 38);
            this.tbNetPath.Name = "tbNetPath";
            this.tbNetPath.Size = new System.Drawing.Size(322, 20);
            this.tbNetPath.TabIndex = 1;
            // 
            // btBrowse
            // 
            this.btBrowse.Location = new System.Drawing.Point(247, 64);
            this.btBrowse.Name = "btBrowse";
            this.btBrowse.Size = new System.Drawing.Size(90, 27);
            this.btBrowse.TabIndex = 2;
            this.btBrowse.Text = "Browse...";
            this.btBrowse.UseVisualStyleBackColor = true;
            this.btBrowse.Click += new System.EventHandler(this.btBrowse_Click);
            // 
            // btOK
            // 
            this.btOK.Location = new System.Drawing.Point(70, 135);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(90, 27);
            this.btOK.TabIndex = 5;
            this.btOK.Text = "OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // btCancel
            // 
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(197, 135);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(90, 27);
            this.btCancel.TabIndex = 6;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            // 
            // NetLicenceDlg
            // 
            this.AcceptButton = this.btOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(357, 186);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.btBrowse);
            this.Controls.Add(this.tbNetPath);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "NetLicenceDlg";
            this.Text = "Net Licence";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
