// Stands in for FreshMvvm's IoC container (FreshIOC / IFreshIOC): interface-to-type registrations kept as one
// instance each, instances registered by name, a later registration replacing an earlier one, and
// construction through the greediest constructor whose parameters the container can resolve.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace FreshMvvm
{
    public interface IFreshIOC
    {
        void Register<TInterface, TImplementation>() where TImplementation : class, TInterface;

        void Register<T>(T instance, string name) where T : class;

        T Resolve<T>() where T : class;

        T Resolve<T>(string name) where T : class;

        object Resolve(Type type);
    }

    public static class FreshIOC
    {
        public static IFreshIOC Container { get; } = new FreshIOCContainer();
    }

    internal class FreshIOCContainer : IFreshIOC
    {
        private class Registration
        {
            public Type ImplementationType;
            public object Instance;
        }

        private readonly ConcurrentDictionary<(Type, string), Registration> _registrations = new ConcurrentDictionary<(Type, string), Registration>();

        public void Register<TInterface, TImplementation>() where TImplementation : class, TInterface
        {
            _registrations[(typeof(TInterface), "")] = new Registration { ImplementationType = typeof(TImplementation) };
        }

        public void Register<T>(T instance, string name) where T : class
        {
            _registrations[(typeof(T), name)] = new Registration { Instance = instance };
        }

        public T Resolve<T>() where T : class
        {
            return (T)Resolve(typeof(T));
        }

        public T Resolve<T>(string name) where T : class
        {
            if (!_registrations.TryGetValue((typeof(T), name), out var registration))
            {
                // An unregistered name gives InvalidOperationException in this stub, unlike
                // FreshIOC's container, which throws its own resolution exception type.
                throw new InvalidOperationException("FreshIOC: nothing registered for " + typeof(T).FullName + " named '" + name + "'");
            }
            return (T)GetInstance(registration, new HashSet<Type>());
        }

        public object Resolve(Type type)
        {
            return Resolve(type, new HashSet<Type>());
        }

        private object Resolve(Type type, HashSet<Type> building)
        {
            if (_registrations.TryGetValue((type, ""), out var registration))
            {
                return GetInstance(registration, building);
            }
            if (!CanConstruct(type, building))
            {
                // Failure here is likewise an InvalidOperationException, not the container's
                // resolution exception.
                throw new InvalidOperationException("FreshIOC: cannot resolve " + type.FullName);
            }
            // An unregistered concrete type gets a new instance each time.
            return Construct(type, building);
        }

        private object GetInstance(Registration registration, HashSet<Type> building)
        {
            // Interface-to-type registrations build one instance, on first use, and keep it.
            lock (registration)
            {
                if (registration.Instance == null)
                {
                    registration.Instance = Construct(registration.ImplementationType, building);
                }
                return registration.Instance;
            }
        }

        private object Construct(Type type, HashSet<Type> building)
        {
            building.Add(type);
            try
            {
                var constructor = GetConstructor(type, building);
                if (constructor == null)
                {
                    throw new InvalidOperationException("FreshIOC: no constructor of " + type.FullName + " can be resolved");
                }
                var arguments = constructor.GetParameters().Select(p => Resolve(p.ParameterType, building)).ToArray();
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                // The constructor's own exception reaches the caller unwrapped, with its stack
                // trace kept, whereas FreshIOC's container wraps it in its resolution exception.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
            finally
            {
                building.Remove(type);
            }
        }

        private ConstructorInfo GetConstructor(Type type, HashSet<Type> building)
        {
            return type.GetConstructors()
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => CanResolve(p.ParameterType, building)));
        }

        private bool CanResolve(Type type, HashSet<Type> building)
        {
            return _registrations.ContainsKey((type, "")) || CanConstruct(type, building);
        }

        private bool CanConstruct(Type type, HashSet<Type> building)
        {
            if (!type.IsClass || type.IsAbstract || type == typeof(string) || building.Contains(type))
            {
                return false;
            }
            building.Add(type);
            try
            {
                return GetConstructor(type, building) != null;
            }
            finally
            {
                building.Remove(type);
            }
        }
    }
}
