/*
 * Loads an assembly from a file path when constructed and looks up types in it by their full name.
 */
using System;
using System.Reflection;

namespace NE.Core
{
    /// <summary>
    /// 从程序集文件加载类型
    /// </summary>
    public class NetDllLoader
    {
        private readonly Assembly assembly;

        public NetDllLoader(string assemblyPath)
        {
            // A missing or invalid file makes the constructor throw.
            assembly = Assembly.LoadFrom(assemblyPath);
        }

        /// <summary>
        /// 程序集中的类型，没有时返回null
        /// </summary>
        public Type GetType(string typeName)
        {
            return assembly.GetType(typeName, false);
        }
    }
}
