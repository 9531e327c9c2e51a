/*
 * Reads and writes key=value entries in a text settings file, where a key is looked up only on the
 * line directly after a line equal to the section name, with section and key compared upper-cased.
 * Reading returns the rest of the first matching line. Writing rewrites the whole file with the
 * entry placed right after its section header, appends a header and entry when no header matched,
 * or creates the file. Before either method runs, the static constructor has LicenseManager
 * validate the class.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;
using lanviTec;

namespace IniConfig
{
        [LicenseProvider(typeof(DecryptingLicenseProvider))]
    internal static class IniFile
    {
        /// <summary>
        /// LicenseManager.Validate throws LicenseException when the provider named in the attribute
        /// grants no license, so the type initializer fails and the class cannot be used.
        /// </summary>
        static IniFile()
        {
            LicenseManager.Validate(typeof(IniFile));
        }

        internal static string ReadIniValue(string path, string section, string key)
        {
            // A missing file gives null, the same result as a missing key.
            if (!File.Exists(path)) return null;
            // The whole upper-cased line must equal this text, so any brackets around the header
            // are part of the section name.
            section = section.ToUpper();
            key = key.ToUpper();

            StreamReader r = new StreamReader(path);
            string l;
            bool find = false;
            while ((l = r.ReadLine()) != null)
            {
                string line = l;
                l = l.ToUpper();
                if (find && l.Contains(key))
                {
                    // The value starts one character past the key, skipping the separator; a line
                    // like "  PORT=80" trims to "PORT=80" and yields "80", in the case it was
                    // written in. The match is a substring test, so any line containing the key
                    // text matches.
                    string ret = line.Trim().Substring(key.Length + 1);
                    r.Close();
                    return ret;
                }
                // find is reset on every line, so only the one line right after the header is
                // checked: with "[NET]" then "PORT=80", PORT gives "80", but a key two lines below
                // the header is not found.
                if (l == section) find = true;
                else find = false;
            }
            r.Close();
            return null;
        }

        internal static void WriteIniValue(string path, string section, string key, string value)
        {
            section = section.ToUpper();
            key = key.ToUpper();
            // The key is stored upper-cased, so key "port" with value "1" writes "PORT=1".
            string d = key + "=" + value;

            if (File.Exists(path))
            {
                StreamReader r = new StreamReader(path);
                string l;
                bool find = false;
                bool Written = false;
                List<string> fcontext = new List<string>();
                while ((l = r.ReadLine()) != null)
                {
                    string line = l;
                    l = l.ToUpper();
                    // Lines are compared upper-cased and kept as they were written.
                    if (!find) fcontext.Add(line);
                    else {
                        // The new entry goes directly after the header, and the old line is
                        // dropped only if it contains the key: header then "HOST=a", writing PORT,
                        // gives header, "PORT=1", "HOST=a".
                        find = false;
                        fcontext.Add(d);
                        if(!l.Contains(key))fcontext.Add(line);
                        Written = true;
                    }
                    if (l == section) find = true;

                }
                r.Close();
                // A header on the last line takes the entry after it.
                if (find)
                {
                    fcontext.Add(d);
                    Written = true;
                }
                try
                {
                    // FileMode.Create truncates the file, so the collected lines fully replace its
                    // content; I/O errors here are shown in a message box rather than thrown.
                    FileStream fs = new FileStream(path, FileMode.Create);
                    StreamWriter w = new StreamWriter(fs);
                    foreach (string s in fcontext)
                    {
                        w.WriteLine(s);
                    }
                    // No header matched, so the section and entry are appended at the end.
                    if (!Written)
                    {
                        w.WriteLine(section);
                        w.WriteLine(d);
                    }
                    w.Flush();
                    w.Close();
                    fs.Close();

                }
                catch (Exception e2)
                {
                    MessageBox.Show(e2.Message);
                }
            }
            else
            {
                // Errors in this branch are not caught, unlike the rewrite above.
                FileStream fs = new FileStream(path, FileMode.CreateNew);
                StreamWriter w = new StreamWriter(fs);
                w.WriteLine(section);
                w.WriteLine(d);
                w.Flush();
                w.Close();
                fs.Close();
            }
        }
    }
}
