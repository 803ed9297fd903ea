using System;
using System.IO;
using System.Reflection;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;

namespace TORTEZA.WriterManager
{
    /// <summary>
    /// Loads a writer plug-in: the DLL at the given path, its factory class by full or simple
    /// name, and the writer that the factory makes from the parameters.
    /// </summary>
    public class WriterManager
    {
        public object GetWriter(string p_strDllPath, string p_strFactoryClass, object[] p_objParams)
        {
            IWriterFactory objFactory = (IWriterFactory)PluginLoader.CreateFactory(p_strDllPath, p_strFactoryClass, typeof(IWriterFactory));
            return objFactory.CreateInstance((CreateWriterParams)p_objParams[0]);
        }
    }

    internal static class PluginLoader
    {
        /// <summary>
        /// An instance of the class named p_strClass (full name, or simple name) in the DLL.
        /// </summary>
        internal static object CreateFactory(string p_strDllPath, string p_strClass, Type p_objBaseType)
        {
            Assembly objAssembly = Assembly.LoadFrom(Path.GetFullPath(p_strDllPath));
            Type objType = objAssembly.GetType(p_strClass);
            if (objType == null)
            {
                foreach (Type t in objAssembly.GetTypes())
                {
                    if (t.Name == p_strClass && p_objBaseType.IsAssignableFrom(t))
                    {
                        objType = t;
                        break;
                    }
                }
            }
            if (objType == null || !p_objBaseType.IsAssignableFrom(objType))
            {
                throw new TypeLoadException(p_strClass + " is no " + p_objBaseType.Name + " in " + p_strDllPath);
            }
            return Activator.CreateInstance(objType);
        }
    }
}

namespace TORTEZA.ReaderManager
{
    /// <summary>
    /// Loads a reader plug-in as WriterManager loads a writer; the reader id goes into the ids of
    /// every mailbox, folder and item the reader finds.
    /// </summary>
    public class ReaderManager
    {
        public object GetReader(string p_strDllPath, string p_strFactoryClass, CreateParam p_objCreateParam, string p_strReaderID)
        {
            IReaderFactory objFactory = (IReaderFactory)TORTEZA.WriterManager.PluginLoader.CreateFactory(p_strDllPath, p_strFactoryClass, typeof(IReaderFactory));
            return objFactory.CreateInstance(p_objCreateParam, p_strReaderID);
        }
    }
}
