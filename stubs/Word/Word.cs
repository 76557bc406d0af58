// Stand-in for Microsoft Word's interop assembly: Word is a host program that can't run here.
// Documents are plain text files: Documents.Add and Open read a file's text, Find.Execute replaces
// in that text, SaveAs writes it. Only the members that TProcesadorWord calls are here.
using System;
using System.IO;
using System.Text;

namespace Microsoft.Office.Interop.Word
{
    public enum WdReplace
    {
        wdReplaceNone = 0,
        wdReplaceOne = 1,
        wdReplaceAll = 2
    }

    public enum WdWindowState
    {
        wdWindowStateNormal = 0,
        wdWindowStateMaximize = 1,
        wdWindowStateMinimize = 2
    }

    public class Application
    {
        public Application()
        {
            Documents = new Documents(this);
        }

        public Documents Documents { get; private set; }
        public bool Visible { get; set; }
        public bool ScreenUpdating { get; set; }
        public WdWindowState WindowState { get; set; }

        public void ScreenRefresh()
        {
        }

        /// <summary>
        /// Does nothing in this stub, whereas Word's Quit closes the application and handles open
        /// documents as SaveChanges says.
        /// </summary>
        public void Quit(object SaveChanges, object OriginalFormat, object RouteDocument)
        {
        }
    }

    public class Documents
    {
        private readonly Application _application;
        private int _added;

        internal Documents(Application application)
        {
            _application = application;
        }

        /// <summary>A new document holding the template file's text; unsaved, it has a name without extension.</summary>
        public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible)
        {
            Document document = Open(Template);
            document.FullName = "Documento" + (++_added);
            return document;
        }

        public Document Open(object FileName)
        {
            string path = Path.GetFullPath(FileName.ToString());
            return new Document(_application, path, File.ReadAllText(path, Encoding.UTF8));
        }
    }

    public class Document
    {
        internal Document(Application application, string fullName, string text)
        {
            Application = application;
            FullName = fullName;
            Content = new Range { Text = text };
        }

        public Application Application { get; private set; }
        public string FullName { get; internal set; }
        public Range Content { get; private set; }

        public void SaveAs(object FileName)
        {
            FullName = FileName.ToString();
            File.WriteAllText(FullName, Content.Text, Encoding.UTF8);
        }

        /// <summary>
        /// Does nothing here and saves nothing, whereas Word closes the document and saves it or
        /// not as SaveChanges says.
        /// </summary>
        public void Close(object SaveChanges, object OriginalFormat, object RouteDocument)
        {
        }
    }

    public class Range
    {
        public Range()
        {
            Find = new Find(this);
        }

        public string Text { get; set; }
        public Find Find { get; private set; }
    }

    public class Find
    {
        private readonly Range _range;

        internal Find(Range range)
        {
            _range = range;
        }

        /// <summary>
        /// Looks for FindText in the range (case as MatchCase says); with wdReplaceAll every match is
        /// replaced by ReplaceWith, with wdReplaceOne the first. Returns whether it was found.
        /// </summary>
        public bool Execute(ref object FindText, ref object MatchCase, ref object MatchWholeWord,
            ref object MatchWildcards, ref object MatchSoundsLike, ref object MatchAllWordForms,
            ref object Forward, ref object Wrap, ref object Format, ref object ReplaceWith,
            ref object Replace, ref object MatchKashida, ref object MatchDiacritics,
            ref object MatchAlefHamza, ref object MatchControl)
        {
            // Unlike Word, this stub ignores MatchWholeWord, MatchWildcards, MatchSoundsLike,
            // Forward, Wrap and Format, so a match is any plain substring and wildcard patterns
            // are searched literally.
            string find = FindText.ToString();
            string with = ReplaceWith == null ? string.Empty : ReplaceWith.ToString();
            StringComparison comparison = Convert.ToBoolean(MatchCase) ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            var replace = (WdReplace)Convert.ToInt32(Replace);
            string text = _range.Text;
            int index = find.Length == 0 ? -1 : text.IndexOf(find, comparison);
            if (index < 0)
            {
                return false;
            }
            if (replace == WdReplace.wdReplaceNone)
            {
                return true;
            }
            var result = new StringBuilder();
            int start = 0;
            while (index >= 0)
            {
                result.Append(text, start, index - start).Append(with);
                start = index + find.Length;
                index = replace == WdReplace.wdReplaceAll ? text.IndexOf(find, start, comparison) : -1;
            }
            result.Append(text, start, text.Length - start);
            _range.Text = result.ToString();
            return true;
        }
    }
}
