/*
 * Implements the file storage contract over the local file system, reading and writing whole text
 * files with UTF-8 when no encoding is given and locating configuration files under the
 * application folder.
 */
using ConfigurationEditor.Application.Contracts;
using ConfigurationEditor.Application.Properties;
using System.Text;

namespace ConfigurationEditor.DAL.Storage;

internal class FileStorage : IFileStorage
{
    public void Save(string textContent, string filePath, Encoding? encoding = null)
    {
        if (encoding is null)
            encoding = Encoding.UTF8;

        var directory = Path.GetDirectoryName(filePath);
        // Missing parent folders are created first; a bare file name has no directory part and
        // writes to the current directory.
        if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            Directory.CreateDirectory(directory);

        File.WriteAllText(filePath, textContent, encoding);
    }

    public string Load(string filePath, Encoding? encoding = null)
    {
        // A missing file raises a plain Exception with the localized FilePathNotFound message.
        if(!File.Exists(filePath))
            throw new Exception(string.Format(ExceptionMessages.FilePathNotFound, filePath));

        if (encoding is null)
            encoding = Encoding.UTF8;

        return File.ReadAllText(filePath, encoding);
    }

    public void Delete(string filePath)
    {
        if(File.Exists(filePath))
            File.Delete(filePath);
    }

    public bool Exists(string filePath)
    {
        return File.Exists(filePath);
    }

    public IEnumerable<string> GetJalmenexCfgFiles()
    {
        var baseDir = AppContext.BaseDirectory;
        var configDir = Path.Combine(baseDir, "ExtensionPlugins", "ConfigurationEditor", "Configurations", "ModbusConfigurations");

        if (!Directory.Exists(configDir))
            return [];

        // The search is recursive and lazy, so I/O errors surface while the caller iterates.
        return Directory.EnumerateFiles(configDir, "*.owencfg", SearchOption.AllDirectories);
    }
}
