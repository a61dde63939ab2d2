namespace Galnevel.Cfg
{
    using System.Collections.Generic;

    /// <summary>
    /// One key of an INI section, with the comment lines that follow it.
    /// </summary>
    public class Ident
    {
        public Ident(string name, string value)
        {
            Name = name;
            Value = value;
            AfterLines = new List<string>();
        }

        public string Name { get; private set; }

        public string Value { get; private set; }

        public List<string> AfterLines { get; private set; }
    }
}
