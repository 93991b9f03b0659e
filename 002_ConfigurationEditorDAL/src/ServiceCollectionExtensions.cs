/*
 * Registers the DAL's memory and file storages as singletons, then builds the device repository
 * from those same instances along with converters for devices and parameters.
 */
using ConfigurationEditor.Application.Contracts;
using ConfigurationEditor.DAL.Repositories;
using ConfigurationEditor.DAL.Serialization;
using ConfigurationEditor.DAL.Storage;
using Microsoft.Extensions.DependencyInjection;

namespace ConfigurationEditor.DAL;

/// <summary>
/// Hands the DAL's storages and device repository to callers.
/// </summary>
public static class ServiceCollectionExtensions
{
    /// <param name="controllerType">Passed into every device the repository reads.</param>
    public static IServiceCollection AddConfigurationEditorDal(this IServiceCollection services, Type controllerType)
    {
        services.AddSingleton<IMemoryStorage, MemoryStorage>();
        services.AddSingleton<IFileStorage, FileStorage>();
        // The factory runs on the first resolve, so the repository and its converters are created
        // once and share the storage singletons registered above.
        services.AddSingleton<IRepository>(provider => new DeviceRepository(
            provider.GetRequiredService<IMemoryStorage>(),
            provider.GetRequiredService<IFileStorage>(),
            [new DeviceJsonConverter(controllerType), new ParameterJsonConverter()]));
        // Returning the collection lets calls be chained.
        return services;
    }
}
