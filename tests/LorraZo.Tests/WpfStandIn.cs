/*
 * Mono has no WPF: PresentationFramework is missing, so a Business method that names
 * System.Windows.Application cannot even be compiled there. For the tests, a stand-in assembly with
 * an Application whose Current is null is made when the runtime asks for PresentationFramework;
 * the Business code then takes its "no application" path, as in a test host on Windows, where the
 * real assembly loads and this resolver is never asked.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Reflection;
using Microsoft.CSharp;
using Xunit;

namespace LorraZo.Tests
{
    internal static class WpfStandIn
    {
        private const string Source =
            "namespace System.Windows { public class Application {" +
            " public static Application Current { get { return null; } }" +
            " public System.Collections.IDictionary Properties { get { return null; } } } }";

        private static readonly object gate = new object();
        private static bool installed;
        private static Assembly standIn;

        public static void Install()
        {
            lock (gate)
            {
                if (installed) return;
                installed = true;
                AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
                    new AssemblyName(args.Name).Name == "PresentationFramework" ? Build() : null;
            }
        }

        private static Assembly Build()
        {
            lock (gate)
            {
                if (standIn != null) return standIn;
                string file = Path.Combine(Path.GetTempPath(), "lorrazo-wpf-" + Guid.NewGuid().ToString("N"), "PresentationFramework.dll");
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(
                    new CompilerParameters(new[] { "System.dll" }, file), Source);
                Assert.False(results.Errors.HasErrors, "the PresentationFramework stand-in does not compile");
                standIn = Assembly.LoadFrom(file);
                return standIn;
            }
        }
    }
}
