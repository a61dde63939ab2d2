/*
 * A list of request items whose own Add is internal, hiding List.Add.
 */
using System.Collections.Generic;

namespace Galnevel.Net.Http
{
    public class RequestItemCollection : List<IRequestItem>
    {
        internal new void Add(IRequestItem item) { base.Add(item); }
    }
}
