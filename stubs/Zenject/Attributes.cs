// Replacement for Zenject (and ModestTree's IsEmpty), written from the game's callers: the inject
// attributes, ZenjectException and the IInitializable/ITickable lifecycle interfaces. Zenject uses
// System.IDisposable for disposal, so no IDisposable is declared here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenject
{
    public abstract class InjectAttributeBase : Attribute
    {
        public bool Optional { get; set; }
        public object Id { get; set; }
    }

    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Parameter
        | AttributeTargets.Property | AttributeTargets.Field)]
    public class InjectAttribute : InjectAttributeBase { }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field)]
    public class InjectOptionalAttribute : InjectAttributeBase
    {
        public InjectOptionalAttribute() { Optional = true; }
    }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message) { }
    }

    public interface IInitializable { void Initialize(); }

    public interface ITickable { void Tick(); }
}

namespace ModestTree
{
    public static class LinqExtensions
    {
        public static bool IsEmpty<T>(this IEnumerable<T> enumerable) => !enumerable.Any();
    }
}
