using System;

namespace SeltaRia.Attributes
{
    /// <summary>
    /// Marks a field that DIContainer.Inject fills with the instance registered for the field type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class InjectAttribute : Attribute
    {
    }
}
