// Stand-in for Windows.Foundation and Windows.Foundation.Collections.
using System.Collections.Generic;

namespace Windows.Foundation
{
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);
}

namespace Windows.Foundation.Collections
{
    /// <summary>
    /// Has no MapChanged event, unlike the WinRT ValueSet.
    /// </summary>
    public sealed class ValueSet : Dictionary<string, object>
    {
    }
}
