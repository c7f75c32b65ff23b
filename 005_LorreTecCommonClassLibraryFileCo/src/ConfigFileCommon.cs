using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace LorreTec.CommonClassLibrary.FileCommon
{
    [Serializable]
    public abstract class ConfigInfo
    {
    }

    public class ConfigFileCommon
    {
        public static bool Save(string configFilePath, ConfigInfo configInfo)
        {
            bool result = false;
               
            BinaryFormatter formatter = new BinaryFormatter();
            Uri uri = new Uri(configFilePath);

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
            Uri uri = new Uri(configFilePath);

            string filePath = uri.LocalPath;
            if (File.Exists(filePath))
            {
                using (FileStream stream = new FileStream(filePath, FileMode.Open))
                {
                    result = (ConfigInfo)formatter.Deserialize(stream);
                }
            }

            return result;
        }
    }
}
