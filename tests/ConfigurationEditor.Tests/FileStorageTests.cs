/*
 * Checks the file storage from the DAL registration against the real file system. It covers a
 * save, load and delete round trip in a chosen encoding, and the search for configuration files
 * under the application's plugin folder.
 */
using ConfigurationEditor.Application.Contracts;
using ConfigurationEditor.DAL;
using Microsoft.Extensions.DependencyInjection;
using System.Text;

namespace ConfigurationEditor.Tests;

public class FileStorageTests
{
    private readonly IFileStorage _files = new ServiceCollection()
        .AddConfigurationEditorDal(typeof(FileStorageTests)).BuildServiceProvider().GetRequiredService<IFileStorage>();

    [Fact]
    public void SaveAndLoad_UseTheEncoding_CreatingTheFolder()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        var path = Path.Combine(dir, "sub", "note.txt");
        try
        {
            // The "sub" folder does not exist yet, and Save is expected to create it.
            _files.Save("Привет", path, Encoding.Unicode);

            // The bytes must be the UTF-16 little-endian preamble followed by the encoded text, so
            // the encoding passed in is the one used, preamble included.
            Assert.Equal([.. Encoding.Unicode.GetPreamble(), .. Encoding.Unicode.GetBytes("Привет")], File.ReadAllBytes(path));
            Assert.Equal("Привет", _files.Load(path, Encoding.Unicode));
            _files.Delete(path);
            Assert.False(_files.Exists(path));
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void GetJalmenexCfgFiles_ListsConfigurationsInSubfolders()
    {
        // The search root is ExtensionPlugins under the application's base directory, so the test
        // builds its tree there and removes it in finally.
        var plugins = Path.Combine(AppContext.BaseDirectory, "ExtensionPlugins");
        var dir = Path.Combine(plugins, "ConfigurationEditor", "Configurations", "ModbusConfigurations", "Heat");
        Directory.CreateDirectory(dir);
        try
        {
            File.WriteAllText(Path.Combine(dir, "TRM.owencfg"), "");
            File.WriteAllText(Path.Combine(dir, "notes.txt"), "");

            // Only the .owencfg file is expected, found in the Heat subfolder and returned as a
            // full path; notes.txt is left out.
            Assert.Equal([Path.Combine(dir, "TRM.owencfg")], _files.GetJalmenexCfgFiles());
        }
        finally
        {
            Directory.Delete(plugins, true);
        }
    }
}
