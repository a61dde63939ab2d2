/*
 * A list of RegexArg argument and value pairs, filled from constructor params, whose Add(arg,
 * value) returns the list so calls can be chained.
 */
using System.Collections.Generic;

namespace Galnevel.Core
{
    public class RegexArgs : List<RegexArg>
    {

        public RegexArgs(params RegexArg[] args)
        {
            AddRange(args);
        }

        public RegexArgs Add(string arg, string value)
        {
            this.Add(new RegexArg(){Argument = arg, Value = value});
            return this;
        }
    }
}
