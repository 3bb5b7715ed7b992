using System.Collections.Generic;

/// <summary>
/// Gives the extra name and value pairs a target holds beside its members, to be written with them.
/// </summary>
internal delegate IEnumerable<KeyValuePair<object, object>> ContextInfo(object target);
