/*
 * Exposes AutoCAD LISP functions and a command that load per-product license libraries named
 * "<product>ARX.dll" from the folder holding this assembly. They call into each library's
 * DralerelARX.Protection type by reflection. CheckState is the gate asked before a product
 * function runs: it returns the function name when allowed, null for a bad argument list, and a
 * random 17-character string otherwise. Granted product:function pairs are cached in a static list
 * so later calls skip the library. Products reported as network-licensed are kept in a second
 * static list, rechecked through Protection whenever a pair is not cached, and released by the
 * finalizer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;

using System.Reflection;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;

namespace Dralerel
{
    /// <summary>
    /// Loader for AutoCAD LISP
    /// </summary>
    public class AutoCADLoader
    {
        /// <summary>
        /// Cache of "product:function" keys that WorkAllowed has granted; product "abc" with
        /// function "draw" is stored as "abc:draw". Entries are never removed, so a grant lasts for
        /// the process lifetime. A pair already present short-circuits CheckState before any
        /// network check or library load. It is static, so every instance shares it.
        /// </summary>
        private static List<string> allowedFunctions = new List<string>();
        /// <summary>
        /// Product names whose WorkAllowed result was Network. It stays null until the first such
        /// result, which is why every reader checks for null first. A product is added at most
        /// once, because once listed, CheckState returns from the network branch before reaching
        /// the library.
        /// </summary>
        private static List<string> netProducts = null;

        /// <summary>
        ///   First load for protection
        /// </summary>
        /// <returns>2 save autocad state</returns>
        [CommandMethod("dralerel_first_load")]
        public int LoadLicense()
        {
            // Each call of this command adds another subscription of OnApplicationIdle to the
            // application idle event.
            ApplicationEvents.ApplicationIdle += new ApplicationEvents.ApplicationEventHandler(OnApplicationIdle);
            return 2;
        }

        private void OnApplicationIdle()
        {
        }

        [LispFunction("dralerel_registered_load")]
        public void LoadRegisteredLicenses(ResultBuffer args)
        {
            // Scans this assembly's folder for *.lcn files; each names a product whose library
            // sits beside it, e.g. foo.lcn maps to fooARX.dll in the same folder.
            string dllPath = Protection.GetLicensePath();
            string[] licFiles = Directory.GetFiles(dllPath, "*.lcn");

            foreach (string str in licFiles)
            {
                string libPath = Path.Combine(Path.GetDirectoryName(str), Path.GetFileNameWithoutExtension(str) + "ARX.dll");
                // Failures are reported per file inside LoadProductLicense, so one bad library
                // does not stop the loop.
                LoadProductLicense(libPath);
            }
        }

        /// <summary>
        /// Load licence file for AutoCAD lisp
        /// </summary>
        /// <param name="args"></param>
        [LispFunction("dralerelARX_first_load")]
        public void LoadLicenseARX(ResultBuffer args)
        {
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;

            if (args == null)
            {
                ed.WriteMessage("\nInvalid arguments list.\n");
                return;
            }

            TypedValue[] typedValue = args.AsArray();

            // Exactly one argument, the product name, is accepted; any other count gets the same
            // message as a nil list.
            if (typedValue.Length != 1)
            {
                ed.WriteMessage("\nInvalid arguments list.\n");
                return;
            }

            // The cast needs a string argument; any other LISP value throws here instead of
            // printing the usage message.
            string product_name = (string)typedValue[0].Value;
            string licPath = Path.Combine(Protection.GetLicensePath(), product_name + "ARX.dll");

            LoadProductLicense(licPath);
        }

        /// <summary>
        /// Loads the library at path, creates its DralerelARX.Protection type with the
        /// parameterless constructor and calls its LoadLicense method with no arguments. Any
        /// failure is caught and shown in a message box with the path, so callers never see an
        /// exception. This includes a missing file, a missing type (GetType returns null and
        /// CreateInstance throws), or an exception thrown inside LoadLicense.
        /// </summary>
        private void LoadProductLicense(string path)
        {
            try
            {
                Assembly m_exe = Assembly.LoadFile(path);
                Type exeType = m_exe.GetType("DralerelARX.Protection");
                object obj = Activator.CreateInstance(exeType);
                MethodInfo mi = exeType.GetMethod("LoadLicense");
                mi.Invoke(obj, null);
            }
            catch (System.Exception e)
            {
                MessageBox.Show(path + " cannot open" + "\n" + e.ToString());
            }
        }

        /// <summary>
        /// Check whether a function of the product may run
        /// </summary>
        /// <param name="args"></param>
        [LispFunction("state")]
        public string CheckState(ResultBuffer args)
        {
            // Expects two string arguments, product then function name. The order of checks is:
            // cached grant, then network recheck for products already known to be
            // network-licensed, then a fresh WorkAllowed call on the product library.
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;

            if (args == null)
            {
                ed.WriteMessage("\nInvalid arguments list.\n");
                return null;
            }

            TypedValue[] typedValue = args.AsArray();
            if (typedValue.Length != 2)
            {
                ed.WriteMessage("\nInvalid arguments list.\n");
                return null;
            }

            string product_name = (string)typedValue[0].Value;
            string function_name = (string)typedValue[1].Value;

            if (allowedFunctions.Contains(product_name + ":" + function_name))
            {
                return function_name;
            }

            // Only products whose earlier WorkAllowed answered Network take this branch. Their
            // pairs are never cached, so every such call asks CheckStateForCurrentPasport again.
            if ((netProducts != null))
            {
                if (netProducts.Contains(product_name))
                {
                    if (Protection.CheckStateForCurrentPasport(product_name))
                    {
                        return function_name;
                    }
                    else
                    {
                        MessageBox.Show("Error net license. You must restart application.", "Protection", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        // Guid.ToString() gives 36 characters, so Substring(19) keeps the last 17,
                        // e.g. "8a3f-0123456789ab". Being random, it differs from the requested
                        // function name.
                        return Guid.NewGuid().ToString().Substring(19);
                    }
                }
            }

            // The path comes from the product name alone: product "abc" maps to abcARX.dll in this
            // assembly's folder.
            string dllPath = Path.Combine(Protection.GetLicensePath(), product_name + "ARX.dll");

            try
            {
                Assembly m_exe = Assembly.LoadFile(dllPath);

                Type exeType = m_exe.GetType("DralerelARX.Protection");
                object obj = Activator.CreateInstance(exeType);

                MethodInfo mi = exeType.GetMethod("WorkAllowed");
                // WorkAllowed gets product and function names and must return a LicenseStatus. The
                // cast throws otherwise, and the catch below turns that into a denial.
                LicenseStatus va = (LicenseStatus)mi.Invoke(obj, new object[]{product_name, function_name});

                // These four statuses are cached as granted, so the library is not consulted again
                // for this pair.
                if (va == LicenseStatus.Licensed || va == LicenseStatus.Trial || va == LicenseStatus.Demo || va == LicenseStatus.Educational)
                {
                    allowedFunctions.Add(product_name + ":" + function_name);
                    return function_name;
                }
                else if (va == LicenseStatus.Network)
                {
                    // Network results are not cached per function; the product is recorded instead
                    // so later calls go through the recheck above.
                    if (netProducts == null)
                    {
                        netProducts = new List<string>();
                    }
                    netProducts.Add(product_name);
                    return function_name;
                }
            }
            catch (System.Exception e)
            {
                MessageBox.Show(dllPath + " cannot open" + "\n" + e.ToString());
                return Guid.NewGuid().ToString().Substring(19);
            }

            // Any other status gets the same random denial string as an error.
            return Guid.NewGuid().ToString().Substring(19);
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~AutoCADLoader()
        {
            // Because netProducts is static, this walks the shared list whenever any instance is
            // finalized, calling FreeNetLicence once per product; the list is not cleared here.
            if (netProducts != null)
            {
                foreach (string product_name in netProducts)
                {
                    Protection.FreeNetLicence(product_name);
                }
            }
        }
    }
}
