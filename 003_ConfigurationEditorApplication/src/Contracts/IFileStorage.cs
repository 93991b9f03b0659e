using System.Text;

namespace ConfigurationEditor.Application.Contracts;

/// <summary>
/// Text files on disk; a null encoding means UTF-8.
/// </summary>
public interface IFileStorage
{
    void Save(string textContent, string filePath, Encoding? encoding = null);

    string Load(string filePath, Encoding? encoding = null);

    void Delete(string filePath);

    bool Exists(string filePath);

    IEnumerable<string> GetJalmenexCfgFiles();
}
