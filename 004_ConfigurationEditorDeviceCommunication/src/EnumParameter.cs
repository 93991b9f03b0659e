namespace ConfigurationEditor.DeviceCommunication;

/// <summary>
/// A choice among options; its PreparedValue holds the chosen EnumOption.
/// </summary>
public class EnumParameter : Parameter
{
    public int? EncodingCode { get; set; }

    public List<EnumOption> Options { get; set; } = [];

    public EnumOption? SelectedDeviceOption { get; set; }

    public EnumOption? DefaultOption { get; set; }

    public EnumConverterInfo? ConverterInfo { get; set; }
}

public class EnumOption
{
    public int Value { get; set; }
}

/// <summary>
/// Data that goes with an enum parameter and is stored as it is.
/// </summary>
public class EnumConverterInfo;
