namespace Galnevel.Cfg
{
    using System.Collections.Generic;

    /// <summary>
    /// One section of an INI file: its keys in file order, and the comment lines kept with it.
    /// </summary>
    public class Section : List<Ident>
    {
        public Section(string name)
        {
            Name = name;
            AfterLines = new List<string>();
        }

        public string Name { get; private set; }

        public List<string> AfterLines { get; private set; }
    }
}
