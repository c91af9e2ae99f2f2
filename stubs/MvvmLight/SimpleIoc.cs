// Stand-in for MVVM Light's SimpleIoc: one instance per registered type, made on first use, and one
// per key asked for; registering a type again replaces it and its instances.
using System;
using System.Collections.Generic;
using CommonServiceLocator;

namespace GalaSoft.MvvmLight.Ioc
{
    public class SimpleIoc : ServiceLocatorImplBase
    {
        readonly Dictionary<Type, Func<object>> _factories = new Dictionary<Type, Func<object>>();
        readonly Dictionary<Type, Dictionary<string, object>> _instances = new Dictionary<Type, Dictionary<string, object>>();

        public static SimpleIoc Default { get; } = new SimpleIoc();

        public void Register<TInterface, TClass>()
            where TClass : class, TInterface
        {
            // Only a public parameterless constructor is used here, whereas MVVM Light's SimpleIoc
            // fills the constructor's parameters from its other registrations.
            Register(typeof(TInterface), () => Activator.CreateInstance<TClass>());
        }

        public void Register<TClass>(Func<TClass> factory)
            where TClass : class
        {
            Register(typeof(TClass), factory);
        }

        void Register(Type type, Func<object> factory)
        {
            lock (_factories)
            {
                _factories[type] = factory;
                _instances[type] = new Dictionary<string, object>();
            }
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            lock (_factories)
            {
                var instances = _instances[serviceType];
                key = key ?? string.Empty;
                object instance;
                if (!instances.TryGetValue(key, out instance))
                {
                    instance = _factories[serviceType]();
                    instances[key] = instance;
                }
                return instance;
            }
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            lock (_factories)
            {
                return new List<object>(_instances[serviceType].Values);
            }
        }
    }
}
