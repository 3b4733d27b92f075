/*
 * Runs the built programs under mono on a private copy of the seed XML store, and reads or edits
 * that store with LINQ to XML. NewStore copies the seed to a unique temp file, and Start passes
 * that file's path to the child in SHAREPOINT_STORE. Load, Web, List and Edit reread the file from
 * disk each time, so a test sees what a program wrote only by loading again after the program
 * exits.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Tests
{
    // Runs the built programs as their users do: mono on the exe, on a temporary copy of the seed store.
    public static class Host
    {
        public static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Four folder levels up from the test binaries; the seed data, the scripts and the
        /// children's working directory are all resolved against this path.
        /// </summary>
        public static readonly string Root = Path.GetFullPath(Path.Combine(Bin, "../../../.."));

        public static string NewStore()
        {
            // A new GUID on each call keeps tests and test classes from sharing a store file.
            string path = Path.Combine(Path.GetTempPath(), "store-" + Guid.NewGuid() + ".xml");
            File.Copy(Path.Combine(Root, "stubs/data/store.xml"), path);
            return path;
        }

        public static XDocument Load(string store)
        {
            return XDocument.Load(store);
        }

        public static void Edit(string store, Action<XDocument> change)
        {
            XDocument doc = Load(store);
            change(doc);
            doc.Save(store);
        }

        public static XElement Web(XDocument store, string siteUrl)
        {
            // First throws if no Site has exactly this Url; the result is that site's top-level
            // Web element.
            return store.Root.Elements("Site").First(s => (string)s.Attribute("Url") == siteUrl).Element("Web");
        }

        public static XElement List(XDocument store, string siteUrl, string title)
        {
            // Descendants also matches lists of nested subwebs; returns null when no list has the
            // title.
            return Web(store, siteUrl).Descendants("List").FirstOrDefault(l => (string)l.Attribute("Title") == title);
        }

        public static Process Start(string file, string arguments, string store)
        {
            ProcessStartInfo info = new ProcessStartInfo(file, arguments)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = Root
            };
            info.EnvironmentVariables["SHAREPOINT_STORE"] = store;
            return Process.Start(info);
        }

        // Output and error of `mono <exe> <arguments>`, with the expected exit code.
        public static string Run(string store, string exe, string arguments = "", int exitCode = 0, string input = "\n\n")
        {
            using (Process process = Start("mono", "\"" + Path.Combine(Bin, exe) + "\" " + arguments, store))
            {
                // Two newlines by default answer up to two prompts; closing stdin lets any further
                // read in the child see end of input instead of blocking.
                process.StandardInput.Write(input);
                process.StandardInput.Close();
                // Reading stderr asynchronously while stdout is read keeps the child from blocking
                // on a full stderr pipe. Error text is appended after all output, not interleaved
                // with it.
                var error = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd() + error.Result;
                Assert.True(process.WaitForExit(120000), output);
                Assert.True(exitCode == process.ExitCode, exe + " exited " + process.ExitCode + ": " + output);
                return output;
            }
        }
    }
}
