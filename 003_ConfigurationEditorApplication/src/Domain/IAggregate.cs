using System.Collections.Immutable;

namespace ConfigurationEditor.Application.Domain;

/// <summary>
/// A component kept by a repository, identified by its id and stored under its path and name.
/// </summary>
public interface IAggregate
{
    Guid ComponentUId { get; }

    void SetComponentUID(Guid componentUId);

    void SetInstanceName(string instanceName);

    void SetComponentPath(string componentPath);

    /// <summary>
    /// The files the aggregate is stored in, in the form Load takes them.
    /// </summary>
    ImmutableArray<string> GetFilePath();
}
