/*
 * Exercises the repository from the DAL registration against real files in a per-test temporary
 * folder: devices are built with NewDevice, saved, and then opened under a new id through Load
 * followed by Get. The tests pin down what survives a JSON round trip, how connection settings and
 * odd entries are read, the exact failure messages, reloading, deletion and the memory store's
 * keying rules. Dispose frees the provider and removes the folder, so one test never sees
 * another's files.
 */
using ConfigurationEditor.Application.Contracts;
using ConfigurationEditor.Application.Domain;
using ConfigurationEditor.Application.Properties;
using ConfigurationEditor.DAL;
using ConfigurationEditor.DeviceCommunication;
using Microsoft.Extensions.DependencyInjection;

namespace ConfigurationEditor.Tests;

public sealed class DeviceRepositoryTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own folder, and Dispose
    /// deletes it recursively.
    /// </summary>
    private readonly string _dir = Directory.CreateTempSubdirectory().FullName;
    private readonly ServiceProvider _provider = new ServiceCollection()
        .AddConfigurationEditorDal(typeof(DeviceRepositoryTests)).BuildServiceProvider();

    /// <summary>
    /// Resolved anew on each use. The tests rely on calls made through separate resolutions seeing
    /// the same stored aggregates.
    /// </summary>
    private IRepository Repository => _provider.GetRequiredService<IRepository>();

    public void Dispose()
    {
        _provider.Dispose();
        Directory.Delete(_dir, true);
    }

    /// <summary>
    /// Sets all three identity parts so the default file lands in the temporary folder, for example
    /// "Boiler" gives _dir/Boiler.json.
    /// </summary>
    private DeviceAggregate NewDevice(string name)
    {
        var device = new DeviceAggregate(typeof(DeviceRepositoryTests));
        device.SetComponentUID(Guid.NewGuid());
        device.SetInstanceName(name);
        device.SetComponentPath(_dir);
        return device;
    }

    private string WriteFile(string name, string text)
    {
        var path = Path.Combine(_dir, name);
        File.WriteAllText(path, text);
        return path;
    }

    /// <summary>
    /// Loads under the given id, then fetches by that same id and casts the result, which mirrors
    /// how the example program opens a device.
    /// </summary>
    private DeviceAggregate Open(Guid id, params string[] fileNames)
    {
        Repository.Load(id, [.. fileNames]);
        return (DeviceAggregate)Repository.Get(id)!;
    }

    [Fact]
    public void SaveThenOpenUnderNewId_BringsBackEveryValue()
    {
        var device = NewDevice("Boiler");
        (device.Name, device.FirmwareVersion, device.FactoryNumber, device.Id) = ("TRM", "1.2", "F-77", "D1");
        device.Parameters.HasPassword = true;
        device.Parameters.Algorithm = new DeviceAlgorithm("Heat", "G1", "7", "2.1");
        (device.ConnectionType, device.IpAddress, device.Port) = (ConnectionType.Tcp, "127.0.0.1", 502);
        EnumOption[] options = [new() { Value = 1 }, new() { Value = 3 }];
        device.Parameters.Catalogues.Add(new ParameterCatalogue
        {
            Name = "Main",
            Parameters =
            [
                new FloatFixPointParameter
                {
                    Uid = "p1", Name = "Setpoint", AccessRights = AccessRights.ReadWrite, Suffix = "°C",
                    DesiredView = "dec", OrderNumber = 4, ModbusInfo = new() { Address = "0x10", SizeBytes = 2 },
                    DeviceValue = "12.5", PreparedValue = "13.0", DefaultValue = "10.0",
                    MinValue = "0", MaxValue = "100", FixPointPosition = 1
                },
                new StringParameter { Name = "Label", PreparedValue = "Hall", EncodingCode = 1251 },
                new BoolParameter { Name = "Enabled", PreparedValue = true, DefaultValue = false },
                new EnumParameter
                {
                    Name = "Mode", Options = [.. options], SelectedDeviceOption = options[0],
                    PreparedValue = options[1], DefaultOption = options[0], ConverterInfo = new()
                }
            ]
        });

        Repository.Save(device);
        var id = Guid.NewGuid();
        // Opens under a fresh id from two names, the text file first. The test expects the JSON
        // file to be read, the new id to be taken as ComponentUId, and the saved name and folder
        // to come back.
        var loaded = Open(id, "notes.txt", Path.Combine(_dir, "Boiler.json"));

        Assert.Equal((id, "Boiler", _dir), (loaded.ComponentUId, loaded.InstanceName, loaded.ComponentPath));
        Assert.Equal(("TRM", "1.2", "F-77", "D1", true), (loaded.Name, loaded.FirmwareVersion, loaded.FactoryNumber, loaded.Id, loaded.HasPassword));
        Assert.Equal(("Heat", "G1", "7", "2.1"), (loaded.Algorithm.Name, loaded.Algorithm.Group, loaded.Algorithm.Number, loaded.Algorithm.Version));
        Assert.Equal((ConnectionType.Tcp, "127.0.0.1", 502), (loaded.ConnectionType, loaded.IpAddress, loaded.Port));
        Assert.False(loaded.IncompleteData);

        var catalogue = Assert.Single(loaded.Parameters.Catalogues);
        Assert.Equal("Main", catalogue.Name);
        var fixPoint = Assert.IsType<FloatFixPointParameter>(catalogue.Parameters[0]);
        Assert.Equal(("p1", "Setpoint", AccessRights.ReadWrite, "°C", "dec", 4, "0x10", 2),
            (fixPoint.Uid, fixPoint.Name, fixPoint.AccessRights, fixPoint.Suffix, fixPoint.DesiredView, fixPoint.OrderNumber, fixPoint.ModbusInfo.Address, fixPoint.ModbusInfo.SizeBytes));
        Assert.Equal(("12.5", "13.0", "10.0", "0", "100", 1),
            (fixPoint.DeviceValue as string, fixPoint.PreparedValue as string, fixPoint.DefaultValue as string, fixPoint.MinValue, fixPoint.MaxValue, fixPoint.FixPointPosition));
        var text = Assert.IsType<StringParameter>(catalogue.Parameters[1]);
        // An unset DefaultValue on a string parameter comes back as "", while an unset DeviceValue
        // stays null; EncodingCode 1251 is kept.
        Assert.Equal<(string, string?, string?, string?, int?)>(("Label", null, "Hall", "", 1251),
            (text.Name, text.DeviceValue as string, text.PreparedValue as string, text.DefaultValue as string, text.EncodingCode));
        var flag = Assert.IsType<BoolParameter>(catalogue.Parameters[2]);
        Assert.Equal<(string, bool?, bool?, bool?)>(("Enabled", null, true, false),
            (flag.Name, flag.DeviceValue as bool?, flag.PreparedValue as bool?, flag.DefaultValue as bool?));
        var mode = Assert.IsType<EnumParameter>(catalogue.Parameters[3]);
        Assert.Equal([1, 3], mode.Options.Select(o => o.Value));
        // Assert.Same checks that the selected, prepared and default options after reload are the
        // very instances held in Options, not separate copies with equal values.
        Assert.Same(mode.Options[0], mode.SelectedDeviceOption);
        Assert.Same(mode.Options[1], mode.PreparedValue);
        Assert.Same(mode.Options[0], mode.DefaultOption);
        Assert.NotNull(mode.ConverterInfo);
    }

    [Fact]
    public void ConnectionSettings_SerialComeBack_UnknownTypeLeavesFields()
    {
        var device = NewDevice("Pump");
        (device.ConnectionType, device.SerialPort, device.Baud, device.Parity, device.DataBit, device.StopBit, device.SlaveId) =
            (ConnectionType.VirtualSerial, "/dev/ttyS1", 19200, 2, 8, 1, 16);
        (device.OnlineCheckDefaultValue, device.OnlineCheckModbusAddr, device.OnlineCheckModbusSizeBytes) = ("1", 4, 2);
        (device.IsSurrogateFactoryNumber, device.JalmenexCfgFilePath) = (true, "pump.owencfg");
        Repository.Save(device);

        var serial = Open(Guid.NewGuid(), device.GetDefaultFilePath());
        // Parity is cast because the property is a byte, and a tuple of an int would not compare
        // equal.
        Assert.Equal((ConnectionType.VirtualSerial, "/dev/ttyS1", 19200, (byte)2, 8, 1, 16),
            (serial.ConnectionType, serial.SerialPort, serial.Baud, serial.Parity, serial.DataBit, serial.StopBit, serial.SlaveId));
        Assert.Equal(("1", 4, 2, true, "pump.owencfg"),
            (serial.OnlineCheckDefaultValue, serial.OnlineCheckModbusAddr, serial.OnlineCheckModbusSizeBytes, serial.IsSurrogateFactoryNumber, serial.JalmenexCfgFilePath));

        // The connection Type "Modem" is not a ConnectionType name, so the settings block is
        // ignored: the type stays Tcp, which is the enum's zero value, and Port stays 0. IpAddress
        // comes from the top-level IpAddr, not from the block's 127.0.0.2.
        var unknown = Open(Guid.NewGuid(), WriteFile("Old.json",
            """{ "IpAddr": "127.0.0.1", "ConnectionSettings": { "Type": "Modem", "IpAddr": "127.0.0.2", "Port": 7 } }"""));
        Assert.Equal((ConnectionType.Tcp, "127.0.0.1", 0), (unknown.ConnectionType, unknown.IpAddress, unknown.Port));
    }

    [Fact]
    public void Open_FailsWithTheCodesMessages()
    {
        var id = Guid.NewGuid();
        // Assert.Throws demands exactly Exception, not a derived type, and the message must match
        // the formatted resource text.
        void Fails(string expected, params string[] fileNames) =>
            Assert.Equal(expected, Assert.Throws<Exception>(() => Repository.Load(id, [.. fileNames])).Message);

        // Four failing inputs are checked in turn: only device.txt gives PathNotFound with the id;
        // an empty JSON file gives FileIsEmpty; the literal null gives a deserialization error
        // wrapping the no-compatible message; and an absent JSON file gives FilePathNotFound with
        // its path.
        Fails(string.Format(ExceptionMessages.PathNotFound, id), "device.txt");
        Fails(string.Format(ExceptionMessages.FileIsEmpty, id), WriteFile("Empty.json", ""));
        Fails(string.Format(ExceptionMessages.JsonDeserealizationError, id, ExceptionMessages.JsonDeserealizationNoCompatibleError),
            WriteFile("Null.json", "null"));
        var missing = Path.Combine(_dir, "Missing.json");
        Fails(string.Format(ExceptionMessages.FilePathNotFound, missing), missing);
        // After every failed load, nothing is stored under the id.
        Assert.False(Repository.Exists(id));
    }

    [Fact]
    public void BadEntries_ParameterLoadsAsEmptyString_CatalogueSkippedMarksIncomplete()
    {
        // The first catalogue has a numeric name and is dropped, which sets IncompleteData. The
        // unknown "$type" "matrix" still yields a parameter, while the bool entry loads normally.
        var loaded = Open(Guid.NewGuid(), WriteFile("Odd.json", """
            { "DeviceName": "TRM", "ParameterTree": { "Catalogues": [ { "name": 7 }, { "name": "Main", "parameters": [
                { "$type": "matrix", "name": "M" }, { "$type": "bool", "name": "On", "preparedValue": true } ] } ] } }
            """));

        Assert.Equal(("TRM", true), (loaded.Name, loaded.IncompleteData));
        var parameters = Assert.Single(loaded.Parameters.Catalogues).Parameters;
        // The unknown kind becomes a StringParameter with an empty name and a null value, even
        // though the JSON gave the name "M".
        var odd = Assert.IsType<StringParameter>(parameters[0]);
        Assert.Equal(("", null), (odd.Name, odd.PreparedValue));
        Assert.Equal(true, Assert.IsType<BoolParameter>(parameters[1]).PreparedValue);
    }

    [Fact]
    public void ForceReload_PicksUpTheFile_UnknownIdThrows()
    {
        var device = NewDevice("Valve");
        device.Name = "Old";
        Repository.Save(device);
        var path = device.GetDefaultFilePath();
        // Edits the saved JSON directly, so the file and the aggregate in memory now disagree:
        // "Old" on disk becomes "New".
        File.WriteAllText(path, File.ReadAllText(path).Replace("\"Old\"", "\"New\""));

        // Rereads the file for an id already held, so Get afterwards returns what is on disk.
        Repository.ForceReload(device.ComponentUId);

        Assert.Equal("New", ((DeviceAggregate)Repository.Get(device.ComponentUId)!).Name);
        // An id that was never loaded or saved throws InvalidOperationException rather than being
        // ignored.
        Assert.Throws<InvalidOperationException>(() => Repository.ForceReload(Guid.NewGuid()));
    }

    [Fact]
    public void DeleteAndReset_RemoveFilesAndMemory()
    {
        var first = NewDevice("First");
        var second = NewDevice("Second");
        Repository.Save(first);
        Repository.Save(second);
        // Get returns the same instance that was saved, not a copy.
        Assert.Same(first, Repository.Get(first.ComponentUId));
        Assert.Equal(2, Repository.GetAll().Count());

        // Delete removes both the file and the memory entry, and leaves the other device in place.
        Repository.Delete(first.ComponentUId);

        Assert.False(File.Exists(first.GetDefaultFilePath()));
        Assert.Null(Repository.Get(first.ComponentUId));
        Assert.True(Repository.Exists(second.ComponentUId));

        // Reset empties memory for every id; the second file is then removed separately through
        // DeleteFiles.
        Repository.Reset();

        Assert.Empty(Repository.GetAll());
        Assert.False(Repository.Exists(second.ComponentUId));
        Repository.DeleteFiles([second.GetDefaultFilePath()]);
        Assert.False(File.Exists(second.GetDefaultFilePath()));
    }

    [Fact]
    public void MemoryStorage_DropsEmptyId_FindsByReference()
    {
        var memory = _provider.GetRequiredService<IMemoryStorage>();
        var device = NewDevice("Fan");

        // Saving under Guid.Empty stores nothing, so GetAll stays empty.
        memory.Save(Guid.Empty, device);
        Assert.Empty(memory.GetAll());

        memory.Save(device.ComponentUId, device);
        Assert.Equal(device.ComponentUId, memory.FindByAggregate(device));
        // The match is by reference: a separate device with the same name yields Guid.Empty, not
        // null, even though the return type is nullable.
        Assert.Equal(Guid.Empty, memory.FindByAggregate(NewDevice("Fan")));
    }
}
