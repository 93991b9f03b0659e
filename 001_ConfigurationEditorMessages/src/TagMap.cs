/*
 * A message that holds the tag map as one string, set by its constructor.
 */
using MessageBus;
using System.Xml.Serialization;

namespace ConfigurationEditor.Messages;

public class TagMap: Message
{
    public string Data { get; init; }

    public TagMap(string data)
    {
        Data = data;
    }
}
