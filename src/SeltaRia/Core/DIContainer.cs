using System;
using System.Collections.Generic;
using System.Reflection;
using SeltaRia.Attributes;
using SeltaRia.Exceptions;

namespace SeltaRia.Core
{
    /// <summary>
    /// Holds the services and settings of the running app and fills [Inject] fields with them.
    /// </summary>
    public static class DIContainer
    {
        private static readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

        public static bool IsAppInitialized { get; private set; }

        /// <summary>
        /// Raised once by SetAppInitialized; objects created later see IsAppInitialized instead.
        /// </summary>
        public static event Action AppInitialized;

        public static void Register(Type type, object instance)
        {
            _instances[type] = instance;
        }

        /// <summary>
        /// Null when nothing is registered for the type.
        /// </summary>
        public static object Resolve(Type type)
        {
            object instance;
            return _instances.TryGetValue(type, out instance) ? instance : null;
        }

        /// <summary>
        /// Fills every [Inject] field of the target, private fields of its base classes included.
        /// Throws when a field type has nothing registered.
        /// </summary>
        public static void Inject(object target)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                                       BindingFlags.DeclaredOnly;
            for (var type = target.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(flags))
                {
                    if (!field.IsDefined(typeof(InjectAttribute), false))
                        continue;

                    var instance = Resolve(field.FieldType);
                    if (instance == null)
                        throw new InjectionException(string.Format("Nothing registered for {0} {1}.{2}",
                            field.FieldType.Name, type.Name, field.Name));
                    field.SetValue(target, instance);
                }
            }
        }

        public static void SetAppInitialized()
        {
            if (IsAppInitialized)
                return;

            IsAppInitialized = true;
            AppInitialized?.Invoke();
        }

        /// <summary>
        /// Forgets every registration, listener and the initialized flag (a fresh start of the app).
        /// </summary>
        public static void Reset()
        {
            _instances.Clear();
            AppInitialized = null;
            IsAppInitialized = false;
        }
    }
}
