// The caller's part: opens a device from the files named on the command line, as the editor
// handles an OpenDeviceFromFileCommand, then saves it back.
using ConfigurationEditor.Application.Contracts;
using ConfigurationEditor.Application.Domain;
using ConfigurationEditor.DAL;
using ConfigurationEditor.DeviceCommunication;
using ConfigurationEditor.Messages.CommandResults;
using ConfigurationEditor.Messages.Commands;
using MessageBus.MessageHeaders;
using Microsoft.Extensions.DependencyInjection;
using UniformResourceName;

// The using declaration disposes the provider, and any disposable services it created, when the
// top-level program ends.
using var services = new ServiceCollection().AddConfigurationEditorDal(typeof(Program)).BuildServiceProvider();
var repository = services.GetRequiredService<IRepository>();
var fileStorage = services.GetRequiredService<IFileStorage>();

// The command-line arguments become the file names, and the fresh correlation id is the key under
// which the device is loaded and then fetched.
var command = new OpenDeviceFromFileCommand(new ReturnAddressHeader<OpenDeviceFromFileResult>(new Urn("urn:configuration-editor:example")))
{
    CorrelationId = Guid.NewGuid(),
    FileNames = [.. args]
};

DeviceAggregate? device = null;
string? error = null;
OpenDeviceFromFileResult result;
try
{
    // Load throws when no usable file is given or a file is empty, absent or unreadable, so Get
    // runs only after a successful load. The cast assumes the stored aggregate is a
    // DeviceAggregate.
    repository.Load(command.CorrelationId, [.. command.FileNames]);
    device = (DeviceAggregate)repository.Get(command.CorrelationId)!;
    result = new OpenDeviceFromFileResult { CorrelationId = command.CorrelationId, DeviceName = device.InstanceName };
}
catch (Exception ex)
{
    // Any exception becomes a failure result with an empty device name, and device stays null, so
    // nothing below is printed or saved.
    result = new OpenDeviceFromFileResult { CorrelationId = command.CorrelationId, DeviceName = string.Empty, IsFailure = true };
    error = ex.Message;
}

Console.WriteLine($"{command.Header.ReturnAddress} <- {nameof(OpenDeviceFromFileResult)} {result.CorrelationId} \"{result.DeviceName}\" IsFailure={result.IsFailure}");
if (error is not null)
    Console.WriteLine($"Error: {error}");

if (device is not null)
{
    Console.WriteLine($"Connection: {device.ConnectionType} {device.IpAddress}:{device.Port} serial {device.SerialPort} {device.Baud} baud, slave {device.SlaveId}");
    foreach (var catalogue in device.Parameters.Catalogues)
    {
        Console.WriteLine($"[{catalogue.Name}]");
        foreach (var parameter in catalogue.Parameters)
        {
            // An enum parameter holds an EnumOption as its PreparedValue, so its Value is printed
            // instead of the object; other kinds print their stored value, which shows as empty
            // when it is null.
            var value = parameter is EnumParameter ? ((EnumOption?)parameter.PreparedValue)?.Value : parameter.PreparedValue;
            Console.WriteLine($"  {parameter.Name} ({parameter.GetType().Name}) = {value}");
        }
    }

    // Writes to GetDefaultFilePath, the path printed on the next line, rather than to the name
    // list the device was opened from.
    repository.Save(device);
    Console.WriteLine($"Saved {device.GetDefaultFilePath()}");
}

// Runs whether or not a device was opened, listing each configuration file the file storage finds.
foreach (var file in fileStorage.GetJalmenexCfgFiles())
    Console.WriteLine($"Configuration: {file}");
