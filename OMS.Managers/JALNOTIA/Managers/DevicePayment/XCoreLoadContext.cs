/*
 * Loads a fixed set of assemblies from one library folder into a single non-collectible context
 * named XCore, which the whole process shares.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;

namespace JALNOTIA.Managers.DevicePayment
{
	internal sealed class XCoreLoadContext : AssemblyLoadContext
	{
		static XCoreLoadContext _instance;
		static readonly object _lock = new object();
		static readonly string[] _ownedAssemblies =
		{
			"NLog",
			"xCore",
			"xCore.Forms",
			"PaymentEngine"
		};

		readonly string _libsPath;

		XCoreLoadContext(string libsPath) : base("XCore", false)
		{
			_libsPath = libsPath;
		}

		/// <summary>
		/// The first call fixes the folder, and later calls return that same instance whatever path
		/// they pass.
		/// </summary>
		public static XCoreLoadContext GetInstance(string libsPath)
		{
			if (_instance == null)
			{
				lock (_lock)
				{
					if (_instance == null)
					{
						_instance = new XCoreLoadContext(libsPath);
					}
				}
			}

			return _instance;
		}

		protected override Assembly Load(AssemblyName assemblyName)
		{
			// Names match without regard to case, so "xcore" matches the xCore entry. Unlisted
			// names, and listed ones with no dll in the folder, return null, which lets the
			// runtime resolve them from the default context.
			var ownedAssembly = _ownedAssemblies.FirstOrDefault(a => string.Equals(assemblyName.Name, a, StringComparison.OrdinalIgnoreCase));

			if (ownedAssembly != null)
			{
				var libPath = Path.Combine(_libsPath, assemblyName.Name + ".dll");

				return File.Exists(libPath) ? LoadFromAssemblyPath(libPath) : null;
			}

			return null;
		}
	}
}
