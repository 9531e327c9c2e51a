/*
 * Reads and writes one key=value pair under a section header line in a plain text file, and caches
 * the last value read or written. The getter scans for the header line, then for the first later
 * line that begins with the key and "=". The setter reads the whole file into a list, places the
 * pair after the header, and rewrites the file. The header is compared as a whole line, so the
 * caller must pass it exactly as it appears in the file, including any brackets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace GetValueFromIni
{
    public class ValFromIni
    {
        string sroot;
        string skey;
        string siniName;
        /// <summary>
        /// An empty string means nothing is cached yet. A value that really is "" in the file is
        /// never cached, so each read goes back to the file.
        /// </summary>
        string svalue = "";

        public ValFromIni(string iniName, string root, string key)
        {
            siniName = iniName;
            sroot = root;
            skey = key;
        }

        public string Svalue
        {
            get
            {
                // Once a value is cached, the file is not read again, so later outside edits to
                // the file are not seen by this instance.
                if (svalue != "")
                {
                    return svalue;
                }
                if (File.Exists(siniName) == false)
                {
                    // A missing file gives "" instead of an exception.
                    return "";
                }
                StreamReader sr = new StreamReader(siniName);
                string line = "";
                bool bget = false;
                while ((line = sr.ReadLine()) != null)
                {
                    // Matches the first line after the header that starts with the key and "=". The
                    // section flag never resets, so later sections are searched too. Example: key
                    // "Path", line "Path=abc" gives "abc".
                    if (bget && line.StartsWith(skey + "="))
                    {
                        svalue = line.Substring(skey.Length + 1);
                        sr.Close();
                        return svalue;
                    }
                    // The header test runs after the key test, so the header line itself is never
                    // taken as the value, and matching starts on the next line.
                    if (line == sroot)
                    {
                        bget = true;
                    }
                }
                sr.Close();
                // If the end of the file is reached without a match, the result is "" and the
                // cache stays empty.
                return "";
            }
            set
            {
                // The pair is always written as the line directly after the header. The line that
                // used to follow is dropped only if it holds the key.
                svalue = value;
                string line_wr = skey + "=" + value;
                if (File.Exists(siniName))
                {
                    StreamReader sr = new StreamReader(siniName);
                    string line_rd;
                    bool bpar = false;
                    bool bset = false;
                    List<string> text = new List<string>();
                    while ((line_rd = sr.ReadLine()) != null)
                    {
                        // bpar is true only for the single line that follows the header, and that
                        // line is where the new pair goes.
                        if (!bpar)
                        {
                            text.Add(line_rd);
                        }
                        else
                        {
                            bpar = false; 
                            text.Add(line_wr);
                            // A pair for this key that is not directly after the header stays in
                            // the file. The getter still returns the new pair, because it now sits
                            // nearer the header.
                            if (!line_rd.StartsWith(skey + "="))
                            {
                                text.Add(line_rd);
                            }
                            bset = true;
                        }
                        // The header line is copied by the branch above before the flag is set, so
                        // the pair lands on the following line.
                        if (line_rd == sroot)
                        {
                            bpar = true;
                        }
                    }
                    sr.Close();
                    // If bpar is still true here, the header was the last line of the file, so the
                    // pair is added after it.
                    if (bpar)
                    {
                        text.Add(line_wr);
                        bset = true;
                    }

                    try
                    {
                        // FileMode.Create truncates the existing file, so the list has to hold the
                        // full new content. An error is shown in a message box and not rethrown,
                        // and svalue keeps the new value anyway.
                        FileStream fs = new FileStream(siniName, FileMode.Create);
                        StreamWriter sw = new StreamWriter(fs);
                        foreach(string strNext in text)
                        {
                            sw.WriteLine(strNext);
                        }
                        // If bset is false, the header never appeared, so a new header and pair
                        // are added at the end.
                        if (!bset)
                        {
                            sw.WriteLine(sroot);
                            sw.WriteLine(line_wr);
                        }
                        sw.Flush();
                        sw.Close();
                        fs.Close();
                    }
                    catch (Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                    }
                }
                else
                {
                    // With no file, CreateNew makes one that holds only the header and the pair.
                    // This branch has no try, so failures reach the caller.
                    FileStream fs = new FileStream(siniName, FileMode.CreateNew);
                    StreamWriter sw = new StreamWriter(fs);
                    sw.WriteLine(sroot);
                    sw.WriteLine(line_wr);
                    sw.Flush();
                    sw.Close();
                    fs.Close();
                }
            }        
        }
    }
}
