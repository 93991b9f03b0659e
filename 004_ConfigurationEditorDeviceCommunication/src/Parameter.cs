namespace ConfigurationEditor.DeviceCommunication;

/// <summary>
/// A device parameter; the value read from the device, the one prepared for writing and the default
/// are kept as objects whose form depends on the kind.
/// </summary>
public abstract class Parameter
{
    public string Uid { get; set; } = string.Empty;

    public string Name { get; set; } = string.Empty;

    public AccessRights AccessRights { get; set; }

    public string Suffix { get; set; } = string.Empty;

    public string DesiredView { get; set; } = string.Empty;

    public int? OrderNumber { get; set; }

    public ModbusDescriptor ModbusInfo { get; set; } = new();

    public bool IsModified { get; set; }

    public object? DeviceValue { get; set; }

    public object? PreparedValue { get; set; }

    public object? DefaultValue { get; set; }
}

/// <summary>
/// Numeric, date and time kinds, with their bounds kept as text.
/// </summary>
public abstract class RangedParameter : Parameter
{
    public string? MinValue { get; set; }

    public string? MaxValue { get; set; }
}

public class UnsignedParameter : RangedParameter;

public class SignedParameter : RangedParameter;

public class FloatParameter : RangedParameter;

public class FloatFixPointParameter : RangedParameter
{
    public int FixPointPosition { get; set; }
}

public class DateTimeParameter : RangedParameter;

public class DateParameter : RangedParameter;

public class TimeParameter : RangedParameter;

/// <summary>
/// Kinds whose values are text in a given encoding.
/// </summary>
public abstract class StringBasedParameter : Parameter
{
    public int? EncodingCode { get; set; }
}

public class StringParameter : StringBasedParameter;

public class StreamParameter : StringBasedParameter;

public class IpAddressParameter : StringBasedParameter;

public class BoolParameter : Parameter;
