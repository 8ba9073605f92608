/*
 * Wires the main menu scene's objects together. The scene passes its UI objects and coroutine
 * runner to the constructor. GetWiredContainer registers them, by the interfaces they implement,
 * after AutoWireAssemblies has done its registrations; with Autofac's default, a later
 * registration for the same interface wins over an earlier one. ComposeMainMenuRouter builds the
 * container and resolves the router, and with it the router's whole object graph, from one
 * lifetime scope.
 */
using System;
using Autofac;
using TelteZo.App.MainMenu.Login;
using TelteZo.App.MainMenu.UI;
using TelteZo.App.Shared.Coroutines;
using TelteZo.App.Shared.Scenes;
using TelteZo.App.Shared.Startup;
using TelteZo.App.StarShopping.UI;
using TelteZo.Infrastructure.ServiceAccess;

namespace TelteZo.App.MainMenu.Startup
{
    /// <summary>
    /// Builds the dependency container for the main menu scene from the objects handed in by the
    /// scene, and resolves the router that drives the scene.
    /// </summary>
    public class MainMenuCompositionRoot : CompositionRootBase
    {
        private readonly IMainMenuUI _mainMenuUI;
        private readonly ILoginUI _loginUI;
        private readonly IStarShopUI _starShopUI;
        private readonly IMainMenuUISwitcher _mainMenuUISwitcher;
        private readonly ICoroutiner _coroutiner;

        public MainMenuCompositionRoot(IMainMenuUI mainMenuUI,
            ILoginUI loginUI,
            IStarShopUI starShopUI,
            IMainMenuUISwitcher mainMenuUISwitcher,
            ICoroutiner coroutiner)
        {
            _mainMenuUI = mainMenuUI;
            _loginUI = loginUI;
            _starShopUI = starShopUI;
            _mainMenuUISwitcher = mainMenuUISwitcher;
            _coroutiner = coroutiner;
        }

        public MainMenuRouter ComposeMainMenuRouter()
        {
            var container = GetWiredContainer();

            // Inside this scope, the per-lifetime-scope registrations below give the router and
            // all of its dependencies one shared game service client and one shared scene
            // switcher.
            using (var lifetimeScope = container.BeginLifetimeScope())
            {
                return lifetimeScope.Resolve<MainMenuRouter>();
            }
        }

        private IContainer GetWiredContainer()
        {
            var builder = new ContainerBuilder();

            AutoWireAssemblies(builder);

            builder.RegisterInstance(_mainMenuUI)
                .AsImplementedInterfaces();

            builder.RegisterInstance(_loginUI)
                .AsImplementedInterfaces();

            builder.RegisterInstance(_starShopUI)
                .AsImplementedInterfaces();

            builder.RegisterInstance(_mainMenuUISwitcher)
                .AsImplementedInterfaces();

            builder.RegisterInstance(_coroutiner)
                .AsImplementedInterfaces();

            // OfflineSafeGameServiceClient is the only implementation given here for
            // IGameServiceClient. Because it is registered after AutoWireAssemblies, it takes
            // precedence over any earlier registration of that interface.
            builder.RegisterType<OfflineSafeGameServiceClient>()
                .As<IGameServiceClient>()
                .InstancePerLifetimeScope();

            // UsingConstructor(Type.EmptyTypes) makes Autofac build the switcher with its
            // parameterless constructor, even when the parameters of another constructor could be
            // resolved.
            builder.RegisterType<SceneSwitcher>()
                .UsingConstructor(Type.EmptyTypes)
                .AsSelf()
                .InstancePerLifetimeScope();

            return builder.Build();
        }
    }
}
