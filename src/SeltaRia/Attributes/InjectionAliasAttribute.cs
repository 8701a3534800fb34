using System;

namespace SeltaRia.Attributes
{
    /// <summary>
    /// Registers a service under one more type besides the ones it is found by.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class InjectionAliasAttribute : Attribute
    {
        public Type AliasType { get; }

        public InjectionAliasAttribute(Type aliasType)
        {
            AliasType = aliasType;
        }
    }
}
