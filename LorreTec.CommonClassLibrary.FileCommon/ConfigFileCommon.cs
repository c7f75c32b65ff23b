/*
 * Saves a ConfigInfo subclass to a file with BinaryFormatter and reads it back, the path given as
 * an absolute path or file URI and turned into a local path through Uri. Load sends every type
 * named in the file through the nested binder before building objects, so an unlisted type ends
 * the load with an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace LorreTec.CommonClassLibrary.FileCommon
{
    /// <summary>
    /// Subclasses need [Serializable] themselves, since the attribute is not inherited.
    /// </summary>
    [Serializable]
    public abstract class ConfigInfo
    {
    }

    public class ConfigFileCommon
    {
        public static bool Save(string configFilePath, ConfigInfo configInfo)
        {
            // Set true only after Serialize finishes; a failure throws instead, so false is never
            // returned.
            bool result = false;
               
            BinaryFormatter formatter = new BinaryFormatter();
            // A relative path throws UriFormatException here.
            Uri uri = new Uri(configFilePath);

            // FileMode.Create truncates an existing file.
            using (FileStream stream = new FileStream(uri.LocalPath, FileMode.Create))
            {
                formatter.Serialize(stream, configInfo);
                result = true;
            }

            return result;
        }

        public static ConfigInfo Load(string configFilePath)
        {
            ConfigInfo result = null;

            BinaryFormatter formatter = new BinaryFormatter();
            // Set before Deserialize so each type in the stream passes IsAllowed.
            formatter.Binder = new ConfigInfoBinder();
            Uri uri = new Uri(configFilePath);

            string filePath = uri.LocalPath;
            // A missing file gives null, not an exception.
            if (File.Exists(filePath))
            {
                using (FileStream stream = new FileStream(filePath, FileMode.Open))
                {
                    // Throws InvalidCastException if the root object is not a ConfigInfo.
                    result = (ConfigInfo)formatter.Deserialize(stream);
                }
            }

            return result;
        }

        /// <summary>
        /// Lets Load build only the types of assemblies built on ConfigInfo, plain values
        /// (primitives, strings, enums, decimals, dates and times) and arrays and lists of these;
        /// any other type in the file stops the load.
        /// </summary>
        private class ConfigInfoBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Passing true makes an unknown name throw here instead of reaching IsAllowed as
                // null.
                Type type = Type.GetType(typeName + ", " + assemblyName, true);
                if (!IsAllowed(type))
                {
                    throw new SerializationException("A config file may not hold " + typeName + ".");
                }
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                {
                    return IsAllowed(type.GetElementType());
                }
                // Example: List<int>[] reaches List<int>, then List<> (matches typeof(List<>)) and
                // int (primitive), so it passes.
                if (type.IsGenericType && !type.IsGenericTypeDefinition)
                {
                    return IsAllowed(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(IsAllowed);
                }
                string configAssembly = typeof(ConfigInfo).Assembly.GetName().Name;
                return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                    || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(List<>)
                    || type.Assembly.GetReferencedAssemblies().Any(a => a.Name == configAssembly);
            }
        }
    }
}
