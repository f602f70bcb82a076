// A stand-in of the store host that loads this plug-in: its context, plug-in base and class ids, no more.
using System;
using System.Collections.Generic;

namespace CommerceBuilder.Common
{
    public class AbleContext
    {
        public static readonly ServiceContainer Container = new ServiceContainer();
        public static readonly AbleContext Current = new AbleContext();

        public Store Store { get; set; }
    }

    public class ServiceContainer
    {
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        public void Register<T>(T service)
        {
            _services[typeof(T)] = service;
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        public object Resolve(Type type)
        {
            object service;
            _services.TryGetValue(type, out service);
            return service;
        }
    }

    public class Store
    {
    }
}

namespace CommerceBuilder.Plugins
{
    public class PluginManifest
    {
    }

    public abstract class PluginBase
    {
        protected PluginBase(PluginManifest manifest)
        {
        }

        public virtual bool Install()
        {
            return true;
        }

        public virtual bool UnInstall()
        {
            return true;
        }
    }
}

namespace CommerceBuilder.Utility
{
    public static class Misc
    {
        /// <summary>
        /// The id under which a class is stored; Type.GetType makes the type from it again.
        /// </summary>
        public static string GetClassId(Type type)
        {
            return type.FullName + ", " + type.Assembly.GetName().Name;
        }
    }
}
