/*
 * Requests the tag map for a CorrelationId, and the reply, GetTagMapResponse, wraps a TagMap
 * message that is passed in through its constructor.
 */
using MessageBus;
using MessageBus.MessageHeaders;

namespace ConfigurationEditor.Messages.Queries;

public class GetTagMapQuery : Command<ReturnAddressHeader<GetTagMapResponse>>
{
    public Guid CorrelationId { get; init; }

    public GetTagMapQuery(ReturnAddressHeader<GetTagMapResponse> header) : base(header)
    {
    }
}

public sealed class GetTagMapResponse : Message
{
    public TagMap TagMap { get; init; }
    
    public GetTagMapResponse(TagMap tagMap)
    {
        TagMap = tagMap;
    }
}
