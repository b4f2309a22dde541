/*
 * Reports the version, folder and name of the running program's assembly, which is found once and
 * then reused by every property.
 */
using System;

namespace xCore
{
    public class ApplicationInfo
	{
        public Version Version => MyAssembly.GetName().Version;
        public string DirectoryPath => System.IO.Path.GetDirectoryName(MyAssembly.Location);
        public string ProductName => MyAssembly.GetName().Name;

        /// <summary>
        /// Filled on first access by MyAssembly and kept for the life of the instance.
        /// </summary>
        private System.Reflection.Assembly _myAssembly;

        private System.Reflection.Assembly MyAssembly { get {
            // Use the entry assembly, falling back to this library's assembly.
            if (_myAssembly == null) _myAssembly = System.Reflection.Assembly.GetEntryAssembly() ?? typeof(ApplicationInfo).Assembly;
            return _myAssembly;
        } }
    }
}
