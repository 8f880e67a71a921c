// Stand-in for XLabs.Ioc (XLabs): a working dependency container and the static Resolver.
using System;
using System.Collections.Generic;
using System.Linq;

namespace XLabs.Ioc
{
	public interface IResolver
	{
		T Resolve<T>() where T : class;
		object Resolve(Type pType);
		IEnumerable<T> ResolveAll<T>() where T : class;
		IEnumerable<object> ResolveAll(Type pType);
	}

	public interface IDependencyContainer
	{
		IDependencyContainer Register<T>(T pInstance) where T : class;
		IDependencyContainer Register<T, TImpl>() where T : class where TImpl : class, T;
		IDependencyContainer Register<T>(Func<IResolver, T> pFactory) where T : class;
		IResolver GetResolver();
	}

	/// <summary>Keeps, per service type, the factories registered for it; the last one wins on Resolve.</summary>
	public class SimpleContainer : IDependencyContainer, IResolver
	{
		readonly Dictionary<Type, List<Func<IResolver, object>>> _Factories = new Dictionary<Type, List<Func<IResolver, object>>>();

		IDependencyContainer Add(Type pType, Func<IResolver, object> pFactory)
		{
			List<Func<IResolver, object>> lList;
			if (!_Factories.TryGetValue(pType, out lList))
				_Factories[pType] = lList = new List<Func<IResolver, object>>();
			lList.Add(pFactory);
			return this;
		}

		public IDependencyContainer Register<T>(T pInstance) where T : class
		{
			return Add(typeof(T), r => pInstance);
		}

		public IDependencyContainer Register<T, TImpl>() where T : class where TImpl : class, T
		{
			return Add(typeof(T), r => Activator.CreateInstance<TImpl>());
		}

		public IDependencyContainer Register<T>(Func<IResolver, T> pFactory) where T : class
		{
			return Add(typeof(T), r => pFactory(r));
		}

		public IResolver GetResolver()
		{
			return this;
		}

		public T Resolve<T>() where T : class
		{
			return (T)Resolve(typeof(T));
		}

		public object Resolve(Type pType)
		{
			List<Func<IResolver, object>> lList;
			return _Factories.TryGetValue(pType, out lList) ? lList[lList.Count - 1](this) : null;
		}

		public IEnumerable<T> ResolveAll<T>() where T : class
		{
			return ResolveAll(typeof(T)).Cast<T>();
		}

		public IEnumerable<object> ResolveAll(Type pType)
		{
			List<Func<IResolver, object>> lList;
			return _Factories.TryGetValue(pType, out lList) ? lList.Select(f => f(this)).ToList() : new List<object>();
		}
	}

	/// <summary>The app-wide resolver; set once at start-up.</summary>
	public static class Resolver
	{
		static IResolver _Resolver;

		public static bool IsSet
		{
			get { return _Resolver != null; }
		}

		public static void SetResolver(IResolver pResolver)
		{
			_Resolver = pResolver;
		}

		static IResolver Current
		{
			get
			{
				if (_Resolver == null)
					throw new InvalidOperationException("Resolver has not been set");
				return _Resolver;
			}
		}

		public static T Resolve<T>() where T : class
		{
			return Current.Resolve<T>();
		}

		public static object Resolve(Type pType)
		{
			return Current.Resolve(pType);
		}

		public static IEnumerable<T> ResolveAll<T>() where T : class
		{
			return Current.ResolveAll<T>();
		}

		public static IEnumerable<object> ResolveAll(Type pType)
		{
			return Current.ResolveAll(pType);
		}
	}
}
