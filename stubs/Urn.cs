// Stand-in for the outside UniformResourceName library, which could not be had: a uniform resource
// name kept as its string.
namespace UniformResourceName;

public class Urn(string value)
{
    public override string ToString() => value;
}
