namespace ConfigurationEditor.DeviceCommunication;

/// <summary>
/// A named group of parameters.
/// </summary>
public class ParameterCatalogue
{
    public string Name { get; set; } = string.Empty;

    public List<Parameter> Parameters { get; set; } = [];
}
