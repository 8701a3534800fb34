using System;
using SeltaRia.Core;

namespace SeltaRia.Core
{
    /// <summary>
    /// Resolves an object for the requested type.
    /// </summary>
    public delegate object MappingResolverDelegate(Type type);
}
