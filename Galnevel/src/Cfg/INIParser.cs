/*
 * Reads INI-style text into named sections of name=value entries and writes it back out. ParseText
 * walks the lines in order: a [header] switches the current section, a ';' line is attached to the
 * most recently parsed entry from any section (or to the current section if no entry has been
 * parsed yet), and a name=value line is added to the current section. Pairs that appear before any
 * header go into Default. ToString renders Default first and then the other sections in dictionary
 * order, and Save writes that text as UTF-8.
 */
namespace Galnevel.Cfg
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;

    public class INIParser
    {
        public Section Default { get; set; }

        /// <summary>
        /// Keyed by the trimmed header name, so repeated headers such as "[A]" and "[ A ]" merge
        /// into one section.
        /// </summary>
        protected Dictionary<string, Section> sections = new Dictionary<string, Section>();

        protected Section CurrentSection { get; set; }

        protected Ident LastIdent { get; set; }

        public bool IgnoreEmptySection { get; set; }

        public INIParser()
        {
            Default = new Section("@default");
            CurrentSection = Default;
            IgnoreEmptySection = true;
        }

        /// <summary>
        /// A miss creates and registers an empty section, so a lookup alone adds a section.
        /// </summary>
        public Section GetSection(string name)
        {
            if (sections.ContainsKey(name))
            {
                return sections[name];
            }
            else
            {
                var s = new Section(name);
                sections.Add(name, s);
                return s;
            }
        }

        public Section[] GetSections()
        {
            var secs = new List<Section>();

            foreach (var pair in sections)
                secs.Add(pair.Value);

            return secs.ToArray();
        }

        public void Parse(string filepath)
        {
            var text = File.ReadAllText(filepath);
            ParseText(text);
        }

        public void ParseText(string text)
        {
            // Each newline character is a separator and empty entries are removed, so blank lines
            // are dropped and are not reproduced by ToString.
            var lines = text.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            foreach (var line in lines)
            {
                // is a section?
                var m = Regex.Match(line.Trim(), @"^\[(?<section>[\w\W]*?)\]$");
                if (m.Success)
                {
                    // The header is trimmed, so "  [ Main ] " selects "Main".
                    var secName = m.Groups["section"].Value.Trim();
                    var s = GetSection(secName);
                    CurrentSection = s;
                    continue;
                }

                // is note line?
                if (line.TrimStart().StartsWith(";"))
                {
                    // LastIdent is not reset on a new header, so a comment line after a header
                    // still follows the previous entry.
                    if (LastIdent == null)
                        CurrentSection.AfterLines.Add(line);
                    else
                        LastIdent.AfterLines.Add(line);

                    continue;
                }

                // is pair?
                m = Regex.Match(line, @"^(?<name>[\w\W]*?)=(?<value>[\w\W]*?)$");

                // The name group is lazy, so the split happens at the first '='; "a=b=c" yields
                // name "a" and value "b=c". Lines that are not headers, comments or pairs are
                // ignored.
                if (m.Success)
                {
                    var name = m.Groups["name"].Value.Trim();

                    // A literal backslash-n becomes CRLF, and Output reverses this.
                    var str = m.Groups["value"].Value.Trim().Replace(@"\n", "\r\n");
                    var valueText = str;
                    // Everything from the first ';' is cut off; "5 ; note" becomes "5", and the
                    // note is not kept.
                    var i = str.IndexOf(';');

                    if (i > -1)
                        valueText = str.Substring(0, i).Trim();

                    LastIdent = new Ident(name, valueText);
                    CurrentSection.Add(LastIdent);
                }
            }
        }

        public void Save(string filepath)
        {
            // FileMode.Create truncates any existing file.
            using (var fs = new FileStream(filepath, FileMode.Create))
            {
                Save(fs);
            }
        }

        public void Save(Stream stream)
        {
            // UTF-8, as Parse reads it.
            var bytes = Encoding.UTF8.GetBytes(this.ToString());
            stream.Write(bytes, 0, bytes.Length);
        }

        public override string ToString()
        {
            var sb = new StringBuilder();

            Output(sb, Default);

            foreach (var pair in sections)
                Output(sb, pair.Value);

            return sb.ToString();
        }

        private void Output(StringBuilder sb, Section section)
        {
            foreach (var line in section.AfterLines)
                sb.AppendLine(line);

            // A section's AfterLines are written even when the section itself is skipped as empty.
            if (IgnoreEmptySection && section.Count == 0)
                return;

            // Default is written without a header line, so its pairs come first.
            if (section.Name != "@default")
            {
                sb.AppendFormat("[{0}]", section.Name);
                sb.AppendLine();
            }

            foreach (var ident in section)
            {
                // A CRLF read from "\n" is written back as "\n".
                sb.AppendFormat("{0} = {1}", ident.Name, ident.Value.Replace("\r\n", @"\n"));
                sb.AppendLine();

                foreach (var line in ident.AfterLines)
                    sb.AppendLine(line);
            }
        }
    }
}
