using System;
using System.IO;
using Xunit;

// WinForms controls and the library's static maps are shared: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    internal static class TestSupport
    {
        /// <summary>
        /// A copy of a file of tests/Data under a name of its own, since LConceptosMap keeps one entry
        /// per file name for the whole process.
        /// </summary>
        public static string DataFile(string name)
        {
            string source = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", name);
            string copy = Path.Combine(NewFolder(), name);
            File.Copy(source, copy);
            return copy;
        }

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
