// Stand-in for UGUI MiniMap's SeparatorAttribute: an inspector decoration, with no effect here.
using System;

namespace UGUIMiniMap
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SeparatorAttribute : Attribute
    {
    }
}
