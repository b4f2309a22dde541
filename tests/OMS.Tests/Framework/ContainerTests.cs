using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

namespace OMS.Tests.Framework
{
    /// <summary>
    /// Runs the program's container set-up (IocContainerProvider.InitIoc, as App.xaml.cs calls it) over
    /// the cash register part in a load context of its own: InitIoc takes the modules of every loaded
    /// assembly, and in this process OMS.dll's WPF view-model modules cannot be registered.
    /// </summary>
    public class ContainerTests
    {
        private sealed class PartsContext : AssemblyLoadContext
        {
            public PartsContext() : base("parts", isCollectible: true)
            {
            }

            protected override Assembly Load(AssemblyName name)
            {
                var path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
                return name.Name != "OMS" && File.Exists(path) ? LoadFromAssemblyPath(path) : null;
            }
        }

        [Fact]
        public void InitIoc_runs_the_modules_of_the_loaded_parts_into_the_one_container()
        {
            var context = new PartsContext();
            try
            {
                var common = context.LoadFromAssemblyName(new AssemblyName("MireDex.Common"));
                context.LoadFromAssemblyName(new AssemblyName("OMS.CashRegister"));
                var providerType = common.GetType("MireDex.Common.IoC.IocContainerProvider", true);
                var provider = providerType.GetProperty("Instance").GetValue(null);

                providerType.GetMethod("InitIoc").Invoke(provider, new object[] { true });

                var container = providerType.GetProperty("CurrentContainer").GetValue(provider);
                var registered = ((IEnumerable)container.GetType().GetMethod("GetCurrentRegistrations").Invoke(container, null))
                    .Cast<object>()
                    .Select(p => ((Type)p.GetType().GetProperty("ServiceType").GetValue(p)).FullName)
                    .ToList();
                Assert.Contains("OMS.CashRegister.Services.CashRegisterService", registered);
                Assert.Contains("OMS.CashRegister.Managers.Commands.CheckCashRegisterAccountCommand", registered);
            }
            finally
            {
                context.Unload();
            }
        }
    }
}
