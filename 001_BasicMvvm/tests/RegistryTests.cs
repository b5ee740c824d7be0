/*
 * Tests the two service registries, AppController and Locator, for registration, lookup and view
 * binding. They differ: AppController keeps an instance and a factory for one type and returns the
 * instance, while Locator replaces an instance but throws on a second factory for the same type.
 * Get on a type that was never registered throws ArgumentException.
 */
using System;
using Xunit;

namespace BasicMvvm.Tests
{
    public class RegistryTests
    {
        private sealed class Service { }
        private sealed class Factored { }
        private sealed class Unknown { }
        private sealed class PageViewModel : ViewModelBase { }

        [Fact]
        public void AppController_BindCreatesTheRegisteredViewThroughTheUIService()
        {
            var ui = new ImmediateUIService();
            // The counting UI service lets the test check that Bind went through it exactly once.
            AppController.Register<IUIService>(ui);
            AppController.RegisterView<PageViewModel>(() => new NullView());
            var viewModel = new PageViewModel();

            // Bind returns the same view model after setting its View to a new view whose
            // DataContext is that view model.
            Assert.Same(viewModel, AppController.Bind(viewModel));

            var view = Assert.IsType<NullView>(viewModel.View);
            Assert.Same(viewModel, view.DataContext);
            Assert.Equal(1, ui.Calls);
        }

        [Fact]
        public void AppController_InstanceWinsOverFactoryAndAFactoryMakesANewResultEachTime()
        {
            var instance = new Service();
            AppController.Register<Service>(() => new Service());
            // The instance is registered after a factory for the same type, and Get returns the
            // instance.
            AppController.Register<Service>(instance);
            AppController.Register<Factored>(() => new Factored());

            Assert.Same(instance, AppController.Get<Service>());
            // Two Get calls on a factory registration give two distinct objects.
            Assert.NotSame(AppController.Get<Factored>(), AppController.Get<Factored>());
            Assert.Throws<ArgumentException>(() => AppController.Get<Unknown>());
        }

        [Fact]
        public void Locator_ReplacesAnInstanceButRefusesASecondFactory()
        {
            var first = new Service();
            var second = new Service();
            Locator.Register<Service>(first);
            Locator.Register<Service>(second);
            Locator.Register<Factored>(() => new Factored());

            Assert.Same(second, Locator.Get<Service>());
            Assert.Throws<ArgumentException>(() => Locator.Register<Factored>(() => new Factored()));
            var unknown = Assert.Throws<ArgumentException>(() => Locator.Get<Unknown>());
            // The exception message names the type that was asked for.
            Assert.Contains(nameof(Unknown), unknown.Message);
        }
    }
}
