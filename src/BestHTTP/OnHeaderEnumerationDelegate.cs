/*
 * Callback given one header name together with its list of values.
 */
using System.Collections.Generic;

namespace BestHTTP
{
    public delegate void OnHeaderEnumerationDelegate(string header, List<string> values);
}
