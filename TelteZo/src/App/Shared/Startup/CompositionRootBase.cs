using System;
using Autofac;

namespace TelteZo.App.Shared.Startup
{
    /// <summary>
    /// Registers every plain class of the game's assembly as itself and its interfaces, one
    /// instance per lifetime scope; scene objects are left to the scene's own composition root.
    /// </summary>
    public abstract class CompositionRootBase
    {
        protected void AutoWireAssemblies(ContainerBuilder builder)
        {
            builder.RegisterAssemblyTypes(typeof(CompositionRootBase).Assembly)
                .Where(IsWireable)
                .AsSelf()
                .AsImplementedInterfaces()
                .InstancePerLifetimeScope();
        }

        private static bool IsWireable(Type type)
        {
            return type.IsPublic
                && !typeof(UnityEngine.Object).IsAssignableFrom(type)
                && !typeof(EventArgs).IsAssignableFrom(type)
                && !typeof(Exception).IsAssignableFrom(type);
        }
    }
}
